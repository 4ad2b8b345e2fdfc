/*
 * Drives the daily puzzle from the menu. It opens in daily mode with its own clue card and pause
 * menu. A win made offline is written to the solved-levels file and reported once the network is
 * back. A failed or cancelled daily load leaves the menu with no panel stuck. MainMenu is looked
 * up again on every read, because Restart builds a new engine.
 */
using System.IO;
using Example;
using UnityEngine;
using Xunit;

public class DailyTests : GameTest
{
    static UiManager_MainMenu MainMenu => Object.FindObjectOfType<UiManager_MainMenu>();
    string SolvedFile => SavePath(Constants.dailySolvedLevelsFileName);

    [Fact]
    public void TheDailyPuzzleIsPlayedInDailyModeAndItsSolvedReportIsKeptUntilAnswered()
    {
        BootToMenu();
        Click("DailyButton");
        Assert.Equal(Constants.scene_gamePlay, Scene);
        Assert.Equal(LevelType.DAILY, GameManager.instance.getPlayingLevelType());
        Assert.Equal("CluePreviewCardDaily", Find("CluePreviewCard").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.False(Shown("LevelNumber"));
        Click("CluePreviewButton");
        Click("PauseButton");
        Assert.True(Shown("DailyPauseMenu"));
        Click("DailyResumeButton");

        Online(false);
        Solve();
        Assert.True(Shown("MainMenuButtonInDaily"));
        Assert.False(Shown("NextLevelButton"));
        // "9001" is the served daily level's code, the same key the solution table uses; offline,
        // the report can't go out, so it stays in the file.
        Assert.Equal("9001", File.ReadAllText(SolvedFile));
        // 91 is the 81-coin start plus the win prize.
        Assert.Equal(91, Coins);

        Online(true);
        // Sent by hand once back online, the report empties the file, and the server counts
        // exactly one.
        DailyShuffleManager.instance.sendDailySolvedLevel(9001);
        Settle();
        Assert.Equal("", File.ReadAllText(SolvedFile));
        Assert.Equal(1, Reports("/daily-level-solved"));
        Assert.True(Shown("SolvingPrizeTag"));
        Click("MainMenuButtonInDaily");
        Assert.Equal(Constants.scene_menu, Scene);
        Assert.Equal("91", TextOf("CoinsAmount"));

        // Solved again in the same run: no prize, and no prize tag.
        Click("DailyButton");
        Click("CluePreviewButton");
        Solve();
        Settle();
        Assert.Equal(91, Coins);
        Assert.False(Shown("SolvingPrizeTag"));
    }

    [Fact]
    public void WithoutNetworkTheFailureShowsAndACancelledLoadIgnoresALateAnswer()
    {
        BootToMenu();
        Online(false);
        Click("DailyButton");
        Assert.True(MainMenu.dailyShuffleErrorPanel.activeSelf);

        MainMenu.showOrHideDailyShuffleFailure(false);
        Online(true);
        // Commands.Click skips the Settle inside Click, so cancel is tapped before the daily
        // answer is handled; the Settle after it lets the late answer arrive, which must then be
        // ignored.
        Assert.True(Commands.Click("DailyButton"));
        Assert.True(Commands.Click("DailyLoadingCancelButton"));
        Settle();
        Assert.Equal(Constants.scene_menu, Scene);
        Assert.False(MainMenu.dailyShuffleLoadingPanel.activeSelf);
        Assert.False(MainMenu.dailyShuffleErrorPanel.activeSelf);

        // No level today ("-1"): the failure, not a loading panel left up.
        File.Delete(Path.Combine(serverData, "daily-level.json"));
        Click("DailyButton");
        // The error panel must show without the loading panel staying up.
        Assert.True(MainMenu.dailyShuffleErrorPanel.activeSelf);
        Assert.False(MainMenu.dailyShuffleLoadingPanel.activeSelf);
    }
}
