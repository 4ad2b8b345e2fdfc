/*
 * Boots the game and checks what the first start leaves behind. The first test runs from scene 0
 * to the tutorial while watching the loading bar rise. It then checks the registered player, the
 * hint economy, the coins, the saved game data and the pack layout, and expects a restart to keep
 * the same player. The other two tests check that an offline start makes a local, ungrouped
 * player, and that a start clears old reminders and schedules two new ones.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void FirstRunRegistersThePlayerSavesTheGameAndReachesTheTutorialThenALaterRunReusesThePlayer()
    {
        var progress = new List<float>();
        Host.LoadScene(0);
        // Frame by frame, so the bar is seen between the loading steps.
        Host.RunUntil(() =>
        {
            // Every ProgressbarFill in the scene is read on every frame, so the list holds the
            // bar's whole history.
            progress.AddRange(Host.SceneObjects.Where(g => g.name == "ProgressbarFill").Select(g => g.GetComponent<Image>().fillAmount));
            // A short sleep while requests are pending gives the background HTTP tasks time to
            // finish between frames.
            if (Host.PendingRequests > 0) System.Threading.Thread.Sleep(2);
            return Scene == Constants.scene_tutorial;
        }, 60);
        // Zip pairs each reading with the next, so the check passes if the bar grew at least once,
        // for example from 0.2 to 0.5.
        Assert.Contains(progress.Zip(progress.Skip(1)), p => p.Second > p.First);

        Assert.Equal(Constants.scene_tutorial, Scene);
        Assert.Equal("1001", MyAnalyticsManager.instance.Player.id);
        Assert.Equal("group-a", MyAnalyticsManager.instance.Player.group);
        Assert.Equal("inv1001", MyAnalyticsManager.instance.getInviteCode());
        Assert.Equal("DAY_RES", EconomyInitializer.instance.currentHintPack.type);
        Assert.IsType<DayRestricted>(EconomyInitializer.instance.videoHint);
        Assert.Equal(81, Coins);
        Assert.Contains("\"packs\"", File.ReadAllText(SavePath("gameData.dat")));
        var packs = GameData.instance.getAllPacks();
        // There are four packs with 3, 2, 2 and 2 levels; each pack opens with its first level,
        // and the first pack's second level is still locked.
        Assert.Equal(new[] { 3, 2, 2, 2 }, packs.Select(p => p.levels.Count));
        Assert.All(packs, p => Assert.Equal(LevelState.OPEN, p.levels[0].state));
        Assert.Equal(LevelState.LOCKED, packs[0].levels[1].state);

        Restart();
        Boot();
        // The same id after a restart shows the saved player was reused rather than a new one
        // registered.
        Assert.Equal("1001", MyAnalyticsManager.instance.Player.id);
    }

    [Fact]
    public void WithoutNetworkALocalPlayerIsMadeAndTheGameStillStarts()
    {
        Online(false);
        Boot();
        Assert.Equal(Constants.scene_tutorial, Scene);
        Assert.StartsWith("local", MyAnalyticsManager.instance.Player.id);
        Assert.Equal("ungrouped", MyAnalyticsManager.instance.Player.group);
        Assert.Equal("local", MyAnalyticsManager.instance.getInviteCode());
    }

    [Fact]
    public void BootClearsOldRemindersAndSchedulesTheNextDays()
    {
        Boot();
        // One clear call and exactly two reminders are expected from a single boot.
        Assert.Equal(1, LocalNotification.clearCount);
        Assert.Equal(2, LocalNotification.scheduled.Count);
        Assert.StartsWith("1.00:00:00", LocalNotification.scheduled[0]);
        // The scheduled lines read "delay | title | message". "1.00:00:00" is one day as a
        // TimeSpan, and the second line must differ from the first only in its seven-day delay.
        Assert.Equal(LocalNotification.scheduled[0].Replace("1.00:00:00", "7.00:00:00"), LocalNotification.scheduled[1]);
    }
}
