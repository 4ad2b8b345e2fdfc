/*
 * Drives the game through its menus and checks what its analytics send to the test server and what
 * they leave queued in JSON files under persistentDataPath. The first test buys a coin pack, uses
 * a hint and solves a level while online, then expects one report of each kind and emptied files.
 * The second goes offline so the same records stay in their files, restarts twice and expects them
 * all to be sent at the first online start. The third writes a queued retention before a restart,
 * steps the loading scene frame by frame, and checks the resend, the update check and the push
 * token.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BazaarPlugin;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.SceneManagement;
using Xunit;

public class AnalyticsTests : GameTest
{
    /// <summary>
    /// Reads a kept file straight from disk, so a test sees exactly what is still waiting to be
    /// sent.
    /// </summary>
    static string Kept(string file) => File.ReadAllText(Path.Combine(Application.persistentDataPath, file));

    /// <summary>
    /// The shop must already be open, because CoinPack1 is clicked directly. The billing stub fails
    /// every purchase unless it is marked paid first, and its answers arrive a frame later, so the
    /// same token is consumed by hand before settling and dismissing the success dialog.
    /// </summary>
    static void BuyCoinPackInOpenShop(string token)
    {
        BazaarIAB.testMakeNextPurchasePaid(token);
        Click("CoinPack1");
        DaldezaPurchaseHelper.instance.consume("coin_pack_1", token);
        Settle();
        Click("PurchaseSuccessOkButton");
    }

    /// <summary>
    /// Everything here happens online, so each record should reach the server once and leave its
    /// queue file empty.
    /// </summary>
    [Fact]
    public void LevelsPlayedAHintUseAndAPurchaseReachTheServerAndLeaveTheirFilesAndErrorsAreSentAtMostTwiceARun()
    {
        BootToMenu();
        // Taken before playing, so the later check demands exactly one new level-started report
        // and ignores any sent during boot.
        int started = Reports("/level-started");
        Click("ShopButton");
        BuyCoinPackInOpenShop("token1");
        // Single also requires that exactly one /purchase report arrived; its JSON body must carry
        // the token that was handed to the billing stub.
        Assert.Equal("token1", JsonUtility.FromJson<MyAnalyticsPurchase>(server.Reports.Single(r => r.Path == "/purchase").Body).token);
        Click("BackButton");
        PlayFromMenu();
        Click("HintButton");
        Click("CoinHintButton");
        Solve();
        Assert.Equal(started + 1, Reports("/level-started"));
        // Once the level is solved the current level code is one past it, so a current code of 5
        // means 4 must be the reported levelCode.
        Assert.Equal(GameManager.instance.getCurrentLevelCode() - 1 + "", server.Reports.Single(r => r.Path == "/level-solved").Query["levelCode"]);
        Assert.Contains("revealAnswer", server.Reports.Single(r => r.Path == "/hint-use").Body);
        var levels = JsonUtility.FromJson<LevelsAnalytics>(Kept("levelsAnalytics.json"));
        Assert.Empty(levels.levelsCodeStarted.Concat(levels.levelsCodeSolved));
        // The exact text of an empty queue: the file is rewritten with no items rather than
        // deleted.
        Assert.Equal("{\"items\":[]}", Kept("myAnalyticsHintUses.json"));
        Assert.Equal("{\"items\":[]}", Kept("myAnalyticsPurchases.json"));

        // Three errors are sent, but only two may reach the server in one run. Matching on the
        // prefix keeps other error reports out of the count.
        for (int i = 0; i < 3; i++) MyAnalyticsManager.instance.sendErrorReport("error " + i);
        Settle();
        Assert.Equal(2, server.Reports.Count(r => r.Path == "/send-error" && r.Query["errorText"].StartsWith("error ")));
        // The analytics stub records each design event as "design:" plus its name, so these lines
        // check the hint and the main-menu event.
        Assert.Contains("design:hint:revealAnswer", GameAnalytics.events);
        Assert.Contains("design:loading:mainMenuStarted", GameAnalytics.events);
    }

    [Fact]
    public void RecordsMadeOfflineStayInTheirFilesAKeptShopOpeningIsNotWipedAndAllAreSentAtTheNextStart()
    {
        BootToMenu();
        // Offline before playing, so the level start, hint use and purchase that follow can only
        // be kept in their files.
        Online(false);
        PlayFromMenu();
        Click("HintButton");
        Click("CoinHintButton");
        Click("ShopButton");
        BuyCoinPackInOpenShop("token1");
        Assert.Contains("revealAnswer", Kept("myAnalyticsHintUses.json"));
        Assert.Contains("token1", Kept("myAnalyticsPurchases.json"));
        Assert.NotEmpty(JsonUtility.FromJson<LevelsAnalytics>(Kept("levelsAnalytics.json")).levelsCodeStarted);

        // Still offline, the second start must keep the first shop opening instead of wiping it.
        Restart();
        Boot();
        PlayFromMenu();
        Click("ShopButton");
        // Two matches: the shop opened in game before the restart and the one just opened.
        Assert.Equal(2, Regex.Matches(Kept("myAnalyticsShopOpeneds.json"), "inGame").Count);

        Online(true);
        Restart();
        Boot();
        Settle();
        // One hint and one purchase, but two shop openings and two level starts, one from each
        // offline run.
        Assert.Equal(1, Reports("/hint-use"));
        Assert.Equal(1, Reports("/purchase"));
        Assert.Equal(2, Reports("/shop-opened"));
        Assert.Equal(2, Reports("/level-started"));
        Assert.Equal("{\"items\":[]}", Kept("myAnalyticsShopOpeneds.json"));
        Assert.Empty(JsonUtility.FromJson<LevelsAnalytics>(Kept("levelsAnalytics.json")).levelsCodeStarted);
        Assert.DoesNotContain("revealAnswer", Kept("myAnalyticsHintUses.json"));
        Assert.DoesNotContain("token1", Kept("myAnalyticsPurchases.json"));
    }

    [Fact]
    public void QueuedRetentionsAreResentAndRemovedTheUpdateCheckMovesOnAndThePushTokenIsSent()
    {
        BootToMenu();
        // One queued retention is placed in the file before the restart, so the next start finds
        // it waiting.
        File.WriteAllText(SavePath(Constants.retentionsFileName), "{\"items\":[\"2026-12-13T10:00:00\"]}");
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
        // The comparison relies on the engine reporting a destroyed object as null: the bar is
        // gone only on the frame after the second call, and the scene index is back at 1 because
        // the loading scene loaded again.
        Assert.True(loadingBar == null);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        Settle();
        RetentionManager.instance.sendNotSentRetentions();
        Settle();
        // The queued timestamp reaches the server as the date query in a slash-separated form, not
        // in the form kept in the file.
        Assert.Equal("2026/12/13 10:00:00", server.Reports.Single(r => r.Path == "/not-sent-retentions").Query["date"]);
        Assert.Equal("{\"items\":[]}", File.ReadAllText(SavePath(Constants.retentionsFileName)));

        MyAnalyticsManager.instance.setPlayerFirebaseToken("push-token");
        Settle();
        Assert.Equal("push-token", server.Reports.Single(r => r.Path == "/set-player-firebase-token").Query["firebaseToken"]);
    }
}
