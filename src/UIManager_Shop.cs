/*
 * Runs the shop screen from the shop data in EconomyInitializer.instance.currentShop. Start fills
 * the double-coin offer and each coin pack's labels and click handler once. Each time the shop is
 * enabled, the main camera is adjusted through MyCameraMove and the pack slots are revealed one at
 * a time; on disable the camera is restored and every slot is hidden again. Purchases go to the
 * store's buyCoinPack with a product ID and a pipe-separated "coin|price|action|amount" string.
 * The gift-code flow switches between the insert, loading, correct and wrong panels, and
 * GiftManager.useGift receives this component together with the typed code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager_Shop : MonoBehaviour
{
    private GameObject packsPlace;
    public GameObject doublCoinGameObject;

    public GameObject insertGiftCodePanel;

    public GameObject correctGiftCodePanel;
    public GameObject wrongGiftCodePanel;

    public GameObject giftCodeLoading;

    public Text giftCodeText;
    public Text coinsInCorrectGiftCodeText;

    /// <summary>
    /// UI slots matched to currentShop.coinPacks by index, except when there are exactly three
    /// packs: then the third pack goes into slot 3 and slot 2 stays unused.
    /// </summary>
    [Space] public GameObject[] coinPacksGameObject;


    void Start()
    {
        packsPlace = GameObject.Find("ShopPacksPlace");
        setPacks();
    }

    void OnDisable()
    {
        if (Camera.main.GetComponent<MyCameraMove>() != null)
        {
            Camera.main.GetComponent<MyCameraMove>().setCameraSizeToBeforeShopOpening();
        }

        // Every slot is hidden here so that the next OnEnable replays the staggered reveal from an
        // empty row.
        foreach (var coinPack in coinPacksGameObject)
        {
            coinPack.SetActive(false);
        }
    }

    void OnEnable()
    {
        if (Camera.main.GetComponent<MyCameraMove>() != null)

        {
            Camera.main.GetComponent<MyCameraMove>().setCameraSizeForShopCoinPacksShine(12);
        }

        // The pack slots start out hidden and are switched on one by one by this coroutine.
        StartCoroutine(appearPacks());
    }

    IEnumerator appearPacks()
    {
        for (int i = 0; i < coinPacksGameObject.Length; i++)
        {
            // This skip mirrors the remap in setPacks. For example, with three packs and four
            // slots, slots 0, 1 and 3 appear at 0, 0.15 and 0.30 seconds, because each wait comes
            // after an activation.
            if (EconomyInitializer.instance.currentShop.coinPacks.Count == 3 && i == 2)
            {
                continue;
            }

            coinPacksGameObject[i].SetActive(true);
            yield return new WaitForSeconds(0.15f);
        }
    }

    public void backPressed()
    {
        gameObject.SetActive(false);
    }

    public void setPacks()
    {
        // The double-coin offer shows only when the shop data marks it active with 1 and the store
        // reports that the player does not already own double coins. In every other case it is
        // hidden. Child 0 holds its name and child 1 its price.
        if (EconomyInitializer.instance.currentShop.doubleCoin.active == 1)
        {
            if (!GameManager.instance.getStoreInstance().hasDoubleCoins())
            {
                doublCoinGameObject.SetActive(true);
                doublCoinGameObject.transform.GetChild(0).GetComponent<Text>().text =
                    EconomyInitializer.instance.currentShop.doubleCoin.name;
                doublCoinGameObject.transform.GetChild(1).GetComponent<Text>().text =
                    EconomyInitializer.instance.currentShop.doubleCoin.price + "";
            }
            else
            {
                doublCoinGameObject.SetActive(false);
            }
        }
        else
        {
            doublCoinGameObject.SetActive(false);
        }


        // coinPacksGameObject needs an entry for every index used here, so three packs need at
        // least four slots because of the remap to slot 3.
        for (var i = 0; i < EconomyInitializer.instance.currentShop.coinPacks.Count; i++)
        {
            var coinPack = EconomyInitializer.instance.currentShop.coinPacks[i];
            // These locals are declared inside the loop body, so each button's lambda captures its
            // own pack's values rather than a shared loop variable.
            int cost = coinPack.price;
            var count = coinPack.coinCount;
            var bazaarId = coinPack.bazaarId;
            var packGameObject = coinPacksGameObject[i];
            if (EconomyInitializer.instance.currentShop.coinPacks.Count == 3 && i == 2)
            {
                packGameObject = coinPacksGameObject[3];
            }

            packGameObject.transform.GetChild(0).GetChild(0).GetComponent<UPersian.Components.RtlText>().text =
                coinPack.coinCount + "";
            packGameObject.transform.GetChild(1).GetComponent<Text>().text = coinPack.price + "";
            packGameObject.transform.GetComponent<Button>().onClick
                .AddListener(() => { coinPackClicked(bazaarId, cost, count); });
        }
    }

    /// <summary>
    /// Builds the purchase payload from the price and coin amount. For example, price 500 and
    /// amount 1000 give "coin|500|buy_coin_pack|1000".
    /// </summary>
    void coinPackClicked(string bazaarId, int price, int amount)
    {
        GameManager.instance.getStoreInstance()
            .buyCoinPack(bazaarId, "coin|" + price + "|buy_coin_pack|" + amount);
    }

    public void doubleCoinClicked()
    {
        // Uses the same payload layout, with the action buy_double_prize and an amount of 0.
        GameManager.instance.getStoreInstance().buyCoinPack(EconomyInitializer.instance.currentShop.doubleCoin.bazaarId,
            "coin|" + EconomyInitializer.instance.currentShop.doubleCoin.price + "|buy_double_prize|0");
    }

    public void openGiftPanel()
    {
        // The previously typed code and any stale loading indicator are cleared each time the
        // panel opens.
        giftCodeText.text = String.Empty;
        giftCodeLoading.SetActive(false);
        insertGiftCodePanel.SetActive(true);
    }

    public void giftCodeOkClicked()
    {
        // The loading indicator stays visible until showCorrectCode or showWrongCode hides it.
        GiftManager.instance.useGift(giftCodeText.text, this);
        giftCodeLoading.SetActive(true);
    }

    public void cancelInsertingGiftCodeClicked()
    {
        insertGiftCodePanel.SetActive(false);
    }

    public void okInCorrectCodeClicked()
    {
        // A successful code closes both the insert panel and the result panel.
        insertGiftCodePanel.SetActive(false);
        correctGiftCodePanel.SetActive(false);
    }

    public void okInWrongCodeClicked()
    {
        // A wrong code closes only the result, so the insert panel stays open for another attempt.
        wrongGiftCodePanel.SetActive(false);
        giftCodeLoading.SetActive(false);
    }

    public void showCorrectCode(int coinsAmount)
    {
        coinsInCorrectGiftCodeText.text = coinsAmount + "";
        correctGiftCodePanel.SetActive(true);
        giftCodeLoading.SetActive(false);
    }

    public void showWrongCode(string text)
    {
        // Child 0 of the wrong-code panel holds the message text.
        wrongGiftCodePanel.transform.GetChild(0).GetComponent<UPersian.Components.RtlText>().text = text;
        wrongGiftCodePanel.SetActive(true);
        giftCodeLoading.SetActive(false);
    }
}
