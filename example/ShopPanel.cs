// The shop panel and the purchase state panels, as the menu and play scenes both hold them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    /// <summary>
    /// The order of the creation calls sets each child's index. The title, ShopPacksPlace,
    /// DoubleCoin, GiftButton, BackButton and the three gift-code panels are made in that order, so
    /// moving a call shifts the indices the scripts read.
    /// </summary>
    public static class ShopPanel
    {
        // Children by index, as the scripts read them: 0 title, 1 ShopPacksPlace, 2 DoubleCoin,
        // 3 GiftButton, 4 BackButton, 5 InsertGiftCodePanel, 6 CorrectGiftCodePanel, 7 WrongGiftCodePanel.
        public static UIManager_Shop Build(Transform canvas, UnityAction back)
        {
            var panel = Panel("ShopPanel", canvas);
            // The component is added before any button is made, so the handlers passed below, such
            // as shop.doubleCoinClicked, belong to this instance.
            var shop = panel.AddComponent<UIManager_Shop>();
            Rtl("ShopTitle", panel.transform, "فروشگاه");
            var packsPlace = Ui("ShopPacksPlace", panel.transform);
            // The array size matches the loop count of four. Each pack gets a CountHolder with a
            // Count inside it, then a Price, so both scripts and the array find the packs in the
            // same order.
            shop.coinPacksGameObject = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                var pack = Button("CoinPack" + (i + 1), packsPlace.transform, null, false).gameObject;
                Rtl("Count", Ui("CountHolder", pack.transform).transform);
                Text("Price", pack.transform);
                shop.coinPacksGameObject[i] = pack;
            }
            shop.doublCoinGameObject = Button("DoubleCoin", panel.transform, shop.doubleCoinClicked, false).gameObject;
            Text("Name", shop.doublCoinGameObject.transform);
            Text("Price", shop.doublCoinGameObject.transform);
            Button("GiftButton", panel.transform, shop.openGiftPanel);
            // The back action comes from the caller, so each scene decides where the back button
            // leads.
            Button("BackButton", panel.transform, back);

            shop.insertGiftCodePanel = Panel("InsertGiftCodePanel", panel.transform, true);
            shop.giftCodeText = Text("GiftCodeInput", shop.insertGiftCodePanel.transform);
            Button("GiftCodeOkButton", shop.insertGiftCodePanel.transform, shop.giftCodeOkClicked);
            Button("GiftCodeCancelButton", shop.insertGiftCodePanel.transform, shop.cancelInsertingGiftCodeClicked);
            // The loading child is created last, after the OK and Cancel buttons of the insert
            // panel.
            shop.giftCodeLoading = Panel("GiftCodeLoading", shop.insertGiftCodePanel.transform);

            shop.correctGiftCodePanel = Panel("CorrectGiftCodePanel", panel.transform, true);
            shop.coinsInCorrectGiftCodeText = Text("GiftCoins", shop.correctGiftCodePanel.transform);
            Button("CorrectGiftCodeOkButton", shop.correctGiftCodePanel.transform, shop.okInCorrectCodeClicked);

            shop.wrongGiftCodePanel = Panel("WrongGiftCodePanel", panel.transform, true);
            Rtl("WrongGiftCodeMessage", shop.wrongGiftCodePanel.transform);
            Button("WrongGiftCodeOkButton", shop.wrongGiftCodePanel.transform, shop.okInWrongCodeClicked);
            // The caller keeps the returned component, which holds every reference assigned above.
            return shop;
        }

        // Loading, success (child 0 holds 1 the pack's picture and 2 the message) and failure.
        public static (GameObject loading, GameObject success, GameObject failure) BuildPurchasePanels(Transform canvas)
        {
            var loading = Panel("PurchaseLoadingPanel", canvas, true);
            Rtl("PurchaseLoadingMessage", loading.transform, "در حال خرید...");
            var success = Panel("PurchaseSuccessPanel", canvas, true);
            // Box is created first, so it is child 0 of the success panel. Title, PackPicture and
            // the message then become its children 0, 1 and 2.
            var box = Ui("Box", success.transform);
            Rtl("Title", box.transform, "خرید موفق");
            Image("PackPicture", box.transform);
            Rtl("PurchaseSuccessMessage", box.transform);
            // Each OK button only hides its own panel through the captured local. No button made
            // here closes the loading panel.
            Button("PurchaseSuccessOkButton", success.transform, () => success.SetActive(false));
            var failure = Panel("PurchaseFailurePanel", canvas, true);
            Rtl("PurchaseFailureMessage", failure.transform, "خرید انجام نشد!");
            Button("PurchaseFailureOkButton", failure.transform, () => failure.SetActive(false));
            return (loading, success, failure);
        }
    }
}
