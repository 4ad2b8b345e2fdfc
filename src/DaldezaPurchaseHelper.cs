/*
 * Drives in-app purchases through the Bazaar billing plugin and shows loading, success and failure
 * panels for them. A purchase call starts the store flow and shows the loading panel. The
 * purchase-succeeded event passes the token to checkPurchaseToken, and the consume-succeeded event
 * grants coins or a puzzle pack depending on the payload's first field. Failed purchase or consume
 * events show the failure panel. The three panels must be handed in through
 * setShopLoadingSuccessFailureGameObjects before any of this runs, because setPurchaseStatePanels
 * uses them directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BazaarPlugin;
using UPersian.Components;

public class DaldezaPurchaseHelper : MonoBehaviour
{
    private GameObject purchaseLoadingPanel;
    private GameObject purchaseSuccessPanel;
    private GameObject purchaseFailurePanel;
    /// <summary>
    /// Indexed in setPurchaseStatePanels by the third underscore-separated part of a product id,
    /// minus one, so an id ending in "_3" picks element 2.
    /// </summary>
    public Sprite[] coinPackSprites;

    /// <summary>
    /// Set only by the billingNotSupportedEvent handler; once it is true, purchase shows the
    /// failure panel instead of the loading panel.
    /// </summary>
    public bool billingNotSupported;

    /// <summary>
    /// Singleton: Awake keeps the first instance across scene loads and destroys any later copy.
    /// </summary>
    public static DaldezaPurchaseHelper instance = null;

    void Awake()
    {
        if (instance == null)
        {
            //Sets this to not be destroyed when reloading scene
            DontDestroyOnLoad(gameObject);

            //if not, set instance to this
            instance = this;
        }

        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern.
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        BazaarIAB.init("YOUR_BAZAAR_RSA_PUBLIC_KEY");

        BazaarIAB.enableLogging(false);

        IABEventManager.billingNotSupportedEvent += (string msg) =>
        {
            billingNotSupported = true;
            printInDebugger("billingNotSupportedEvent --> " + msg);
        };

        // The reward is granted only in the consume-succeeded handler; the purchase-succeeded
        // handler just hands the token on for checking.
        IABEventManager.purchaseSucceededEvent += IABEventManager_purchaseSucceededEvent;
        IABEventManager.consumePurchaseSucceededEvent += IABEventManager_consumePurchaseSucceededEvent;
        IABEventManager.purchaseFailedEvent += IABEventManager_purchaseFailedEvent;
        IABEventManager.consumePurchaseFailedEvent += IABEventManager_consumePurchaseFailedEvent;
    }

    private void IABEventManager_consumePurchaseFailedEvent(string obj)
    {
        setPurchaseStatePanels(false, false, true);
    }

    private void IABEventManager_purchaseFailedEvent(string obj)
    {
        setPurchaseStatePanels(false, false, true);
    }

    public void puzzlePackSuccessfullyBought(string itemId, string token, int price)
    {
        print("succerssfully bought! " + itemId);

        BazaarIAB.consumeProduct(itemId);
    }

    private void IABEventManager_consumePurchaseSucceededEvent(BazaarPlugin.BazaarPurchase obj)
    {
        // The payload is read as "type|price|title|amount"; for example, "coin|500|t|100" gives
        // price 500 and amount 100. Fields 1 and 3 are parsed before the branch, so every consumed
        // payload needs at least four fields, with numbers in fields 1 and 3.
        string[] splits = obj.DeveloperPayload.Split('|');
        string itemType = splits[0];

        string itemId = obj.ProductId;
        int price = int.Parse(splits[1]);
        int amount = int.Parse(splits[3]);

        if (itemType.Equals("coin"))
        {
            string title = splits[2];

            GameManager.instance.getStoreInstance().giveCoins(amount);
            // A coin pack whose title equals the double-prize constant also unlocks the puzzle
            // pack under the same product id.
            if (title.Equals(Constants.resourceItemTypeDoublePrize))
                GameManager.instance.getStoreInstance().puzzlePackSuccessfullyBought(itemId);
             GameAnalyticsScript.instance.coinPackBought(itemId, price, amount, title);
            MyAnalyticsManager.instance.addPlayerPurchase(itemId, price, obj.PurchaseToken, EconomyInitializer.instance.currentShop.name);

            setPurchaseStatePanels(false, true, false, obj.ProductId, amount);
        }
        else
        {
            // Any type other than "coin" is treated as a puzzle pack: it is logged against the
            // current game's name rather than the shop's, and the player is moved to the next
            // level with the menu scroll set to 1.
            print("consumed! " + itemId);
            GameManager.instance.getStoreInstance().puzzlePackSuccessfullyBought(itemId);
            GameAnalyticsScript.instance.puzzlePackBoughtWithRealMoney(itemId, price, "buy_puzzle_pack");
            MyAnalyticsManager.instance.addPlayerPurchase(itemId, price, obj.PurchaseToken, LevelsRepo.instance.currentGame.name);

            GameManager.instance.scrollValueInMainMenu = 1;
            GameManager.instance.openNextLevel();
        }
    }

    private void IABEventManager_purchaseSucceededEvent(BazaarPurchase obj)
    {
        // Only coin payloads read the title and amount here, so a non-coin payload needs just two
        // fields at this step.
        string[] splits = obj.DeveloperPayload.Split('|');
        string itemType = splits[0];

        if (itemType.Equals("coin"))
        {
            int price = int.Parse(splits[1]);
            string title = splits[2];

            int amount = int.Parse(splits[3]);

            MyAnalyticsManager.instance.checkPurchaseToken(obj.PurchaseToken, price, amount, title, obj.ProductId);
        }
        else
        {
            int price = int.Parse(splits[1]);

            MyAnalyticsManager.instance.checkPurchaseToken(obj.PurchaseToken, price, obj.ProductId);
        }
    }

    private void printInDebugger(string t)
    {
        print(t);
    }

    public void purchase(string itemId, string payload)
    {
        // The store call is made even when billing was reported unsupported; only the panel shown
        // differs.
        BazaarIAB.purchaseProduct(itemId, payload);

        if (billingNotSupported)
            setPurchaseStatePanels(false, false, true);
        else
            setPurchaseStatePanels(true, false, false);
    }

    public void consume(string itemId, string token)
    {
        BazaarIAB.consumeProduct(itemId);
    }

    public void hasPuzzlePack(string id)
    {
        BazaarIAB.queryPurchases();
    }

    public void setShopLoadingSuccessFailureGameObjects(
        GameObject purchaseLoadingPanel,
        GameObject purchaseSuccessPanel,
        GameObject purchaseFailurePanel)
    {
        this.purchaseLoadingPanel = purchaseLoadingPanel;
        this.purchaseSuccessPanel = purchaseSuccessPanel;
        this.purchaseFailurePanel = purchaseFailurePanel;
    }

    /// <summary>
    /// Applies the three flags to the panels as given. With a non-empty itemId, it also writes the
    /// amount into the success text and picks a coin pack sprite. Only the coin-consume path passes
    /// an itemId, and that id needs at least three '_' parts with a number in the third.
    /// </summary>
    private void setPurchaseStatePanels(bool loading, bool success, bool failure, string itemId = "", int amount = 0)
    {
        purchaseLoadingPanel.SetActive(loading);
        purchaseSuccessPanel.SetActive(success);
        purchaseFailurePanel.SetActive(failure);

        if (!itemId.Equals(string.Empty))
        {
            // For example, "pack_coin_2" gives splits[2] = "2" and sprite index 1.
            String[] splits = itemId.Split('_');
            int index = int.Parse(splits[2]) - 1;
            // The child paths 0→2 (text) and 0→1 (image) depend on a fixed layout of the success
            // panel.
            purchaseSuccessPanel.transform.GetChild(0).GetChild(2).GetComponent<RtlText>().text = amount + " سکه اضافه شد!";
            purchaseSuccessPanel.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = coinPackSprites[index];
        }
    }
}
