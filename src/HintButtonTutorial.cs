/*
 * Persistent singleton that records in a JSON file under persistentDataPath whether the hint
 * button tutorial has been shown. Start loads the file, creating and saving a default record if it
 * is missing; hintButtonTutorialShowd sets the flag and writes the file at once.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class HintButtonTutorial : MonoBehaviour {

    private HintButtonTutHelper data;

    public static HintButtonTutorial instance;

    public HintButtonTutorial() {
    }

    void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(this.gameObject);
        }
    }

    void Start() {
        loadHintTut();
    }

    /// <summary>
    /// data is assigned only in loadHintTut, so this expects Start to have run.
    /// </summary>
    public void hintButtonTutorialShowd() {
        data.isShowd = true;
        saveHintTut();
    }

    public bool isHintButtonTutorialShowd() {
        return data.isShowd;
    }
    private void saveHintTut() {
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.hintButtonTutFileName, JsonUtility.ToJson(data));
    }

    private void loadHintTut() {
        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.hintButtonTutFileName)) {

            HintButtonTutHelper helper = null;
            // Unreadable or invalid JSON, or a null result, falls back to a fresh record with
            // isShowd false; the file itself stays as it is until the next save.
            try {
                helper = JsonUtility.FromJson<HintButtonTutHelper>(File.ReadAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.hintButtonTutFileName));
            } catch (Exception) {
                helper = null;
            }

            if (helper == null) {
                helper = new HintButtonTutHelper();
            }

            data = helper;

        } else {

            data = new HintButtonTutHelper();
            saveHintTut();

        }
    }
}

/// <summary>
/// Serializable record for JsonUtility; isShowd starts false.
/// </summary>
[Serializable]
public class HintButtonTutHelper {
    public bool isShowd;

    public HintButtonTutHelper() {
    }
}
