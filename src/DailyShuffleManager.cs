/*
 * Keeps one daily-puzzle manager alive across scenes. It fetches today's level from the server,
 * sending the codes of solved daily levels that are not yet confirmed, and on success hands the
 * parsed level to GameManager as a DAILY level. Solved codes are kept on disk as a comma-separated
 * list: addDailySolvedLevel saves and reports a code, and a confirmed report removes it again, so
 * the list holds only unreported solves. Start loads that list, and getTodayGameFromServer reads
 * it, so Start must run first.
 */
using ArabicSupport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class DailyShuffleManager : MonoBehaviour {

    public static DailyShuffleManager instance;
    private DailyLevelModel todayLevelModel;
    private List<int> dailySolvedLevels;

    /// <summary>
    /// The first instance survives scene loads; any later copy destroys its own GameObject.
    /// </summary>
    void Awake() {
        if (instance == null) {

            DontDestroyOnLoad(gameObject);
            instance = this;
        } else {

            if (instance != this) Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {

        loadDailySolvedLevels();
    }

    public void getTodayGameFromServer(Action<bool> action) {
        
        string fullyPlayedLevels = string.Join(",", dailySolvedLevels.ConvertAll(i => i.ToString()).ToArray());
        // cacheRandNum adds a random integer from 10 to 499 so that request URLs differ. solved is
        // the comma-separated list, which is empty when nothing is pending.
        WWW www = new WWW($"{Constants.getTodayLevelURL}" + "?userId=" + MyAnalyticsManager.instance.Player.id + "&group=" + MyAnalyticsManager.instance.Player.group + "&version=" + Application.version + "&cacheRandNum=" + UnityEngine.Random.Range(10, 500) + "&solved=" + fullyPlayedLevels);
        StartCoroutine(getTodayLevelFromServerIE(www, action));

    }

    IEnumerator getTodayLevelFromServerIE(WWW www, Action<bool> action) {
        yield return www;

        if (www.error == null) {

            // A "-1" reply means there is no level today: the failure branch.
            if (!www.text.Equals("-1")) {
                // The reply is parsed twice: the outer model carries the level as a JSON string in
                // levelJson, and that string is then parsed into level.
                todayLevelModel = JsonUtility.FromJson<DailyLevelModel>(www.text);
                todayLevelModel.level = JsonUtility.FromJson<LevelModel>(todayLevelModel.levelJson);
                setGameManagerCurrentLevelAndLoadGamePlay();
                // The callback reports success only after GameManager already holds the DAILY
                // level.
                action(true);
            } else {
                action(false);
            }
        } else {

            action(false);
        }
    }

    private void setGameManagerCurrentLevelAndLoadGamePlay() {
        GameManager.instance.setPlayingLevelType(LevelType.DAILY);
        GameManager.instance.setCurrentLevel(todayLevelModel.level.levelModelToLevel());
    }

    public DailyLevelModel getTodayLevelModel() {
        return todayLevelModel;
    }

    private void loadDailySolvedLevels() {

        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.dailySolvedLevelsFileName)) {

            string data = File.ReadAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.dailySolvedLevelsFileName);
            dailySolvedLevels = new List<int>();
            // Parts that do not parse as int are skipped, so an empty file gives an empty list and
            // "5,,x,7" gives [5, 7].
            foreach (string part in data.Split(',')) {

                int levelCode;
                if (int.TryParse(part, out levelCode)) {

                    dailySolvedLevels.Add(levelCode);
                }
            }
        } else {

            dailySolvedLevels = new List<int>();
        }
    }

    private void saveDailySolvedLevels() {

        string data = string.Join(",", dailySolvedLevels.ConvertAll(i => i.ToString()).ToArray());
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.dailySolvedLevelsFileName, data);
    }

    public void addDailySolvedLevel(int levelCode) {

        if (dailySolvedLevels == null) {

            dailySolvedLevels = new List<int>();
        }
        // Duplicate codes are not checked, so solving the same level twice stores it twice.
        dailySolvedLevels.Add(levelCode);

        saveDailySolvedLevels();
        sendDailySolvedLevel(levelCode);
    }

    public void sendDailySolvedLevel(int levelCode) {

        var www = new WWW($"{Constants.levelSolvedURL}?userId=" + MyAnalyticsManager.instance.Player.id + "&group=" + MyAnalyticsManager.instance.Player.group + "&version=" + Application.version + "&levelCode=" + levelCode);
        StartCoroutine(sendDailySolvedLevelsIE(www, levelCode));
    }

    IEnumerator sendDailySolvedLevelsIE(WWW www, int levelCode) {

        yield return www;

        if (www.error == null) {

            // List.Remove drops only the first match, so a code stored twice keeps one copy. The
            // file is rewritten to match.
            dailySolvedLevels.Remove(levelCode);
            saveDailySolvedLevels();
        }
    }
}
