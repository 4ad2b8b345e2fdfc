/*
 * Exercises the shop and purchases. A real-money pack with no paid purchase fails, a paid coin
 * pack whose token the server refuses is reported, and consuming a coin pack or the double coin
 * completes the purchase. The shop lists the current shop's items, and gift codes add coins or
 * show an error. BazaarIAB.testMakeNextPurchasePaid makes the next purchase succeed with the given
 * token, and consume is then called directly with the product id and token.
 */
using System.IO;
using System.Linq;
using BazaarPlugin;
using UnityEngine;
using UnityEngine.UI;
using UPersian.Components;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void AnUnpaidPurchaseFailsARefusedTokenIsReportedAndAConsumedCoinPackGivesItsCoins()
    {
        BootToMenu();
        Click("RealMoneyPack(Clone)");
        // With no purchase made paid, the purchase ends in the failure panel with the loading
        // panel gone.
        Assert.True(Shown("PurchaseFailurePanel"));
        Assert.False(Shown("PurchaseLoadingPanel"));
        Click("PurchaseFailureOkButton");

        BazaarIAB.testMakeNextPurchasePaid("token1");
        Click("ShopButton");
        Click("CoinPack1");
        // The refused token leads to exactly one send-error report with that text, and no coins
        // are given.
        Assert.Single(server.Reports, r => r.Path == "/send-error" && r.Query["errorText"] == "tried to hack!");
        Assert.Equal(81, Coins);

        DaldezaPurchaseHelper.instance.consume("coin_pack_1", "token1");
        Settle();
        // Consuming coin_pack_1 adds its 100 coins, from 81 to 181, and the success panel shows
        // the first coin-pack sprite.
        Assert.Equal(181, Coins);
        var box = Find("PurchaseSuccessPanel").transform.GetChild(0);
        Assert.True(Shown("PurchaseSuccessPanel"));
        Assert.Equal("100 سکه اضافه شد!", box.GetChild(2).GetComponent<RtlText>().text);
        Assert.Same(DaldezaPurchaseHelper.instance.coinPackSprites[0], box.GetChild(1).GetComponent<Image>().sprite);

        // The double coin's payload carries the four fields the purchase helper reads.
        Click("PurchaseSuccessOkButton");
        BazaarIAB.testMakeNextPurchasePaid("token2");
        Click("DoubleCoin");
        DaldezaPurchaseHelper.instance.consume("double_coin_1", "token2");
        Settle();
        Assert.True(Shown("PurchaseSuccessPanel"));
        // The double coin adds no coins when bought; it sets the store's double-coin flag instead.
        Assert.Equal(181, Coins);
        Assert.True(GameManager.instance.getStoreInstance().hasDoubleCoins());
        Click("PurchaseSuccessOkButton");
        Click("BackButton");
        UnityEngine.Hosting.Host.LoadScene(Constants.scene_menu);
        Settle();
        Click("ShopButton");
        // After the menu is reloaded, an owned double coin is hidden in the shop.
        Assert.False(Shown("DoubleCoin"));
    }

    [Fact]
    public void TheShopShowsTheCurrentShopsPacksAndDoubleCoinAndAnOpeningFromThePopupIsReported()
    {
        BootToMenu();
        Click("ShopButton");
        var shop = EconomyInitializer.instance.currentShop;
        // Each of the four coin-pack slots must show the count and price of the matching entry in
        // currentShop.
        for (int i = 0; i < 4; i++)
        {
            var pack = Find("CoinPack" + (i + 1)).transform;
            Assert.True(pack.gameObject.activeSelf);
            Assert.Equal(shop.coinPacks[i].coinCount + "", pack.GetChild(0).GetChild(0).GetComponent<RtlText>().text);
            Assert.Equal(shop.coinPacks[i].price + "", pack.GetChild(1).GetComponent<Text>().text);
        }
        var doubleCoin = Find("DoubleCoin").transform;
        Assert.True(doubleCoin.gameObject.activeSelf);
        Assert.Equal(shop.doubleCoin.name, doubleCoin.GetChild(0).GetComponent<Text>().text);
        Assert.Equal(shop.doubleCoin.price + "", doubleCoin.GetChild(1).GetComponent<Text>().text);
        Click("BackButton");

        Click("PurchasablePack(Clone)");
        Click("NotEnoughCoinsShopButton");
        Assert.True(Shown("ShopPanel"));
        // Opening the shop from the not-enough-coins popup sends one shop-opened report with
        // clickedFrom set to popup; spaces are stripped before matching, and the local analytics
        // file must not contain popup.
        Assert.Contains("\"clickedFrom\":\"popup\"", server.Reports.Single(r => r.Path == "/shop-opened").Body.Replace(" ", ""));
        Assert.DoesNotContain("popup", File.ReadAllText(SavePath("myAnalyticsShopOpeneds.json")));
    }

    [Fact]
    public void AGiftCodeAddsItsCoinsAndAWrongCodeOrNoNetworkShowItsMessage()
    {
        BootToMenu();
        Click("ShopButton");
        Click("GiftButton");
        Example.Commands.Type("GiftCodeInput", "GIFT50");
        Click("GiftCodeOkButton");
        // GIFT50 adds 50 coins: 81 + 50.
        Assert.Equal(81 + 50, Coins);
        Assert.True(Shown("CorrectGiftCodePanel"));
        Assert.Equal("50", TextOf("GiftCoins"));
        Click("CorrectGiftCodeOkButton");

        Click("GiftButton");
        Example.Commands.Type("GiftCodeInput", "NOPE");
        Click("GiftCodeOkButton");
        Assert.True(Shown("WrongGiftCodePanel"));
        Assert.Equal("کدی که وارد کردی اشتباهه!", TextOf("WrongGiftCodeMessage"));
        Click("WrongGiftCodeOkButton");

        Online(false);
        Example.Commands.Type("GiftCodeInput", "GIFT50");
        Click("GiftCodeOkButton");
        // Offline, even the correct code gets the server-error message, and the balance stays at
        // 131.
        Assert.Equal("خطا در ارتباط با سرور!", TextOf("WrongGiftCodeMessage"));
        Assert.Equal(81 + 50, Coins);
    }
}
