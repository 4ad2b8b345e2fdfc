/*
 * Keeps the letter-block layout of the level the player last left, as JSON in the persistent data
 * folder, plus a separate pack and level counter in PlayerPrefs. Awake loads the file and falls
 * back to an empty record, with pack and level -1, when the file is missing or cannot be parsed.
 * Saving a layout replaces the whole record and writes the file at once. Reads compare the
 * requested pack and level with that record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LastLevelManager : MonoBehaviour
{
    private LastLevelHelper lastLevel;
    public static LastLevelManager instance = null;

    void Awake()
    {
        if (instance == null)
        {
            //Sets this to not be destroyed when reloading scene
            DontDestroyOnLoad(gameObject);

            //if not, set instance to this
            instance = this;
        }

        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern.
            Destroy(gameObject);
        }

        // loadData also runs on a duplicate that is about to be destroyed; it only fills that
        // copy's own field.
        loadData();
    }

    private void saveData()
    {
        string json = JsonUtility.ToJson(lastLevel);
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.LastLevelDataFileName, json);
    }

    private void loadData()
    {
        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.LastLevelDataFileName))
        {
            LastLevelHelper data = null;
            try
            {
                // JsonUtility raises ArgumentException on malformed JSON; catching it, together
                // with the ?? below, turns a bad or empty file into a fresh record.
                data = JsonUtility.FromJson<LastLevelHelper>(File.ReadAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.LastLevelDataFileName));
            }
            catch (ArgumentException)
            {
                data = null;
            }

            lastLevel = data ?? new LastLevelHelper();
            return;
        }
        else
        {
            lastLevel = new LastLevelHelper();
        }
    }

    public List<AlphabetBlockHelper> getSavedAlphabetBlocks(int pack, int level)
    {
        // Blocks are returned only for the exact saved pack and level; any other pair, including a
        // request against the -1 defaults, gets null.
        if (lastLevel.lastLevel == level && lastLevel.lastPack == pack)
        {
            return lastLevel.alphabetBlocks;
        }
        return null;
    }

    public bool isLastLevelDaily(int packCode)
    {
        return lastLevel.lastPack == packCode;
    }

    public int getLastLevelCode(int packCode)
    {
        // Only pack code 10000 reports the stored level; every other pack gets -1.
        if (packCode == 10000)
        {
            return lastLevel.lastLevel;
        }
        else return -1;
    }

    /// <summary>
    /// A pack 0, level 0 pair is never stored. Otherwise the previous record is discarded, each
    /// block's code and position are copied into serializable helpers, and the file is rewritten.
    /// </summary>
    public void saveLevelAlphabetBlocks(int pack, int level, List<AlphabetBlock> alphabetBlocks)
    {
        if (pack == 0 && level == 0)
        {
            return;
        }
        lastLevel = new LastLevelHelper();
        lastLevel.lastPack = pack;
        lastLevel.lastLevel = level;

        List<AlphabetBlockHelper> newList = new List<AlphabetBlockHelper>();
        foreach (AlphabetBlock alph in alphabetBlocks)
        {
            newList.Add(new AlphabetBlockHelper(alph.blockCode, new Vector2(alph.position.x, alph.position.y)));
        }

        lastLevel.alphabetBlocks = newList;

        saveData();
    }

    public void clearLastLevel()
    {
        lastLevel = new LastLevelHelper();
        saveData();
    }

    public void saveLastPackAndLevelCounter(int pack, int levelNumber)
    {
        PlayerPrefs.SetInt("lastLevelPack", pack);
        PlayerPrefs.SetInt("lastLevelNumber", levelNumber);
        PlayerPrefs.Save();
    }

    public bool getLastPackPlayed(out int pack, out int levelNumber)
    {
        // Both keys must exist; if either is missing, the outs stay 0 and false is returned.
        pack = 0;
        levelNumber = 0;
        if (PlayerPrefs.HasKey("lastLevelPack") && PlayerPrefs.HasKey("lastLevelNumber"))
        {
            pack = PlayerPrefs.GetInt("lastLevelPack");
            levelNumber = PlayerPrefs.GetInt("lastLevelNumber");
            return true;
        }

        return false;
    }
}

[System.Serializable]
public class LastLevelHelper
{
    public int lastPack;
    public int lastLevel;
    public List<AlphabetBlockHelper> alphabetBlocks;

    /// <summary>
    /// A fresh record holds pack and level -1 and an empty block list, so it never matches a real
    /// pack and level pair.
    /// </summary>
    public LastLevelHelper()
    {
        this.lastPack = -1;
        this.lastLevel = -1;
        this.alphabetBlocks = new List<AlphabetBlockHelper>();
    }
}

[System.Serializable]
public class AlphabetBlockHelper
{
    public int blockCode;
    public float x, y;

    public AlphabetBlockHelper(int blockCode, Vector2 position)
    {
        this.blockCode = blockCode;
        this.x = position.x;
        this.y = position.y;
    }
}
