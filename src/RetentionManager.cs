/*
 * Keeps one retention manager alive across scenes, with a list of times when a retention report
 * failed, saved as JSON in the retentions file. sendRetentionEvent marks the report as sent and
 * moves to the second black scene once the update check is done. sendRetentionToServerIE records
 * the current time on an error or a -1 reply, then does the same. sendNotSentRetentions resends
 * each stored time and drops it once the server answers without error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RetentionManager: MonoBehaviour {

    private List<DateTime> notSentRetentions;
    public static RetentionManager instance;
    public static bool retentionSent;

    /// <summary>
    /// The list is wrapped in this class because JsonUtility serializes objects, not a bare list at
    /// the top level.
    /// </summary>
    [Serializable]
    private class RetentionsFile {
        public List<DateTime> items;
    }

    void Awake() {
        print("awake");
        if (instance == null) {

            DontDestroyOnLoad(gameObject);
            instance = this;
        } else {

            if (instance != this) Destroy(gameObject);
        }
    }

    void Start() {

        loadNotSentRetentions();
    }

    void loadNotSentRetentions() {

        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.retentionsFileName)) {

            string json = File.ReadAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.retentionsFileName);
            notSentRetentions = JsonUtility.FromJson<RetentionsFile>(json).items;
        } else {

            notSentRetentions = new List<DateTime>();

            // A missing file is created at once, holding an empty list.
            saveRetention();
        }
    }

    void saveRetention() {

        RetentionsFile retentionsToBeSaved = new RetentionsFile();
        retentionsToBeSaved.items = notSentRetentions;
        string json = JsonUtility.ToJson(retentionsToBeSaved);
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.retentionsFileName, json);
    }

    public void sendRetentionEvent() {
        retentionSent = true;
        FindObjectOfType<ProgressbarScript>().setProgress(2, false);
        if (MyAnalyticsWebManager.checkedForUpdate) {
            SceneManager.LoadScene(Constants.scene_blackSceneTwo);
        }
    }

    IEnumerator sendRetentionToServerIE(WWW www) {
        yield return www;
        // The flag is set before the result is checked, so it is true even after a failure.
        retentionSent = true;
        if (www.error == null) {

            if (www.text.Equals("-1")) {

                notSentRetentions.Add(DateTime.Now);
                saveRetention();
                print("failed to send retention 1");
            } else {

                print("successfully sent retention");
            }
        } else {

            notSentRetentions.Add(DateTime.Now);
            saveRetention();
            print("failed to send retention 2");
        }
        FindObjectOfType<ProgressbarScript>().setProgress(2, false);
        if (MyAnalyticsWebManager.checkedForUpdate) {
            SceneManager.LoadScene(Constants.scene_blackSceneTwo);
        }
    }

    public void setRetentionSent(bool v) {

        retentionSent = v;
    }

    public void sendNotSentRetentions() {

        // Each stored time gets its own request. Removals happen inside the coroutines only after
        // their request returns, later than this loop, so the list does not change while it is
        // being enumerated.
        foreach (DateTime notSentRetention in notSentRetentions) {

            WWW www = new WWW($"{Constants.notSentRetentionsURL}?userId=" + MyAnalyticsManager.instance.Player.id + "&date=" + notSentRetention.ToString("yyyy/MM/dd HH:mm:ss") + "&version=" + Application.version);
            StartCoroutine(sendNotSentRetentionsIE(www, notSentRetention));

            print("not sent ret " + notSentRetention.ToString("yyyy/MM/dd HH:mm:ss"));
        }
    }

    IEnumerator sendNotSentRetentionsIE(WWW www, DateTime d) {

        yield return www;
        if (www.error == null) {

            // The time is removed by value, matching the first equal entry, and the file is
            // rewritten.
            notSentRetentions.Remove(d);
            saveRetention();
            print("successfully sent not sent retention");
        } else {

            print("failed to send not sent retention");
        }
    }
}
