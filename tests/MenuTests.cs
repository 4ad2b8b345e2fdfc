/*
 * Checks the pack list on the menu: one card prefab per pack, chosen by the pack's state, and the
 * labels each card shows. It also checks what tapping a card or Continue does, including buying a
 * pack with coins. Cards collects the active clones whose names end in Pack(Clone), in scene
 * order, so the asserts index cards by position.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using UPersian.Components;
using Xunit;

public class MenuTests : GameTest
{
    static GameObject[] Cards => Host.SceneObjects.Where(g => g.activeInHierarchy && g.name.EndsWith("Pack(Clone)")).ToArray();
    static UiManager_PackSelection PackSelection => Object.FindObjectOfType<UiManager_PackSelection>();

    [Fact]
    public void ThePackListShowsOneCardAPackByItsStateAndTheCardsAct()
    {
        BootToMenu();
        // The card order follows the packs, so index 0 is pack 0 and index 2 is the coin-priced
        // pack used below.
        Assert.Equal(new[] { "StarterPack(Clone)", "LockedPack(Clone)", "PurchasablePack(Clone)", "RealMoneyPack(Clone)" }, Cards.Select(c => c.name));
        Assert.Equal("2/3", Cards[0].transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("بسته دوم", Cards[1].transform.GetChild(1).GetComponent<RtlText>().text);
        Assert.Equal("120", Cards[2].transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("5000 تومان", Cards[3].transform.GetChild(2).GetComponent<Text>().text);

        Click("LockedPack(Clone)");
        Assert.True(PackSelection.lockedPackPopupPanel.activeSelf);
        Click("StarterPack(Clone)");
        Assert.Equal(Constants.scene_levels, Scene);
        // Tapping the started pack opens the levels scene and records it as the current pack.
        Assert.Equal(0, GameData.instance.PlayerData.currentPack);
    }

    [Fact]
    public void APackWithEveryLevelOpenIsCompletedAndOpensTheLockedPackAfterIt()
    {
        BootToMenu();
        // Marking the remaining levels of pack 0 turns its card to Completed and the next pack's
        // card to Open once Restart rebuilds the list from the saves.
        GameData.instance.addLevelToSaved(1, 0, LevelState.SOLVED);
        GameData.instance.addLevelToSaved(2, 0, LevelState.OPEN);
        GameData.instance.setPackRewardedTrue(0);
        Restart();
        Boot();
        Assert.Equal(new[] { "CompletedPack(Clone)", "OpenPack(Clone)" }, Cards.Take(2).Select(c => c.name));
        // The reward flag was set before the restart and must still be set after boot.
        Assert.True(GameData.instance.isPackRewardGiven(0));
    }

    [Fact]
    public void ContinueResumesTheLastLevelOrAsksToBuyItsPackOrStartsTheTutorial()
    {
        BootToMenu();
        Click("ContinueButton");
        Assert.Equal(Constants.scene_gamePlay, Scene);
        Assert.Equal(1, GameManager.instance.getCurrentLevelCode());

        // Pointing the last level at pack 2, not yet bought, makes Continue offer the purchase
        // instead of loading gameplay.
        LastLevelManager.instance.saveLastPackAndLevelCounter(2, 0);
        Restart();
        Boot();
        Click("ContinueButton");
        Assert.Equal(Constants.scene_menu, Scene);
        Assert.True(PackSelection.areYouSuretoBuyPackPanel.activeSelf);

        // With no saved last pack, Continue falls back to the tutorial scene.
        PlayerPrefs.DeleteKey("lastLevelPack");
        Click("ContinueButton");
        Assert.Equal(Constants.scene_tutorial, Scene);
    }

    [Fact]
    public void BuyingAPackWithCoinsTakesThemOwnsThePackAndStartsItsFirstLevel()
    {
        BootToMenu();
        Click("PurchasablePack(Clone)");
        // The 81-coin start is below the price of 120, so only the not-enough panel shows.
        Assert.True(PackSelection.notEnoughCoinsPanel.activeSelf);
        Assert.False(PackSelection.areYouSuretoBuyPackPanel.activeSelf);
        Click("NotEnoughCoinsCloseButton");

        GameManager.instance.getStoreInstance().giveCoins(100);
        Click("PurchasablePack(Clone)");
        Click("BuyPackYesButton");
        // The 100 given plus the 81 start, less the 120 price.
        Assert.Equal(181 - 120, Coins);
        Assert.True(GameManager.instance.getStoreInstance().hasPuzzlePack("puzzle_pack_2"));
        Assert.Equal(Constants.scene_gamePlay, Scene);
        // Buying starts the new pack at level code 5.
        Assert.Equal(5, GameManager.instance.getCurrentLevelCode());

        Restart();
        Boot();
        // After a restart, the bought pack's card is an open one.
        Assert.Contains("OpenPack(Clone)", Cards.Select(c => c.name));
    }
}
