/*
 * Runs the main-menu screen: daily-shuffle loading, the continue flow, settings toggles, exit,
 * free-coin social rewards, and invite sharing. Start builds the invite message, fills the prize
 * labels, shows the Persian date, gives the shop panels to the purchase helper, starts the music
 * and syncs the setting sprites. Several members share state: the dailyLoadingCanceled flag is
 * read by an asynchronous server callback, the message field is rebuilt before each share, and the
 * joinedTelegram and joinedInstagram keys in PlayerPrefs gate one-time rewards. When the invite
 * code is still local, the code asks the server to create the player and then opens the invite
 * panel, using a coroutine that waits for the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UPersian.Components;
using UnityEngine.UI;
using System.Globalization;

public class UiManager_MainMenu : MonoBehaviour
{

    public GameObject DailyDoneTik;
    public GameObject dailyShuffleLoadingPanel;



    public GameObject dailyShuffleErrorPanel;
    public Text dailyShuffleErrorText;

    public Text todayDateText;
    public Image dailyShuffleButton;

    [Header("shop loading")]
    public GameObject purchaseLoadingPanel;
    public GameObject purchaseSuccessPanel;
    public GameObject purchaseFailurePanel;

    [Space]
    public ParticleSystem mainMenuParticles;



    //تنظیمات
    public GameObject settingPanel;

    [Header("music and sfx setting")]
    public Sprite musicOnSprite;
    public Sprite musicOffSprite;
    public Image musicImage;
    public Sprite sfxOnSprite;
    public Sprite sfxOffSprite;
    public Image sfxImage;

    //تنظیمات تمام

    [Space]
    public GameObject areYouSureToExitPanel;

    [Header("invite and social")]
    public GameObject freeCoinPanel;
    public GameObject inviteFriendsPanel;
    public RtlText coinsOfInvitation;
    public GameObject coinOfTelegram;
    public GameObject coinOfInstagram;
    public GameObject checkInternetConnectionPanel;
    public GameObject checkInternetConnectionLoadingPanel;

    public GameObject sharingImagePanel;

    /// <summary>
    /// Set by dailyLoadingCancelClicked and cleared by todayGameClicked. The server callback checks
    /// it, so a reply that arrives after a cancel neither hides panels nor loads a scene.
    /// </summary>
    private bool dailyLoadingCanceled;
    /// <summary>
    /// Invite text that embeds the current invite code. setMessage rebuilds it before every share,
    /// because createNewPlayerInServer can replace a local code with one from the server.
    /// </summary>
    string message;

    void Start()
    {
        message = "من دارم سرنخ بازی میکنم، پیشنهاد میکنم تو هم بازی کنی. با کد دعوت  " + MyAnalyticsManager.instance.getInviteCode() +
                 " بیا تو بازی تا هردومون سکه جایزه بگیریم!" + "\n" + "از اینجا سرنخ رو دانلود کن: " + "\n" + "http://download.example/app";
        setSocialAndInvitationPrizeButtons();
        GameAnalyticsScript.instance.customEvent("loading:mainMenuStarted");
        setTodayDate();
        // Hands the three shop panels to the purchase helper so that it can toggle them during
        // purchases.
        DaldezaPurchaseHelper.instance.setShopLoadingSuccessFailureGameObjects(purchaseLoadingPanel, purchaseSuccessPanel, purchaseFailurePanel);
        MusicManager.instance.startMainMenuMusic();
        // Makes the music and sfx sprites match the stored settings when the scene opens.
        setSettingButtons();
    }

    /// <summary>
    /// Only whether a PlayerPrefs key exists matters, not its value. Once a key is set, the
    /// matching prize badge stays hidden. Each social badge's label is the RtlText on its first
    /// child. This method is called again after a join, so the badge disappears at once.
    /// </summary>
    void setSocialAndInvitationPrizeButtons()
    {
        coinsOfInvitation.text = "+" + EconomyInitializer.instance.invitingPrize;
        coinOfTelegram.transform.GetChild(0).GetComponent<RtlText>().text = "+" + EconomyInitializer.instance.joiningSocialPrize;
        coinOfInstagram.transform.GetChild(0).GetComponent<RtlText>().text = "+" + EconomyInitializer.instance.joiningSocialPrize;

        if (PlayerPrefs.HasKey("joinedTelegram"))
        {
            coinOfTelegram.SetActive(false);
        }

        if (PlayerPrefs.HasKey("joinedInstagram"))
        {
            coinOfInstagram.SetActive(false);
        }
    }


    public void todayGameClicked()
    {
        dailyLoadingCanceled = false;

        dailyShuffleLoadingPanel.SetActive(true);

        // The callback gets true when a level was fetched, and then the gameplay scene loads.
        // False hides the loading panel and shows the error panel.
        DailyShuffleManager.instance.getTodayGameFromServer((gotLevel) =>
        {
            // The user cancelled while waiting, so the late result is ignored.
            if (dailyLoadingCanceled)
            {
                return;
            }

            dailyShuffleLoadingPanel.SetActive(false);

            if (gotLevel == true)
            {
                SceneManager.LoadScene(Constants.scene_gamePlay);
            }
            else
            {
                showOrHideDailyShuffleFailure(true);
            }
        });
    }

    public void showOrHideDailyShuffleFailure(bool f)
    {
        dailyShuffleErrorPanel.SetActive(f);
    }

    private string getPersianDate()
    {
        // Uses the device's local time. The parts are not zero-padded, so a month or day below 10
        // is a single digit.
        var now = DateTime.Now;
        var pc = new PersianCalendar();
        return $"{pc.GetYear(now)}/{pc.GetMonth(now)}/{pc.GetDayOfMonth(now)}";
    }

    private void setTodayDate()
    {
        todayDateText.text = getPersianDate();
    }

    public void continueClicked()
    {
        GameAnalyticsScript.instance.customEvent("continueOrPack:continue");
        // With no saved record, the else branch sends the player to the tutorial. Otherwise it
        // gives the pack and level indexes last played.
        if (LastLevelManager.instance.getLastPackPlayed(out int indexOfPack, out int indexOfLevel))
        {
            // Pack 0, level 0 is treated as not yet past the start, so it goes to the tutorial
            // just as having no record does.
            if (indexOfPack == 0 && indexOfLevel == 0)
            {
                GameManager.instance.setPlayingLevelType(LevelType.NORMAL);
                GameManager.instance.setCurrentLevelCounter(0);
                GameData.instance.setCurrentLevel(0);
                GameData.instance.setCurrentPack(0);
                SceneManager.LoadScene(Constants.scene_tutorial);
                return;
            }

            // An index equal to the pack count is one past the last pack. Returning here does
            // nothing visible and avoids indexing out of range below.
            if (indexOfPack == GameManager.instance.game.packs.Count)
            {
                return;
            }

            if (GameManager.instance.game.packs[indexOfPack].state != PackState.AVAILABLE)
            {
                // Uses the UiManager_PackSelection on this same GameObject. If it reports that it
                // showed a popup for the locked pack, the level does not start. Otherwise play
                // continues into that pack.
                bool hasToShowPopUpPanel = GetComponent<UiManager_PackSelection>().showProperPanelOnContinueClicked(indexOfPack, GameManager.instance.game.packs[indexOfPack]);

                if (hasToShowPopUpPanel)
                {
                    return;
                }
            }

            // GameData stores the level's levelCode, while the level counter keeps the index
            // within the pack. The two can differ.
            int playedLevelCode = GameManager.instance.game.packs[indexOfPack].levels[indexOfLevel].levelCode;


            GameManager.instance.setPlayingLevelType(LevelType.NORMAL);
            GameManager.instance.setCurrentLevelCounter(indexOfLevel);
            GameData.instance.setCurrentLevel(playedLevelCode);
            GameData.instance.setCurrentPack(indexOfPack);
            SceneManager.LoadScene(Constants.scene_gamePlay);
        }
        else
        {
            GameManager.instance.setPlayingLevelType(LevelType.NORMAL);
            GameManager.instance.setCurrentLevelCounter(0);
            GameData.instance.setCurrentLevel(0);
            GameData.instance.setCurrentPack(0);
            SceneManager.LoadScene(Constants.scene_tutorial);
        }
    }

    public void gotoShopInNotEnoughCoinsPopup()
    {
        // Logs "popup" as the source through which the shop was reached.
        MyAnalyticsManager.instance.shopOpened("popup");
        GetComponent<UIManager_Base>().shopButtonClicked();
    }

    public void sendEmail()
    {
        string email = "support@game.example";
        string subject = "ارتباط با پشتیبانی";
        string body = string.Empty;
        GetComponent<SocialManager>().sendEmail(email, subject, body);
    }


    public void settingButtonClicked()
    {
        settingPanel.SetActive(true);
    }

    //تنظیمات

    public void musicClickedInSetting()
    {
        // Flips the stored setting first, then redraws both sprites from the new values.
        SettingManager.instance.switchMusic();
        setSettingButtons();
    }

    public void sfxClickedInSetting()
    {
        SettingManager.instance.switchSfx();
        setSettingButtons();
    }

    public void setSettingButtons()
    {
        if (SettingManager.instance.getSfx())
        {
            sfxImage.sprite = sfxOnSprite;
        }
        else
        {
            sfxImage.sprite = sfxOffSprite;
        }

        if (SettingManager.instance.getMusic())
        {
            musicImage.sprite = musicOnSprite;
        }
        else
        {
            musicImage.sprite = musicOffSprite;
        }
    }
    //تنظیمات تمام


    public void yesClickedInExit()
    {
        Application.Quit();
    }


    public void dailyLoadingCancelClicked()
    {
        // Only hides the panel and raises the flag. The request already sent to the server is not
        // stopped.
        dailyLoadingCanceled = true;
        dailyShuffleLoadingPanel.SetActive(false);
    }



    public void freeCoinClicked()
    {
        freeCoinPanel.SetActive(true);
    }

    public void inviteFriendsClicked()
    {
        setMessage();
        // An invite code that starts with "local" was not issued by the server. The connection
        // panel appears instead, and its retry registers the player to obtain a real code.
        if (MyAnalyticsManager.instance.getInviteCode().StartsWith("local"))
        {
            checkInternetConnectionPanel.SetActive(true);
        }
        else
        {
            inviteFriendsPanel.SetActive(true);
        }
    }

    public void setMessage()
    {
        message = "من دارم سرنخ بازی میکنم، پیشنهاد میکنم تو هم بازی کنی. با کد دعوت  " + MyAnalyticsManager.instance.getInviteCode() +
                  " بیا تو بازی تا هردومون سکه جایزه بگیریم!" + "\n" + "از اینجا سرنخ رو دانلود کن: " + "\n" + "http://download.example/app";
    }

    public void joinTelegram()
    {
        GetComponent<SocialManager>().joinTelegramChannel();
        // The channel opens on every click, but coins are given only on the first click. The
        // reward is granted when the link is opened, and nothing checks that the player actually
        // joined.
        if (PlayerPrefs.HasKey("joinedTelegram") == false)
        {
            GameManager.instance.getStoreInstance().giveCoins(EconomyInitializer.instance.joiningSocialPrize);
            PlayerPrefs.SetInt("joinedTelegram", 1);
            // Saves at once so the one-time reward is not granted again if the app closes before
            // Unity's automatic save.
            PlayerPrefs.Save();
            SoundEffectManager.instance.playCoinBirth();
        }

        setSocialAndInvitationPrizeButtons();
    }


    public void followInstagram()
    {
        GetComponent<SocialManager>().followInstagram();
        if (PlayerPrefs.HasKey("joinedInstagram") == false)
        {
            // Same one-time rule as joinTelegram, under its own PlayerPrefs key.
            GameManager.instance.getStoreInstance().giveCoins(EconomyInitializer.instance.joiningSocialPrize);
            PlayerPrefs.SetInt("joinedInstagram", 1);
            PlayerPrefs.Save();
            SoundEffectManager.instance.playCoinBirth();
        }

        setSocialAndInvitationPrizeButtons();
    }

    public void shareBySms()
    {
        setMessage();
        GetComponent<SocialManager>().sendSms(message, string.Empty);
    }

    public void shareByTelegram()
    {
        setMessage();
        // If this package is not installed, the alternate client's package is used without
        // checking that it is installed.
        string package = "org.telegram.messenger";

        if (! GetComponent<SocialManager>().appIsInstalled(package) )
        {
            package = "org.thunderdog.challegram";
        }
        GetComponent<SocialManager>().shareWithApps("دعوت به بازی سرنخ", message, "/SharingImage.jpg", package);
    }

    public void shareByOthers()
    {
        setMessage();
        // Passes an empty package name instead of a specific app.
        GetComponent<SocialManager>().shareWithApps("دعوت به بازی سرنخ", message, "/SharingImage.jpg", string.Empty);
    }

    public void shareByEmail()
    {
        setMessage();
        // The recipient is left empty so the player can choose who receives the invite.
        GetComponent<SocialManager>().sendEmail(string.Empty, "دعوت به بازی سرنخ", message);
    }

    public void tryAgainClickedInCheckInternetConnection()
    {
        // The coroutine later checks whether this panel is still active to tell whether the player
        // backed out.
        checkInternetConnectionLoadingPanel.SetActive(true);
        createNewPlayerInServer(true, MyAnalyticsManager.instance.Player);
    }

    public void createNewPlayerInServer(bool isPlayerCreatedInLocalBefore, MyAnalyticsPlayer player)
    {
        // Sends the device id, current coin count, app version, and URL-escaped device model as
        // query parameters. Only the device model is escaped.
        string url = "http://api.example/new-player?device-id=" + SystemInfo.deviceUniqueIdentifier
                + "&coins=" + GameManager.instance.getStoreInstance().getCoinsAmount()
                + "&version=" + Application.version + "&deviceModel=" + WWW.EscapeURL(player.deviceModel);

        if (isPlayerCreatedInLocalBefore == true)
        {
            url += "&noNetworkAtFirstRun=1";
        }

        // WWW begins the request when it is constructed, and the coroutine then yields on it until
        // the request finishes.
        WWW www = new WWW(url);

        StartCoroutine(createNewPlayerInServerIE(isPlayerCreatedInLocalBefore, www, player));
    }

    IEnumerator createNewPlayerInServerIE(bool isPlayerCreatedInLocalBefore, WWW www, MyAnalyticsPlayer player)
    {
        yield return www;

        // The player closed the loading panel while waiting, so the reply is dropped.
        if (checkInternetConnectionLoadingPanel.activeSelf == false)
        {
            yield break;//if back clicked 
        }

        // This runs whether the request succeeded or failed. On failure it is the only close call,
        // and nothing further happens.
        GetComponent<UIManager_Base>().closePanelByBackStack();

        if (www.error == null && !www.text.Equals(""))
        {
            // The same JSON body is parsed twice: once as a player, for id and group, and once for
            // the invite code. Only id and group are copied onto the existing player object, and
            // its other fields are kept.
            MyAnalyticsPlayer receivedPlayer = JsonUtility.FromJson<MyAnalyticsPlayer>(www.text);
            player.id = receivedPlayer.id;
            player.group = receivedPlayer.group;
            FindObjectOfType<MyAnalyticsManager>().Player = player;

            InviteCodeHelperClass inviteCodeObj = JsonUtility.FromJson<InviteCodeHelperClass>(www.text);
            FindObjectOfType<MyAnalyticsManager>().setInviteCode(inviteCodeObj.inviteCode);

            // A second back-stack close follows on success, and then the invite panel opens with
            // the new code available to setMessage.
            GetComponent<UIManager_Base>().closePanelByBackStack();
            inviteFriendsPanel.SetActive(true);
        }
    }
}
