/*
 * Builds the main-menu pack list. Start initializes the pack data and creates one prefab per pack
 * in LevelsRepo.instance.currentGame. Each pack's state comes from its configured state, store
 * ownership and saved progress. The packs are queued after the continue and today-level objects,
 * the saved scroll position is restored, and the entries are revealed one by one. Clicking a pack
 * opens the levels scene, asks to buy with coins, or starts a real-money purchase.
 * checkIfAnyPackIsCompleted reads GameManager.instance.completedPack and clears it whenever it
 * shows a completion, purchase or coming-soon panel. clickedPackForPurchase carries the chosen
 * pack between the confirm dialog and buyPurchasablePack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiManager_PackSelection : MonoBehaviour
{
    public GameObject packCompletionPanel;
    public GameObject nextPackIsPurchasablePanel;
    public GameObject nextPackNeedsRealMoneyPanel;
    public GameObject waitForCommingSoonPack;
    public GameObject lockedPackPopupPanel;
    public UPersian.Components.RtlText packCompletionDesc;
    public Text packCompletionPercent;
    public Text purchaseNextPackCostText;
    public UPersian.Components.RtlText purchaseNextPackWithRealMoneyDescText;
    public Text purchaseNextPackWithRealMoneyCostText;
    public GameObject openPackPrefab;
    public GameObject lockedPackPrefab;
    public GameObject completedPackPrefab;
    public GameObject purchasablePackPrefab;

    public GameObject starterPackPrefab;
    public GameObject commingSoonPackPrefab;
    public GameObject realMoneyPackPrefab;
    public Transform packsHolderTransform;
    public GameObject notEnoughCoinsPanel;
    public GameObject areYouSuretoBuyPackPanel;
    public GameObject areYouSuretoBuyPackWithRealMoneyPanel;
    public ScrollRect scrollRect;
    /// <summary>
    /// Index into currentGame.packs that buyPurchasablePack reads. It is set by
    /// purchasablePackClicked, and showProperPanelOnContinueClicked stores its packCode argument
    /// here.
    /// </summary>
    private int clickedPackForPurchase;
    public GameObject todayLevelGameObject;
    public GameObject continueButtonGameObject;
    /// <summary>
    /// Entries in reveal order: the continue button, the today-level object, then one entry per
    /// pack in game order.
    /// </summary>
    private List<GameObject> packsList;

    void Start()
    {
        // Runs before setPacks and checkIfAnyPackIsCompleted, which both read
        // GameData.instance.getAllPacks.
        GameData.instance.initializePacksAndLevelsInfo();
        packsList = new List<GameObject>();
        setPacks();
        checkIfAnyPackIsCompleted();
        // The stored scroll position is applied and then reset to 1, the top of a ScrollRect. A
        // later visit therefore starts at the top unless a purchase path stores a position first.
        scrollRect.verticalNormalizedPosition = GameManager.instance.scrollValueInMainMenu;
        GameManager.instance.scrollValueInMainMenu = 1;
        StartCoroutine(appearPacks());

    }

    public void PackPressed()
    {
        SceneManager.LoadScene(Constants.scene_levels);
    }

    private void setPacks()
    {
        packsList.Add(continueButtonGameObject);
        packsList.Add(todayLevelGameObject);
        List<PackForSaving> savedPacks = GameData.instance.getAllPacks();
        var currentGame = LevelsRepo.instance.currentGame;
        var tPacks = currentGame.packs;
        for (var i = 0; i < tPacks.Count; i++)
        {
            var tPack = tPacks[i];
            // State precedence works as follows. The configured state is the starting point. A
            // locked pack opens when the previous pack is solved, and a purchasable or real-money
            // pack opens when the store owns it. COMPLETED then overrides all of these whenever
            // this pack's own saved entry counts as solved.
            PackState sPackState = PackState.OPEN;
            var sPack = savedPacks.Find(pack2 => pack2.code == tPack.packCode);
            if (tPack.state == PackState.OPEN)
            {
                sPackState = PackState.OPEN;
            }
            else if (tPack.state == PackState.LOCKED)
            {
                sPackState = PackState.LOCKED;
                // Checks that a saved entry with the previous pack code exists. It then tests the
                // saved entry at list position i - 1 against the level count of the configured
                // pack before this one.
                if (savedPacks != null && savedPacks.Exists(pp => pp.code == tPack.packCode - 1) &&
                    isPackSolved(savedPacks[i - 1], tPacks[i - 1].levels.Count))
                {
                    sPackState = PackState.OPEN;
                }
            }
            else if (tPack.state == PackState.PURCHASABLE)
            {
                sPackState = PackState.PURCHASABLE;
                if (GameManager.instance.getStoreInstance().hasPuzzlePack(tPack.itemId))
                {
                    sPackState = PackState.OPEN;
                }
            }
            else if (tPack.state == PackState.REAL_MONEY)
            {
                sPackState = PackState.REAL_MONEY;
                if (GameManager.instance.getStoreInstance().hasPuzzlePack(tPack.itemId))
                {
                    sPackState = PackState.OPEN;
                }
            }

            // isPackSolved reads sPack directly, so every configured pack code needs a saved
            // entry; Find returns null otherwise.
            if (isPackSolved(sPack, tPack.levels.Count))
            {
                sPackState = PackState.COMPLETED;
            }

            print(i + " : " + sPackState);
            GameObject newPack = null;
            if (sPackState == PackState.OPEN)
            {
                // The first pack uses the starter prefab instead of the normal open one.
                if (i == 0)
                {
                    newPack = Instantiate(starterPackPrefab, packsHolderTransform);
                }
                else
                {
                    newPack = Instantiate(openPackPrefab, packsHolderTransform);
                }

                var openLevels = getOpenLevels(sPack, tPack);
                // Shows the playable count over the total, for example "3/10".
                newPack.transform.GetChild(0).GetComponent<Text>().text = openLevels + "/" + tPack.levels.Count;
                newPack.transform.GetChild(1).GetComponent<UPersian.Components.RtlText>().text = tPack.packName;
                // A C# for-loop variable is shared by all closures made in the loop. Without this
                // copy every button would use the final value of i, which is tPacks.Count.
                var i1 = i;
                newPack.GetComponent<Button>().onClick.AddListener(() => { packClicked(i1); });
            }
            else if (sPackState == PackState.LOCKED)
            {
                newPack = Instantiate(lockedPackPrefab, packsHolderTransform);
                newPack.transform.GetChild(1).GetComponent<UPersian.Components.RtlText>().text = tPack.packName;
                newPack.GetComponent<Button>().onClick.AddListener(() => { showOrHideLockedPackPopup(true); });
            }
            else if (sPackState == PackState.PURCHASABLE)
            {
                newPack = Instantiate(purchasablePackPrefab, packsHolderTransform);
                newPack.transform.GetChild(1).GetComponent<UPersian.Components.RtlText>().text = tPack.packName;
                newPack.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = tPack.price + "";
                var i1 = i;
                var packName = tPack.packName;
                var cost = tPack.price;
                newPack.GetComponent<Button>().onClick
                    .AddListener(() => { purchasablePackClicked(i1, packName, cost); });
            }
            else if (sPackState == PackState.REAL_MONEY)
            {
                newPack = Instantiate(realMoneyPackPrefab, packsHolderTransform);
                newPack.transform.GetChild(1).GetComponent<UPersian.Components.RtlText>().text = tPack.packName;
                // The price is followed by a fixed Persian currency suffix.
                newPack.transform.GetChild(2).GetComponent<Text>().text = tPack.price + " تومان";
                var i1 = i;
                newPack.GetComponent<Button>().onClick.AddListener(() => { realMoneyPackClicked(i1); });
            }
            else if (sPackState == PackState.COMPLETED)
            {
                newPack = Instantiate(completedPackPrefab, packsHolderTransform);
                newPack.transform.GetChild(1).GetComponent<UPersian.Components.RtlText>().text = tPack.packName;
                var i1 = i;
                newPack.GetComponent<Button>().onClick.AddListener(() => { packClicked(i1); });
            }

            // Every entry starts hidden so that appearPacks can reveal it later.
            newPack.SetActive(false);
            packsList.Add(newPack);
        }
    }

    void realMoneyPackClicked(int packIndex)
    {
        // The current pack and its first level are set before the purchase, so play continues in
        // this pack. The scroll position is stored so that the main menu returns to the same spot.
        GameData.instance.setCurrentPack(packIndex);
        GameManager.instance.setCurrentLevelCounter(0);
        GameData.instance.setCurrentLevel(GameManager.instance.game.packs[packIndex].levels[0].levelCode);
        var pack = LevelsRepo.instance.currentGame.packs[packIndex];
        // Payload example: a price of 20000 gives "puzzlePack|20000|buy_puzzle_pack|0".
        GameManager.instance.getStoreInstance().buyPuzzlePackWithRealMoney(
            pack.itemId, "puzzlePack|" + pack.price + "|buy_puzzle_pack|0",
            LevelsRepo.instance.currentGame.packs[packIndex].price);
        GameManager.instance.scrollValueInMainMenu = scrollRect.verticalNormalizedPosition;
    }

    void purchasablePackClicked(int packIndex, string packName, int cost)
    {
        // The coin check uses the configured pack price; cost is used only for the dialog text.
        clickedPackForPurchase = packIndex;
        if (!GameManager.instance.hasEnoughCoin(LevelsRepo.instance.currentGame.packs[packIndex].price))
        {
            notEnoughCoinsPanel.SetActive(true);
            return;
        }

        areYouSuretoBuyPackPanel.SetActive(true);

        areYouSuretoBuyPackPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
            packName + " رو باز میکنی؟ ";

        areYouSuretoBuyPackPanel.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = cost + "";
    }

    public void buyPurchasablePack()
    {
        // Checks the balance again on confirm, because the dialog stays open between the first
        // check and this click.
        if (!GameManager.instance.hasEnoughCoin(LevelsRepo.instance.currentGame.packs[clickedPackForPurchase].price))
        {
            notEnoughCoinsPanel.SetActive(true);
            return;
        }

        areYouSuretoBuyPackPanel.SetActive(false);
        // The price string is passed as the second argument here, unlike the pipe-separated
        // payload in realMoneyPackClicked.
        GameManager.instance.getStoreInstance().buyPuzzlePack(
            LevelsRepo.instance.currentGame.packs[clickedPackForPurchase].itemId,
            LevelsRepo.instance.currentGame.packs[clickedPackForPurchase].price + "",
            LevelsRepo.instance.currentGame.packs[clickedPackForPurchase].price);

        GameManager.instance.scrollValueInMainMenu = scrollRect.verticalNormalizedPosition;
        GameManager.instance.scrollValueInMainMenu = 1;
        // After the purchase call, the bought pack and its first level become current, and play
        // starts with openNextLevel.
        GameData.instance.setCurrentPack(clickedPackForPurchase);
        GameManager.instance.setCurrentLevelCounter(0);
        GameData.instance.setCurrentLevel(GameManager.instance.game.packs[clickedPackForPurchase].levels[0].levelCode);
        GameManager.instance.openNextLevel();
    }

    public void cancelPurchasingPack()
    {
        areYouSuretoBuyPackPanel.SetActive(false);
    }

    public void cancelPurchasingPackWithRealMoney()
    {
        nextPackNeedsRealMoneyPanel.SetActive(false);
    }

    /// <summary>
    /// A pack counts as solved when the saved levels in OPEN or SOLVED state reach the pack's level
    /// count. For example, 10 levels with 10 such entries give true, and 9 give false. A null
    /// argument throws.
    /// </summary>
    private bool isPackSolved(PackForSaving packForSaving, int levelsCountInPack)
    {
        print(packForSaving.code + ": " + packForSaving.levels.Count(l => l.state == LevelState.OPEN) + ", solved: " +
              packForSaving.levels.Count(l => l.state == LevelState.SOLVED));
        return (packForSaving.levels.Count(l => l.state == LevelState.OPEN || l.state == LevelState.SOLVED) >=
                levelsCountInPack);
    }

    /// <summary>
    /// Counts saved level entries that are not LOCKED, looking only at indices below the pack's
    /// level count, and caps the result at that count. With no saved pack it returns 1, or 0 when
    /// the pack has no levels. For example, 10 levels with 4 saved entries, 3 open and 1 locked,
    /// give 3.
    /// </summary>
    private int getOpenLevels(PackForSaving packSaved, Pack pack)
    {
        var open = 0;
        for (var i = 0; i < pack.levels.Count; i++)
        {
            if (packSaved == null)
            {
                return 1;
            }

            if (packSaved.levels.Count > 0 && packSaved.levels.Count > i && packSaved.levels[i].state != LevelState.LOCKED)
            {
                open++;
            }
        }

        return Mathf.Min(pack.levels.Count, open);
    }

    private int getSolvedLevels(PackForSaving pack)
    {
        return pack.levels.Count(l => l.state == LevelState.SOLVED);
    }

    public void packClicked(int packIndex)
    {
        // Logs the analytics event and sets the current pack before the levels scene loads, so
        // that scene knows which pack to show.
        GameAnalyticsScript.instance.customEvent("continueOrPack:pack");
        GameData.instance.setCurrentPack(packIndex);
        SceneManager.LoadScene(Constants.scene_levels);
    }


    public void checkIfAnyPackIsCompleted()
    {
        // Stops when no pack completion is pending, or when this pack's reward was already given.
        if (GameManager.instance.completedPack == null)
        {
            return;
        }


        if (GameData.instance.isPackRewardGiven(GameManager.instance.completedPack.packCode))
        {
            return;
        }

        var savedPack = GameData.instance.getAllPacks();
        var savedNextPack = savedPack.Find(p => p.code == GameManager.instance.completedPack.packCode + 1);
        // The next pack is looked up by the code returned from getCurrentPack, not by the
        // completed pack's code.
        Pack nextPack = GameManager.instance.game.packs.Find(p => p.packCode == GameManager.instance.getCurrentPack());
        if (nextPack != null)
        {
            // A next pack that is free, locked or already owned only gets the completion panel. A
            // coin pack or a real-money pack gets a panel showing the completed pack's name and
            // the next pack's price.
            if (nextPack.state == PackState.OPEN || nextPack.state == PackState.LOCKED ||
                GameManager.instance.getStoreInstance().hasPuzzlePack(nextPack.itemId))
            {
                showPackCompletionPanel(GameManager.instance.completedPack.packName);
                GameManager.instance.completedPack = null;
            }
            else if (nextPack.state == PackState.PURCHASABLE)
            {
                nextPackIsPurchasablePanel.SetActive(true);
                nextPackIsPurchasablePanel.transform.GetChild(2).GetChild(1).GetComponent<UPersian.Components.RtlText>()
                        .text = GameManager.instance.completedPack.packName + " کامل شد!";
                nextPackIsPurchasablePanel.transform.GetChild(2).GetChild(3).GetChild(0)
                    .GetComponent<UPersian.Components.RtlText>().text = nextPack.price + "";
                GameManager.instance.completedPack = null;
            }
            else if (nextPack.state == PackState.REAL_MONEY)
            {
                nextPackNeedsRealMoneyPanel.SetActive(true);
                nextPackNeedsRealMoneyPanel.transform.GetChild(2).GetChild(1).GetComponent<UPersian.Components.RtlText>()
                        .text = GameManager.instance.completedPack.packName + " کامل شد!";
                nextPackNeedsRealMoneyPanel.transform.GetChild(2).GetChild(3).GetChild(0)
                    .GetComponent<UPersian.Components.RtlText>().text = nextPack.price + "";
                GameManager.instance.completedPack = null;
            }
        }
        else
        {
            // When no pack matches, the coming-soon panel is shown instead.
            waitForCommingSoonPack.SetActive(true);
            GameManager.instance.completedPack = null;
        }
    }

    private void showPackCompletionPanel(string packName)
    {
        packCompletionPanel.SetActive(true);
        packCompletionDesc.text = packName + " کامل شد";
    }

    /// <summary>
    /// Returns false when the pack can be played right away: it is OPEN, the store owns it, or its
    /// state is neither purchasable nor real-money. Returns true after opening the matching
    /// purchase dialog.
    /// </summary>
    public bool showProperPanelOnContinueClicked(int packCode, Pack pack)
    {
        List<PackForSaving> savedPacks = GameData.instance.getAllPacks();
        if (pack.state == PackState.OPEN)
        {
            return false;
        }

        if (GameManager.instance.getStoreInstance().hasPuzzlePack(pack.itemId))
        {
            return false;
        }

        if (pack.state == PackState.PURCHASABLE)
        {
            clickedPackForPurchase = packCode;
            areYouSuretoBuyPackPanel.SetActive(true);

            areYouSuretoBuyPackPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
                pack.packName + " رو باز میکنی؟ ";

            areYouSuretoBuyPackPanel.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text =
                pack.price + "";
            return true;
        }

        if (pack.state == PackState.REAL_MONEY)
        {
            areYouSuretoBuyPackWithRealMoneyPanel.SetActive(true);

            areYouSuretoBuyPackWithRealMoneyPanel.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
                pack.packName + " رو میخری؟ ";

            areYouSuretoBuyPackWithRealMoneyPanel.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>()
                .text =
                pack.price + "";
            return true;
        }

        return false;
    }

    public void nextLevelClickedInPackCompletion()
    {
        // Moves on to the next level and then closes the completion panel.
        GameManager.instance.openNextLevel();
        packCompletionPanel.SetActive(false);
    }

    public void nextLevelClickedInNextPackIsPurchasable()
    {
        // When no pack matches the current pack code, this just closes the panel.
        var p = GameManager.instance.game.packs.Find(pp => pp.packCode == GameManager.instance.getCurrentPack());
        if (p == null)
        {
            nextPackIsPurchasablePanel.SetActive(false);
            return;
        }

        if (!GameManager.instance.getStoreInstance().hasEnoughCoins(p.price))
        {
            notEnoughCoinsPanel.SetActive(true);
            return;
        }

        // The coin pack is bought with its price as the second argument, and play moves to the
        // next level.
        GameManager.instance.getStoreInstance().buyPuzzlePack(p.itemId, p.price + "", p.price);
        nextPackIsPurchasablePanel.SetActive(false);
        GameManager.instance.openNextLevel();
    }

    public void nextLevelClickedInNextPackNeedsRealMoney()
    {
        // The current pack value is used directly as the index into packs.
        realMoneyPackClicked(GameManager.instance.getCurrentPack());
    }

    public void waitForCommingSoonPackOkClicked()
    {
        waitForCommingSoonPack.SetActive(false);
    }

    public void closeNotEnoughCoins()
    {
        notEnoughCoinsPanel.SetActive(false);
    }

    public void showOrHideLockedPackPopup(bool f)
    {
        lockedPackPopupPanel.SetActive(f);
    }

    public void closeNextPackIsPurchasablePanel()
    {
        nextPackIsPurchasablePanel.SetActive(false);
    }

    public void consumePuzzlePack6()
    {
        // Asks BazaarPlugin.BazaarIAB to consume the fixed product ID "puzzle_pack_6".
        BazaarPlugin.BazaarIAB.consumeProduct("puzzle_pack_6");
    }

    IEnumerator appearPacks()
    {
        var counter = 0;
        foreach (var packGameObject in packsList)
        {
            // Only the first three entries play the appearance sound.
            if (counter < 3)
            {
                counter++;
                SoundEffectManager.instance.playCardsAppearance();
            }

            // Every entry waits 0.2 seconds before it appears, so entry n shows at about 0.2 × (n
            // + 1) seconds. For example, seven entries finish at 1.4 seconds.
            yield return new WaitForSeconds(0.2f);

            packGameObject.SetActive(true);
        }
    }
}
