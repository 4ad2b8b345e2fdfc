/*
 * Covers hints in play. A video hint marks the first block of an answer and a coin hint marks the
 * next. The hint boxes are taken away once the answer is found. A daily cap on video hints lets
 * coins stand in, and the cap lifts on a new day. Hinted reads whether a block's animator has
 * played the hint colouring, and HintBoxes counts the children under HintsPlace.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using Xunit;

public class HintTests : GameTest
{
    static UiManager_MainScene MainScene => UnityEngine.Object.FindObjectOfType<UiManager_MainScene>();
    static bool Hinted(int block) => Commands.FindBlock(block).GetComponent<Animator>().played.Contains("hintColoring");
    static int HintBoxes => Find("HintsPlace").transform.childCount;

    [Fact]
    public void AVideoShowsTheFirstPieceOfAnAnswerCoinsRevealItAndTheHintLeavesWhenTheAnswerIsFound()
    {
        BootToMenu();
        PlayFromMenu();
        // No ad is ready on the first look; one is asked for.
        Click("HintButton");
        Assert.False(MainScene.videoHintButton.interactable);
        Click("CloseHintsButton");
        Click("HintButton");
        // Reopening the panel shows that the ad asked for on the first look is now ready.
        Assert.True(MainScene.videoHintButton.interactable);
        Assert.Equal("3", TextOf("VideoHintRemaining"));

        Click("VideoHintButton");
        Assert.Equal(1, VideoAdManager.instance.adsShown);
        Assert.Equal(2, HintBoxes);
        Assert.True(Hinted(1));
        Assert.False(Hinted(2));
        Assert.Equal(2, EconomyInitializer.instance.videoHint.getRemaining());
        // The video hint costs no coins, so the balance stays at the 81 start.
        Assert.Equal(81, Coins);

        // Taking 50 leaves 31, below the 40 a coin hint costs, so the not-enough panel shows and
        // block 2 stays unhinted.
        GameManager.instance.getStoreInstance().takeCoins(50);
        Click("HintButton");
        Click("CoinHintButton");
        Assert.True(MainScene.notEnoughCoinsPanel.activeSelf);
        Assert.False(Hinted(2));
        Click("NotEnoughCoinsCancelButton");
        Click("CloseHintsButton");

        GameManager.instance.getStoreInstance().giveCoins(50);
        Click("HintButton");
        Click("CoinHintButton");
        // Once the 50 are given back, the coin hint takes its 40.
        Assert.Equal(81 - 40, Coins);
        Assert.True(Hinted(2));

        // Dropping blocks 2 and 1 completes the hinted answer, which clears both boxes and plays
        // the take-out animation.
        Drag(2, 0, 0);
        Drag(1, 1, 0);
        Assert.Equal(0, HintBoxes);
        Assert.Contains("bringOutHintBlocksPlace", Find("HintBlocksPlace").GetComponent<Animator>().played);
    }

    [Fact]
    public void VideoHintsAreLimitedADayThenCoinsCanStandInAndANewDayResetsTheLimit()
    {
        BootToMenu();
        VideoHintAbs videoHint = EconomyInitializer.instance.videoHint;
        for (int i = 0; i < 3; i++)
        {
            Assert.True(videoHint.canUseHint());
            // hintUsed(true) is called three times to spend the day's cap without showing ads.
            videoHint.hintUsed(true);
        }
        Assert.False(videoHint.canUseHint());
        Assert.Equal(0, videoHint.getRemaining());

        PlayFromMenu();
        Click("HintButton");
        Assert.True(Shown("CoinInsteadOfVideoButton"));
        Assert.False(Shown("VideoHintButton"));
        Click("CoinInsteadOfVideoButton");
        // With the cap reached, the coin button replaces the video one, charges 20 and still opens
        // two boxes.
        Assert.Equal(81 - 20, Coins);
        Assert.Equal(2, HintBoxes);

        string file = SavePath(Constants.videoHintDataFileName);
        var uses = JsonUtility.FromJson<VideoHintUse>(File.ReadAllText(file));
        Assert.Equal(3, uses.eachUses.Count);
        // The same day of the month a year ago is another day.
        uses.eachUses.ForEach(u => u.timeUsed = u.timeUsed.AddYears(-1));
        File.WriteAllText(file, JsonUtility.ToJson(uses));
        // After a restart the shifted uses no longer count for today, so all three video hints are
        // back.
        Restart();
        Boot();
        Assert.True(EconomyInitializer.instance.videoHint.canUseHint());
        Assert.Equal(3, EconomyInitializer.instance.videoHint.getRemaining());
    }
}
