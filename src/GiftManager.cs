/*
 * Persistent singleton that redeems gift codes: useGift stores the shop UI and hands the code to
 * GiftWebManager, whose reply comes back through increaseCoinIfCodeIsValid.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftManager : MonoBehaviour {
    private UIManager_Shop uiManager_ShopIns;
    public static GiftManager instance;
 


    private void Awake() {
        if (instance == null) {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy(this.gameObject);
        }
    }

    public void useGift(string code, UIManager_Shop shopIns) {
        uiManager_ShopIns = shopIns;
        GiftWebManager.instance.useGift(code);
    }

    /// <summary>
    /// Reply "-1" means a wrong code, while "-2" or any non-integer text means a server error; any
    /// other integer is the coins granted, e.g. "50" adds 50 coins. useGift must have set the shop
    /// UI first.
    /// </summary>
    public void increaseCoinIfCodeIsValid(string response) {
        int receivedCoin;
        if (response.Equals("-1")) {
            uiManager_ShopIns.showWrongCode("کدی که وارد کردی اشتباهه!");
            print("gift code is not valid!");
        } else if (response.Equals("-2") || !int.TryParse(response, out receivedCoin)) {
            uiManager_ShopIns.showWrongCode("خطا در ارتباط با سرور!");
           
        } else {
            GameManager.instance.getStoreInstance().giveCoins(receivedCoin);
            GameAnalyticsScript.instance.coinRecievedOnGift(receivedCoin);
            uiManager_ShopIns.showCorrectCode(receivedCoin);
        }
    }



}
