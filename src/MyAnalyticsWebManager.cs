/*
 * Talks to the game server over HTTP from one instance that survives scene loads. Each public send
 * method builds a request and hands it to a paired coroutine that waits for the reply. A request
 * is either a GET URL with query parameters or a JSON POST built by postJson. On success, most
 * coroutines tell MyAnalyticsManager to drop the matching queued record, so a record stays queued
 * until the server accepts it. On failure, most of them only print a message. Player creation ends
 * by initializing the economy whether or not the request worked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MyAnalyticsWebManager : MonoBehaviour
{
    /// <summary>
    /// Set to true by sendCheckForForceUpdate and never reset in this class.
    /// </summary>
    public static bool checkedForUpdate;
    public static MyAnalyticsWebManager instance;

    public GameObject forceUpdatePanel;

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys any later copy, so only one
    /// manager starts these coroutines.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    #region USER

    public void createNewPlayerInServer(bool isPlayerCreatedInLocalBefore, MyAnalyticsPlayer player)
    {
        // Produces a query such as ?device-id=<id>&coins=81&version=<app
        // version>&deviceModel=<model>, where only the model is URL-escaped and the coins value is
        // a fixed 81.
        var url = Constants.createNewPlayerURL + "?device-id=" + SystemInfo.deviceUniqueIdentifier + "&coins=" +
                  81 + "&version=" + Application.version + "&deviceModel="+WWW.EscapeURL(player.deviceModel);
        // Tells the server this player was first created locally while offline.
        if (isPlayerCreatedInLocalBefore)
            url += "&noNetworkAtFirstRun=1";

        WWW www = new WWW(url);
        StartCoroutine(createNewPlayerInServerIE(isPlayerCreatedInLocalBefore, www, player));
    }

    /// <summary>
    /// On success the reply is parsed twice, once as MyAnalyticsPlayer for id and group and once as
    /// InviteCodeHelperClass for the invite code, while the other fields of the passed player are
    /// kept. An empty reply assigns nothing.
    /// </summary>
    private IEnumerator createNewPlayerInServerIE(bool isPlayerCreatedInLocalBefore, WWW www,MyAnalyticsPlayer player)
    {
        yield return www;

        if (www.error == null)
        {
            if (!www.text.Equals(string.Empty))
            {
                MyAnalyticsPlayer receivedPlayer = JsonUtility.FromJson<MyAnalyticsPlayer>(www.text);
                player.id = receivedPlayer.id;
                player.group = receivedPlayer.group;
                GetComponent<MyAnalyticsManager>().Player = player;

                InviteCodeHelperClass inviteCodeObj = JsonUtility.FromJson<InviteCodeHelperClass>(www.text);
                GetComponent<MyAnalyticsManager>().setInviteCode(inviteCodeObj.inviteCode);
            }
        }
        else
        {
            // If a local player already exists, a failure leaves it as it is. Otherwise a
            // placeholder is made with id "local" plus an int from 1 to 99999, because the int
            // Range max is exclusive, e.g. "local4821", and the invite code "local".
            if (!isPlayerCreatedInLocalBefore)
            {
                //no network connection
                MyAnalyticsPlayer localPlayer = new MyAnalyticsPlayer();
                localPlayer.id = "local" + UnityEngine.Random.Range(1, 100000);
                localPlayer.group = "ungrouped";
                localPlayer.deviceName = SystemInfo.deviceName;
                localPlayer.deviceModel = SystemInfo.deviceModel;
                GetComponent<MyAnalyticsManager>().setInviteCode("local");
                GetComponent<MyAnalyticsManager>().Player = localPlayer;
                Debug.Log("local player created");
            }
        }
        // Runs on every path, success, empty reply or failure, so the economy is always
        // initialized after this attempt.
        EconomyInitializer.instance.initializeEconomy();
    }

    #endregion

    #region HINT USE

    public void sendHintUseToServer(MyAnalyticsHintUse hintUse)
    {
        // The record is posted as JSON, and the coroutine removes it from the queue only on
        // success, so a failed hint use stays queued.
        StartCoroutine(sendHintUseToServerIE(postJson(Constants.sendHintUseToServerURL, hintUse), hintUse));
    }

    private IEnumerator sendHintUseToServerIE(WWW www, MyAnalyticsHintUse hintUse)
    {
        yield return www;

        if (www.error == null)
        {
            MyAnalyticsManager.instance.removeHintUse(hintUse);
        }
        else
        {
            print(www.error + "\nfailed to send hint use");
        }
    }

    #endregion

    #region PURCHASE

    public void sendPurchaseToServer(MyAnalyticsPurchase purchase)
    {
        // Same pattern as hint use: the purchase leaves MyAnalyticsManager's queue only after the
        // server accepts it.
        StartCoroutine(sendPurchaseToServerIE(postJson(Constants.sendPurchaseToServerURL, purchase), purchase));
    }

    private IEnumerator sendPurchaseToServerIE(WWW www, MyAnalyticsPurchase purchase)
    {
        yield return www;

        if (www.error == null)
        {
            MyAnalyticsManager.instance.removePurchase(purchase);
        }
        else
        {
            print("failed to send purchase");
        }
    }

    #endregion

    #region MONEY

    public void updatePlayerCoinsInServer(string userId, int coins, string deviceName, string deviceModel,
        int currentPack, int currentLevel, int currentLevelCode)
    {
        // Every argument goes into the query string, but only deviceName and deviceModel are
        // escaped. The result is only printed.
        WWW www = new WWW(Constants.updatePlayerCoinsInServerURL + "?user-id=" + userId + "&coins=" + coins +
                          "&version=" + Application.version + "&deviceName=" + WWW.EscapeURL(deviceName) + "&deviceModel=" +
                          WWW.EscapeURL(deviceModel) + "&currentPack=" + currentPack + "&currentLevel=" + currentLevel +
                          "&currentLevelCode=" + currentLevelCode);
        StartCoroutine(updatePlayerCoinsInServerIE(www));
    }

    private IEnumerator updatePlayerCoinsInServerIE(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            print("successfully updated player coins");
        }
        else
        {
            print("failed to update player coins");
        }
    }

    #endregion

    #region FIREBASE

    public void setPlayerFirebaseTokenInServer(string token, string userId)
    {
        // The token and userId are appended without escaping.
        WWW www = new WWW(Constants.setPlayerFirebaseTokenURL + "?userId=" + userId + "&firebaseToken=" +
                          token);
        StartCoroutine(setPlayerFirebaseTokenInServerIE(www));
    }

    private IEnumerator setPlayerFirebaseTokenInServerIE(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            print("successfully set firebaseToken");
        }
        else
        {
            print("failed to set firebaseToken");
        }
    }

    /// <summary>
    /// Reads the Android API level from Build.VERSION.SDK_INT, or returns 0 in the editor, so error
    /// reports sent from the editor carry osApi=0.
    /// </summary>
    private static int getSDKInt()
    {
        if (Application.isEditor) return 0;

        using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return version.GetStatic<int>("SDK_INT");
        }
    }
    #endregion

    #region ERROR

    public void sendErrorReportToServer(string text, string userId)
    {
        // The error text is escaped because it can hold newlines and stack traces from MyDebugger.
        WWW www = new WWW(Constants.sendErrorReportURL + "?errorText=" + WWW.EscapeURL(text) + "&version=" + Application.version +
                          "&userId=" + userId+"&osApi="+getSDKInt());
        StartCoroutine(sendErrorReportToServerIE(www));
    }

    private IEnumerator sendErrorReportToServerIE(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            print("successfully sent error");
        }
        else
        {
            print("failed to send error");
        }
    }
    #endregion

    #region FORCE UPDATE

    /// <summary>
    /// Marks the update check as done, then loads the black scene only if
    /// RetentionManager.retentionSent is already true. Otherwise the current scene stays.
    /// </summary>
    public void sendCheckForForceUpdate(string marketName)
    {
       checkedForUpdate = true;
       if (RetentionManager.retentionSent)
       {
           SceneManager.LoadScene(Constants.scene_blackSceneTwo);
       }
    }
    private IEnumerator sendCheckForForceUpdateIE(WWW www)
    {
        yield return www;
        FindObjectOfType<ProgressbarScript>().setProgress(7);
        checkedForUpdate = true;
        if (www.error == null)
        {
            if (www.text == "-1")
            {
                if (RetentionManager.retentionSent)
                {
                    SceneManager.LoadScene(Constants.scene_blackSceneTwo);
                }
            }
            else
            {
                Constants.marketURL = www.text;
                forceUpdatePanel.SetActive(true);
            }
            print("successfully checkedUpdate");
        }
        else
        {
            print("failed to check for update");
            if (RetentionManager.retentionSent)
            {
                SceneManager.LoadScene(Constants.scene_blackSceneTwo);
            }
        }
    }
    #endregion

    #region LEVEL ANALYTICS

    internal void sendLevelsTimesStartedOrSolved(int currentLevelCode, string url)
    {
        //url is either Constants.addLevelStardedURL or Constants.addLevelSolvedURL
        WWW www = new WWW(url + "?levelCode=" + currentLevelCode + "&userId=" +
                          MyAnalyticsManager.instance.Player.id + "&version=" + Application.version);
        StartCoroutine(sendLevelsTimesStartedOrSolvedIE(www, url, currentLevelCode));
    }

    private IEnumerator sendLevelsTimesStartedOrSolvedIE(WWW www, string url, int levelCode)
    {
        yield return www;

        if (www.error == null)
        {
            // A started report clears the level's times-started entry and a solved report clears
            // its times-solved entry. Each is cleared only after success.
            if (url.Equals(Constants.addLevelStardedURL))
            {
                MyAnalyticsManager.instance.removeTimesStarted(levelCode);
                print("successfully increased times started");
            }
            else if (url.Equals(Constants.addLevelSolvedURL))
            {
                MyAnalyticsManager.instance.removeTimesSolved(levelCode);
                print("successfully increased times solved");
            }
        }
        else
        {
            print("failed to increase level analytics!");
        }
    }

    #endregion

    #region PURCHASE CHECK

    public void sendCheckPurchaseToken(string token, int price, int amount, string resourceItemType, string itemId,
        string userId)
    {
        WWW www = new WWW("http://game-server.example/validate-purchase?token=" + token + "&itemId=" + itemId +
                          "&purchasePrice=" + price + "&amount=" + amount + "&userId=" + userId + "&version=" +
                          Application.version);

        StartCoroutine(sendCheckPurchaseTokenIE(www, price, amount, resourceItemType, token, itemId));
    }

    /// <summary>
    /// A reply other than "-1" counts as valid and the item is consumed with its token. "-1" sends
    /// a hack report, and a network error sends an error report, which leaves the item unconsumed.
    /// </summary>
    private IEnumerator sendCheckPurchaseTokenIE(WWW www, int price, int amount, string resourceItemType, string token,
        string itemId)
    {
        yield return www;

        if (www.error == null)
        {
            if (www.text != "-1")
            {
                DaldezaPurchaseHelper.instance.consume(itemId, token);
            }
            else
            {
                MyAnalyticsManager.instance.sendHackReport("tried to hack!");
            }
        }
        else
        {
            MyAnalyticsManager.instance.sendErrorReport("failed to check purchase\n" + www.error);
        }
    }

    #endregion

    internal void sendCheckPurchaseToken(string token, int price, string itemId)
    {
        // This shorter overload sends only the token and itemId to the same validation endpoint.
        // The reply is handled the same way as in the longer form.
        WWW www = new WWW("http://game-server.example/validate-purchase?token=" + token + "&itemId=" + itemId);

        StartCoroutine(sendCheckPurchaseTokenIE(www, price, token, itemId));
    }

    private IEnumerator sendCheckPurchaseTokenIE(WWW www, int price, string token, string itemId)
    {
        yield return www;

        if (www.error == null)
        {
            if (www.text != "-1")
            {
                DaldezaPurchaseHelper.instance.consume(itemId, token);
            }
            else
            {
                MyAnalyticsManager.instance.sendHackReport("tried to hack!");
            }
        }
        else
        {
            MyAnalyticsManager.instance.sendErrorReport("failed to check purchase\n" + www.error);
        }
    }

    // A record goes to the server as JSON, posted.
    private WWW postJson(string url, object record)
    {
        // JsonUtility serializes only the record's serializable fields. The JSON string is sent as
        // UTF-8 bytes with a JSON content type, and giving WWW a body makes it a POST.
        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");
        return new WWW(url, new UTF8Encoding().GetBytes(JsonUtility.ToJson(record)), postHeader);
    }

    internal void increaseShopOpened(MyAnalyticsShopOpened shopOpened)
    {
        // The shop-opened record leaves MyAnalyticsManager's queue only after a successful post.
        var www = postJson(Constants.shopOpenedURL, shopOpened);
        StartCoroutine(increaseShopOpenedIE(www, shopOpened));
    }

    private IEnumerator increaseShopOpenedIE(WWW www, MyAnalyticsShopOpened shopOpened)
    {
        yield return www;

        if (www.error == null)
        {
            MyAnalyticsManager.instance.removeShopOpened(shopOpened);
            print("successfully sent shop opened!");
        }
        else
        {
            print(www.error + "\nfailed to send shop opened");
        }
    }
}
