/*
 * Keeps one economy manager alive across scenes, holding the shop and hint pack in use, with
 * defaults set in the inspector. initializeEconomy runs once per session flag: it tags analytics
 * with the player's group, loads the next scene, and loads the saved shop and hint pack or falls
 * back to the defaults. getShop and getHintPack fetch server copies in coroutines. A reply other
 * than -1 replaces and saves the current copy, and the hint pack path also rebuilds videoHint from
 * the pack's type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.SceneManagement;

public class EconomyInitializer : MonoBehaviour {

    public VideoHintAbs videoHint;
    public VideoHintAbs coinHint;
    public Shop defaultShop;
    public Shop currentShop;
    public HintPack defaultHintPack;
    public HintPack currentHintPack;
    public int joiningSocialPrize = 40;
    public int invitingPrize = 70;
    public static EconomyInitializer instance;

    private void Awake() {
        if (instance == null) {

            DontDestroyOnLoad(gameObject);
            instance = this;
        } else {

            if (instance != this) Destroy(gameObject);
        }
    }

    public void initializeEconomy() {
        // Progress is set before the once-only check, so repeat calls still report step 3.
        FindObjectOfType<ProgressbarScript>().setProgress(3);

        if (MyAnalyticsManager.isEconomyInitialized) {

            return;
        }

        MyAnalyticsManager.isEconomyInitialized = true;

        //send user's group to GameAnalytics server
        string group = "ungrouped";
        // These fallbacks apply when no analytics player exists, and no pending records are sent
        // then.
        string userId = "local123";
        if (MyAnalyticsManager.instance != null && MyAnalyticsManager.instance.Player != null) {

            group = MyAnalyticsManager.instance.Player.group;
            userId = MyAnalyticsManager.instance.Player.id;
            MyAnalyticsManager.instance.sendNotSentRecords();
        }
        GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(group);       

        // SceneManager.LoadScene finishes in the next frame, so the loads below still run on this
        // object, which DontDestroyOnLoad keeps.
        SceneManager.LoadScene(Constants.scene_blackSceneTwo);
        // The saved copies, else the defaults, are loaded here (the hint pack sets the video hint
        // type). The fetch methods overwrite them later when a reply arrives.
        loadHintPack();
        loadShop();
    }

    public void getShop(string group, string userId, string version) {

        var www = new WWW(Constants.getShopURL + "?group=" + group + "&userId=" + userId + "&version=" + version);
        StartCoroutine(waitForGetShopRequest(www));
    }

    IEnumerator waitForGetShopRequest(WWW www) {

        yield return www;

        if (www.error == null) {

            // A -1 reply means the server has no shop, so the loaded one is kept.
            if (!www.text.Equals("-1")) {

            currentShop = JsonUtility.FromJson<Shop>(www.text);
            saveShop();
            }
        } else {

            print("shop is not ready");
        }
    }

    void saveShop() {

        string json = JsonUtility.ToJson(currentShop);
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.shopDataFileName, json);
    }

    void loadShop() {

        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.shopDataFileName)) {

            string json = File.ReadAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.shopDataFileName);
            currentShop = JsonUtility.FromJson<Shop>(json);
        } else {

            currentShop = defaultShop;
        }
    }

    public void getHintPack(string group, string userId, string version) {

        var www = new WWW(Constants.getHintPackURL + "?group=" + group + "&userId=" + userId + "&version=" + version);
        StartCoroutine(waitForGetHintPackRequest(www));
    }

    IEnumerator waitForGetHintPackRequest(WWW www) {

        yield return www;

        if (www.error == null) {

            if (!www.text.Equals("-1")) {

                currentHintPack = JsonUtility.FromJson<HintPack>(www.text);
                saveHintPack();
                setVideoHintType();
            }
        } else {
            // On a network error the type is reapplied from the current pack, whether saved or
            // default.
            setVideoHintType();
            print("HintPack is not ready");
        }
    }

    void saveHintPack() {

        string json = JsonUtility.ToJson(currentHintPack);
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.hintPackDataFileName, json);
    }

    void loadHintPack() {

        if (File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.hintPackDataFileName)) {

            string json = File.ReadAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.hintPackDataFileName);
            currentHintPack = JsonUtility.FromJson<HintPack>(json);
        } else {

            // The default is written at once so the file exists on the next launch; loadShop does
            // not do the same for the default shop.
            currentHintPack = defaultHintPack;
            saveHintPack();
        }
        setVideoHintType();
    }

    /// <summary>
    /// Only DAY_RES assigns videoHint, to a new DayRestricted. LEVEL_RES, TIME_RES and any other
    /// value leave it as it was. DayRestricted reads currentHintPack in its constructor, so the
    /// pack must be set first.
    /// </summary>
    public void setVideoHintType() {
        string type = currentHintPack.type;
        if (type == "LEVEL_RES") {

        } else if (type == "TIME_RES") {

        } else if (type == "DAY_RES") {

            videoHint = new DayRestricted();
        }
    }
}
