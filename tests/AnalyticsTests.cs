using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.SceneManagement;
using Xunit;

public class AnalyticsTests : GameTest
{
    [Fact]
    public void ReportsAreKeptInTheirFilesUntilAnsweredAndErrorsAreSentAtMostTwiceARun()
    {
        BootToMenu();
        string levels = SavePath("levelsAnalytics.json");
        MyAnalyticsManager.instance.addLevelTimesStarted();
        Settle();
        Assert.Equal(1, Reports("/level-started"));
        Assert.Empty(JsonUtility.FromJson<LevelsAnalytics>(File.ReadAllText(levels)).levelsCodeStarted);

        Online(false);
        MyAnalyticsManager.instance.addLevelTimesSolved();
        Settle();
        Assert.Equal(new[] { GameManager.instance.getCurrentLevelCode() }, JsonUtility.FromJson<LevelsAnalytics>(File.ReadAllText(levels)).levelsCodeSolved);

        Online(true);
        for (int i = 0; i < 3; i++) MyAnalyticsManager.instance.sendErrorReport("error " + i);
        Settle();
        Assert.Equal(2, Reports("/send-error"));

        MyAnalyticsManager.instance.addPlayerHintUse(40, "revealAnswer");
        Assert.Contains("design:hint:revealAnswer", GameAnalytics.events);
        Assert.Contains("design:loading:mainMenuStarted", GameAnalytics.events);
    }

    [Fact]
    public void QueuedRetentionsAreResentAndRemovedTheUpdateCheckMovesOnAndThePushTokenIsSent()
    {
        BootToMenu();
        File.WriteAllText(SavePath(Constants.retentionsFileName), "[\"2026-12-13T10:00:00\"]");
        Restart();
        Host.LoadScene(0);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1));
        var loadingBar = Object.FindObjectOfType<ProgressbarScript>();
        // The second loading scene loads again only once both the retention and the update check are done.
        RetentionManager.instance.sendRetentionEvent();
        Host.Frame();
        Assert.True(loadingBar != null);
        MyAnalyticsManager.instance.checkForForceUpdate();
        Host.Frame();
        Assert.True(loadingBar == null);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        Settle();
        RetentionManager.instance.sendNotSentRetentions();
        Settle();
        Assert.Equal("2026/12/13 10:00:00", server.Reports.Single(r => r.Path == "/not-sent-retentions").Query["date"]);
        Assert.Equal("[]", File.ReadAllText(SavePath(Constants.retentionsFileName)));

        MyAnalyticsManager.instance.setPlayerFirebaseToken("push-token");
        Settle();
        Assert.Equal("push-token", server.Reports.Single(r => r.Path == "/set-player-firebase-token").Query["firebaseToken"]);
    }
}
