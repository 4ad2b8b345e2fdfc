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
        Assert.Equal("9001", File.ReadAllText(SolvedFile));
        Assert.Equal(91, Coins);

        Online(true);
        DailyShuffleManager.instance.sendDailySolvedLevel(9001);
        Settle();
        Assert.Equal("", File.ReadAllText(SolvedFile));
        Assert.Equal(1, Reports("/daily-level-solved"));
        Click("MainMenuButtonInDaily");
        Assert.Equal(Constants.scene_menu, Scene);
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
        Assert.True(Commands.Click("DailyButton"));
        Assert.True(Commands.Click("DailyLoadingCancelButton"));
        Settle();
        Assert.Equal(Constants.scene_menu, Scene);
        Assert.False(MainMenu.dailyShuffleLoadingPanel.activeSelf);
        Assert.False(MainMenu.dailyShuffleErrorPanel.activeSelf);
    }
}
