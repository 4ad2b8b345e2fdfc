/*
 * Keeps a list of pack and level pairs that have already given their prize, in one object that
 * survives scene loads. The list is read from a JSON file under persistentDataPath in Awake and
 * written out in full after each new pair is added.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Singleton that remembers which levels already gave their solving prize, by pack and level.
/// </summary>
public class RewardedLevelsManager : MonoBehaviour {

    private RewardedLevelsHelper rewardedLevels;
    public static RewardedLevelsManager instance;

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }

        loadData();
    }

    public void addRewardedLevel(int pack, int level) {
        // A pair that is already stored is ignored, so the list keeps one entry per pair and the
        // file is not rewritten.
        if (isLevelRewardedBefore(pack, level)) {
            return;
        }
        rewardedLevels.levels.Add(new RewardedLevel(pack, level));
        saveData();
    }

    public bool isLevelRewardedBefore(int pack, int level) {
        // Searches the list one entry at a time and matches both the pack and the level.
        return rewardedLevels.levels.Exists(l => l.pack == pack && l.level == level);
    }

    private void saveData() {
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.RewardedLevelsDataFileName, JsonUtility.ToJson(rewardedLevels));
    }

    private void loadData() {
        string path = Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.RewardedLevelsDataFileName;
        if (File.Exists(path)) {
            // The file's content replaces the list. When no file exists, the list starts empty.
            rewardedLevels = JsonUtility.FromJson<RewardedLevelsHelper>(File.ReadAllText(path));
        } else {
            rewardedLevels = new RewardedLevelsHelper();
        }
    }
}

/// <summary>
/// JsonUtility cannot save a bare list at the top level, so the list is wrapped in this class.
/// </summary>
[System.Serializable]
public class RewardedLevelsHelper {
    public List<RewardedLevel> levels = new List<RewardedLevel>();
}

[System.Serializable]
public class RewardedLevel {
    public int pack;
    public int level;

    public RewardedLevel(int pack, int level) {
        this.pack = pack;
        this.level = level;
    }
}
