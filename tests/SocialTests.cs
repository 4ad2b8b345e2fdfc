/*
 * End-to-end tests of the main menu's settings and social buttons, driven through the GameTest
 * helpers: each test boots to the menu, clicks buttons by name and checks saved player data, audio
 * sources, opened URLs, coins and panels. Calling Restart and then Boot reloads the game, so a
 * test can check which settings and rewards were kept.
 */
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>
    /// These are expression-bodied, so each access looks the object up again and still finds the
    /// new instances after Restart.
    /// </summary>
    static UiManager_MainMenu Menu => Object.FindObjectOfType<UiManager_MainMenu>();
    static AudioSource Music => MusicManager.instance.GetComponent<AudioSource>();
    static AudioSource Sfx => SoundEffectManager.instance.GetComponent<AudioSource>();

    [Fact]
    public void MusicAndSfxSwitchesAreSavedShowTheirIconsAndTheSoundFollowsThem()
    {
        BootToMenu();
        Click("SettingsButton");
        Click("MusicButton");
        Assert.False(GameData.instance.PlayerData.music);
        Assert.True(Music.mute);
        Assert.Same(Menu.musicOffSprite, Menu.musicImage.sprite);

        Click("SfxButton");
        Assert.Same(Menu.sfxOffSprite, Menu.sfxImage.sprite);
        // With sound effects off, the next two clicks must leave the play count unchanged.
        int played = Sfx.playCount;
        Click("FreeCoinButton");
        Click("TelegramButton");
        Assert.Equal(played, Sfx.playCount);
        // Turning effects back on makes one click play exactly one sound, so the count becomes
        // played + 1.
        Click("SfxButton");
        Click("InstagramButton");
        Assert.Equal(played + 1, Sfx.playCount);
        // Effects are switched off again so the restart below can check that sounds=false was
        // saved.
        Click("SfxButton");

        Restart();
        Boot();
        Assert.False(GameData.instance.PlayerData.music);
        Assert.False(GameData.instance.PlayerData.sounds);
        Assert.Same(Menu.musicOffSprite, Menu.musicImage.sprite);
        // The music switch mutes the source instead of stopping it, and the mute carries over when
        // the gameplay clip takes its place.
        Assert.True(Music.isPlaying);
        Assert.True(Music.mute);
        Click("ContinueButton");
        Assert.Equal(Constants.scene_gamePlay, Scene);
        Assert.Same(MusicManager.instance.gamePlayClip, Music.clip);
        Assert.True(Music.mute);
    }

    [Fact]
    public void TelegramAndInstagramGiveCoinsOnceSupportMailsAndExitQuits()
    {
        BootToMenu();
        Click("FreeCoinButton");
        Click("TelegramButton");
        // From a balance of 81, Telegram adds 40 to reach 121, and Instagram adds another 40 to
        // reach 161.
        Assert.Equal(81 + 40, Coins);
        Assert.Equal("http://telegram.example/channel", Application.openedUrls.Last());
        Assert.False(Shown("TelegramCoin"));
        Click("InstagramButton");
        Assert.Equal(81 + 80, Coins);
        Assert.Equal("http://instagram.example/page", Application.openedUrls.Last());

        Restart();
        Boot();
        Click("FreeCoinButton");
        Click("TelegramButton");
        Click("InstagramButton");
        // After the restart both rewards are already claimed, so the balance stays at 161.
        Assert.Equal(81 + 80, Coins);
        Assert.Equal(2, Application.openedUrls.Count);

        Click("SupportButton");
        Assert.StartsWith("mailto:support@game.example", Application.openedUrls.Last());
        Click("ExitButton");
        Click("ExitYesButton");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheInviteSharesTheServersCodeBySms()
    {
        BootToMenu();
        Click("FreeCoinButton");
        Click("InviteFriendsButton");
        Assert.True(Shown("InviteFriendsPanel"));
        Click("ShareBySmsButton");
        string url = Application.openedUrls.Single();
        Assert.StartsWith("sms:", url);
        // The code is URL-encoded inside the sms link, so the link is decoded before the search;
        // the code the server issued is inv1001.
        Assert.Contains(MyAnalyticsManager.instance.getInviteCode(), WebUtility.UrlDecode(url));
        Assert.Equal("inv1001", MyAnalyticsManager.instance.getInviteCode());
    }

    [Fact]
    public void ALocalInviteCodeAsksToCheckTheConnectionAndTryAgainRegistersThePlayer()
    {
        // When the game boots offline, the player gets the code local and an id made on the
        // device.
        Online(false);
        BootToMenu();
        Assert.Equal("local", MyAnalyticsManager.instance.getInviteCode());
        string localId = MyAnalyticsManager.instance.Player.id;
        Click("FreeCoinButton");
        Click("InviteFriendsButton");
        Assert.True(Shown("CheckInternetPanel"));
        Assert.False(Shown("InviteFriendsPanel"));

        Online(true);
        // The model is set before Try Again, so the single /new-player request must carry it in
        // its query.
        MyAnalyticsManager.instance.Player.deviceModel = "Galaxy S9+";
        Click("TryAgainButton");
        Assert.Equal("Galaxy S9+", server.Reports.Single(r => r.Path == "/new-player").Query["deviceModel"]);
        // Registration replaces the local id with the server's 1001 and its matching invite code.
        Assert.NotEqual(localId, MyAnalyticsManager.instance.Player.id);
        Assert.Equal("1001", MyAnalyticsManager.instance.Player.id);
        Assert.Equal("inv1001", MyAnalyticsManager.instance.getInviteCode());
        Assert.False(Shown("CheckInternetPanel"));
        Assert.False(Shown("CheckInternetLoadingPanel"));
        Assert.True(Shown("InviteFriendsPanel"));
    }
}
