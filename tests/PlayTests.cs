/*
 * Plays bundled levels through the scene to check dragging, winning, skipping, the back key, the
 * hint button's timing and the rate-us panel. Most tests start from BootToMenu and PlayFromMenu,
 * so they begin on level code 1 of pack 0 with its pieces built. Tests that need another level
 * save a last pack and level, restart and boot, so that Continue resumes there. MainScene is
 * looked up again on every read, because scenes and restarts replace the manager.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

public class PlayTests : GameTest
{
    static UiManager_MainScene MainScene => Object.FindObjectOfType<UiManager_MainScene>();

    [Fact]
    public void ALevelShowsItsClueBuildsItsPiecesAndDraggedPiecesSnapPushOffJoinAndShake()
    {
        BootToMenu();
        PlayFromMenu();
        Assert.Equal(LevelsRepo.instance.currentGame.packs[0].levels[1].clue, TextOf("ClueText"));
        Assert.Equal("2", TextOf("LevelNumber"));
        Assert.Equal(new Vector2(3, 2), Cell(1));

        Drag(2, 0, 0);
        Assert.Equal(new Vector2(0, 0), Cell(2));

        // The right letters read top to bottom for a right-to-left answer: they shake, and the tip shows once.
        Drag(1, 0, 1);
        Assert.Equal("wrongePlacement", Commands.FindBlock(1).GetComponent<Animator>().lastPlayed);
        Assert.True(Shown("WrongPlacementPanelTut"));
        Click("WrongPlacementOkButton");
        // Moving block 1 away and back makes a second wrong placement, which must not bring the
        // tip back.
        Drag(1, 0, 2);
        Drag(1, 0, 1);
        Assert.False(Shown("WrongPlacementPanelTut"));

        // Dropped on another block, the piece is pushed off it.
        Drag(3, 0, 1);
        // Dropped at (0,1), which block 1 holds, block 3 is pushed one cell right to (1,1), and
        // the saved layout for pack 0, level 1 records that cell.
        Assert.Equal(new Vector2(1, 1), Cell(3));
        Assert.Contains(LastLevelManager.instance.getSavedAlphabetBlocks(0, 1), b => b.blockCode == 3 && b.x == 1 && b.y == 1);

        // The play count is taken before the drop, so a rise afterwards shows that a sound played
        // when the answer was found.
        int sounds = SoundEffectManager.instance.GetComponent<AudioSource>().playCount;
        Drag(3, 0, -1);
        // Block 3 under block 2 at (0,-1) completes answer 1: the two share an attach code, block
        // 1 keeps its own, and only answer 1 is marked found.
        Assert.Equal(Group(2), Group(3));
        Assert.NotEqual(Group(1), Group(3));
        Assert.Contains("foundFlash", Commands.FindBlock(3).GetComponent<Animator>().played);
        Assert.True(SoundEffectManager.instance.GetComponent<AudioSource>().playCount > sounds);
        Assert.True(GameManager.instance.getCurrentLevel().levelAnswers[1].isFound);
        Assert.False(GameManager.instance.getCurrentLevel().levelAnswers[0].isFound);
    }

    [Fact]
    public void WinningGivesThePrizeOnceSavesProgressAndTheClaimCountsTheLabelUpBeforeTheNextLevel()
    {
        BootToMenu();
        PlayFromMenu();
        Solve();
        Assert.True(MainScene.youWonLevelPanel.activeSelf);
        // 91 is the 81 start plus the first win's prize, and the win opens the next level.
        Assert.Equal(91, Coins);
        Assert.Equal(LevelState.SOLVED, GameData.instance.getAllPacks()[0].levels[1].state);
        Assert.Equal(LevelState.OPEN, GameData.instance.getAllPacks()[0].levels[2].state);

        // Commands.Click skips Click's settle, so the label can be caught counting up to 91 before
        // level 2 and its clue card appear.
        Assert.True(Commands.Click("NextLevelButton"));
        Assert.True(Host.RunUntil(() => Shown("CoinsAmountOfLevelDone") && TextOf("CoinsAmountOfLevelDone") == "91"));
        Assert.True(Host.RunUntil(() => GameManager.instance.getCurrentLevelCode() == 2 && Shown("CluePreviewPanel")));
        Click("CluePreviewButton");
        Assert.Equal("91", TextOf("CoinsAmount"));

        // Played again, the level gives nothing and Next goes straight on.
        LastLevelManager.instance.saveLastPackAndLevelCounter(0, 1);
        Restart();
        Boot();
        PlayFromMenu();
        Solve();
        Assert.Equal(91, Coins);
        Click("NextLevelButton");
        // No done panel shows, so Next moves on at once, with no count-up.
        Assert.False(Shown("UpHolderOfLevelDone"));
        Assert.Equal(2, GameManager.instance.getCurrentLevelCode());
    }

    [Fact]
    public void AfterAPacksLastLevelTheMenuTellsWhatTheNextPackNeedsOrThatMoreAreComing()
    {
        BootToMenu();
        // Pack 1, level 1 is the last level of that pack, level code 4.
        LastLevelManager.instance.saveLastPackAndLevelCounter(1, 1);
        Restart();
        Boot();
        PlayFromMenu();
        Assert.Equal(4, GameManager.instance.getCurrentLevelCode());
        Solve();
        Click("NextLevelButton");
        // Three seconds leave time for the change back to the menu scene.
        Settle(3);
        Assert.Equal(Constants.scene_menu, Scene);
        // The next pack is not bought, so the menu shows the panel saying it is purchasable.
        Assert.True(Object.FindObjectOfType<UiManager_PackSelection>().nextPackIsPurchasablePanel.activeSelf);

        // After the last pack: the coming-soon notice, and Continue has nothing left to resume.
        GameManager.instance.getStoreInstance().puzzlePackSuccessfullyBought("puzzle_pack_3");
        LastLevelManager.instance.saveLastPackAndLevelCounter(3, 1);
        Restart();
        Boot();
        PlayFromMenu();
        Solve();
        Click("NextLevelButton");
        Settle(3);
        Assert.True(Shown("ComingSoonOkButton"));
        Click("ComingSoonOkButton");
        Click("ContinueButton");
        Assert.Equal(Constants.scene_menu, Scene);
        // Reloading the menu by hand shows that the notice does not come back on its own.
        Host.LoadScene(Constants.scene_menu);
        Settle();
        Assert.False(Shown("ComingSoonOkButton"));
    }

    [Fact]
    public void SkippingCostsCoinsOnceALevelAndNeedsEnoughOfThem()
    {
        BootToMenu();
        PlayFromMenu();
        Click("SkipLevelButton");
        // The skip takes 60 of 81, leaving 21, and opens level 2.
        Assert.Equal(81 - 60, Coins);
        Assert.Equal(2, GameManager.instance.getCurrentLevelCode());
        Assert.Equal(LevelState.OPEN, GameData.instance.getAllPacks()[0].levels[2].state);

        Click("CluePreviewButton");
        Click("SkipLevelButton");
        // 21 is below the 60 a skip costs, so the second skip is refused and the level stays.
        Assert.True(MainScene.notEnoughCoinsPanel.activeSelf);
        Assert.Equal(2, GameManager.instance.getCurrentLevelCode());

        // A level that already gave its prize is skipped for free.
        Click("NotEnoughCoinsCancelButton");
        GameManager.instance.getStoreInstance().giveCoins(100);
        // Marking pack 0, level 2 as rewarded makes its skip free, so the balance stays at 21 +
        // 100.
        RewardedLevelsManager.instance.addRewardedLevel(0, 2);
        Click("SkipLevelButton");
        Assert.Equal(121, Coins);
        Assert.Equal(3, GameManager.instance.getCurrentLevelCode());
    }

    [Fact]
    public void BackClosesTheNewestPanelThenTheShopHintsAndPauseAndRestartClearsTheLayout()
    {
        BootToMenu();
        PlayFromMenu();
        Click("ShopButton");
        Click("GiftButton");
        // The first Escape closes only the gift panel opened last, and the second closes the shop.
        Commands.Key(KeyCode.Escape);
        Assert.False(Shown("InsertGiftCodePanel"));
        Assert.True(Shown("ShopPanel"));
        Commands.Key(KeyCode.Escape);
        Assert.False(Shown("ShopPanel"));

        Click("HintButton");
        Assert.True(MainScene.getIsHintShown());
        Commands.Key(KeyCode.Escape);
        Assert.False(MainScene.getIsHintShown());

        // With no panel or hint open, Escape toggles the pause menu.
        Commands.Key(KeyCode.Escape);
        Settle();
        Assert.True(Shown("NormalPauseMenu"));
        Commands.Key(KeyCode.Escape);
        Settle();
        Assert.False(Shown("NormalPauseMenu"));

        Drag(2, 0, 0);
        Click("PauseButton");
        Click("RestartButton");
        Click("CluePreviewButton");
        // Restart puts block 2 back at its start cell, (-3,0), from (0,0).
        Assert.Equal(new Vector2(-3, 0), Cell(2));

        Click("PauseButton");
        Click("MenuButton");
        // Menu from the pause menu leads to the levels scene.
        Assert.Equal(Constants.scene_levels, Scene);
    }

    [Fact]
    public void TheHintButtonShakesAfterTheWaitingTimeThenTheLongerOneAndItsTutorialShowsOnce()
    {
        BootToMenu();
        Click("ContinueButton");
        // The button shows a moment after the clue card is tapped; game time is counted from the tap.
        Assert.True(Commands.Click("CluePreviewButton"));
        var shakes = Find("HintButton").GetComponent<Animator>().played;
        // At 19 seconds there is no shake; by 22 the first shake has played and the tutorial is
        // shown and recorded.
        Host.RunFor(19);
        Assert.DoesNotContain("hintButtonShake", shakes);
        Host.RunFor(3);
        Assert.Contains("hintButtonShake", shakes);
        Assert.True(Shown("HintButtonTutorialPanel"));
        Assert.True(HintButtonTutorial.instance.isHintButtonTutorialShowd());

        Host.RunFor(1);
        int count = shakes.Count;
        // The next wait is longer: no new shake within 38 seconds after the count is taken, and
        // one within the 2 seconds after that.
        Host.RunFor(38);
        Assert.Equal(count, shakes.Count);
        Host.RunFor(2);
        Assert.True(shakes.Count > count);

        Restart();
        Boot();
        PlayFromMenu();
        // After a restart the first shake still comes by 20 seconds, but the tutorial stays
        // hidden.
        Host.RunFor(20);
        Assert.Contains("hintButtonShake", Find("HintButton").GetComponent<Animator>().played);
        Assert.False(Shown("HintButtonTutorialPanel"));
    }

    [Fact]
    public void TheRateUsPanelShowsOncePerTriggerLevelAndNeverAfterRating()
    {
        BootToMenu();
        LastLevelManager.instance.saveLastPackAndLevelCounter(1, 1);
        Restart();
        Boot();
        Click("ContinueButton");
        // Continuing to pack 1, level 1 shows the panel, and a restart does not show it again.
        Assert.True(Shown("RateUsPanel(Clone)"));
        Click("RateUsCloseButton");
        Assert.False(Shown("RateUsPanel(Clone)"));

        Restart();
        Boot();
        Click("ContinueButton");
        Assert.False(Shown("RateUsPanel(Clone)"));

        // Clearing seenRateUs4 lets the panel show again, so the rate button can be tested.
        PlayerPrefs.DeleteKey("seenRateUs4");
        Restart();
        Boot();
        Click("ContinueButton");
        Click("RateUsRateButton");
        // AndroidJavaObject records calls, so the rate button is seen to start an activity.
        Assert.Contains("currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.calls);
        Assert.True(RateUsScript.instance.HadPlayerRated());

        // Once the player has rated, even a cleared seen flag keeps the panel away.
        PlayerPrefs.DeleteKey("seenRateUs4");
        Restart();
        Boot();
        Click("ContinueButton");
        Assert.False(Shown("RateUsPanel(Clone)"));

        // A trigger level may be the last of its pack.
        Restart();
        Boot();
        // Continue must still reach gameplay with the renumbered level at the end of pack 0.
        GameManager.instance.game.packs[0].levels[2].levelCode = 17;
        Click("ContinueButton");
        Assert.Equal(Constants.scene_gamePlay, Scene);
    }
}
