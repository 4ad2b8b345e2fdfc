// Scene 3 "Menu": the main menu, the pack cards, the shop and the menu's panels.
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds scene 3 in one pass: the three menu UI components share one UiManager object, and
        /// each field or listener is wired as soon as its object exists. Panels from Kit.Panel
        /// start inactive, so at first only the canvas-level buttons and the pack scroll are
        /// visible.
        /// </summary>
        static void Menu()
        {
            Obj("Main Camera").AddComponent<Camera>();
            var canvasGo = Obj("Canvas");
            canvasGo.AddComponent<Canvas>();
            var canvas = canvasGo.transform;
            var ui = Obj("UiManager");
            var main = ui.AddComponent<UiManager_MainMenu>();
            var packs = ui.AddComponent<UiManager_PackSelection>();
            var uiBase = ui.AddComponent<UIManager_Base>();
            ui.AddComponent<SocialManager>();

            var particles = Ui("MainMenuParticles", canvas);
            // The particle object gets its renderer and sorting layer before the ParticleSystem is
            // handed to the main menu.
            particles.AddComponent<Renderer>().sortingLayerName = "GameplayUI";
            main.mainMenuParticles = particles.AddComponent<ParticleSystem>();

            Text("CoinsAmount", canvas).gameObject.AddComponent<CoinsAmount>();
            var scroll = Ui("PacksScroll", canvas);
            packs.scrollRect = scroll.AddComponent<ScrollRect>();
            packs.packsHolderTransform = Ui("PacksHolder", scroll.transform).transform;
            // The continue and daily entries are children of the packs holder, so they scroll with
            // it, and both start inactive.
            packs.continueButtonGameObject = Button("ContinueButton", packs.packsHolderTransform, main.continueClicked, false).gameObject;
            var daily = Button("DailyButton", packs.packsHolderTransform, main.todayGameClicked, false);
            packs.todayLevelGameObject = daily.gameObject;
            // dailyShuffleButton is the Image that Kit.Button put on the daily button, not its
            // Button component.
            main.dailyShuffleButton = daily.GetComponent<Image>();
            main.todayDateText = Text("TodayDate", daily.transform);
            // The done tick starts hidden.
            main.DailyDoneTik = Image("DailyDoneTik", daily.transform, false).gameObject;
            Button("ShopButton", canvas, uiBase.shopButtonClicked);
            Button("SettingsButton", canvas, main.settingButtonClicked);
            Button("FreeCoinButton", canvas, main.freeCoinClicked);
            Button("SupportButton", canvas, main.sendEmail);

            // p is reused for every panel below, so a lambda must not capture it: by the time a
            // tap runs it holds the last panel assigned, the buy-with-money panel.
            GameObject p;
            main.dailyShuffleLoadingPanel = p = Panel("DailyLoadingPanel", canvas);
            Rtl("DailyLoadingMessage", p.transform, "در حال دریافت معمای روزانه...");
            Button("DailyLoadingCancelButton", p.transform, main.dailyLoadingCancelClicked);
            main.dailyShuffleErrorPanel = p = Panel("DailyErrorPanel", canvas);
            main.dailyShuffleErrorText = Text("DailyErrorText", p.transform, "اتصال به اینترنت را بررسی کن");
            // The OK button hides the error through the manager rather than deactivating the panel
            // itself.
            Button("DailyErrorOkButton", p.transform, () => main.showOrHideDailyShuffleFailure(false));

            (main.purchaseLoadingPanel, main.purchaseSuccessPanel, main.purchaseFailurePanel) = ShopPanel.BuildPurchasePanels(canvas);

            // Panels built with backStack true (settings, free coin, invite friends, check
            // internet and its loading panel) get a PanelBackStack component.
            main.settingPanel = p = Panel("SettingsPanel", canvas, true);
            // The music and sfx fields hold the buttons' Images, next to the on and off sprites
            // assigned just after.
            main.musicImage = Button("MusicButton", p.transform, main.musicClickedInSetting).GetComponent<Image>();
            main.sfxImage = Button("SfxButton", p.transform, main.sfxClickedInSetting).GetComponent<Image>();
            CloseButton("SettingsCloseButton", p);
            main.musicOnSprite = Sprite("MusicOn");
            main.musicOffSprite = Sprite("MusicOff");
            main.sfxOnSprite = Sprite("SfxOn");
            main.sfxOffSprite = Sprite("SfxOff");

            main.areYouSureToExitPanel = p = Panel("ExitPanel", canvas);
            Rtl("ExitQuestion", p.transform, "از بازی خارج می‌شوی؟");
            Button("ExitYesButton", p.transform, main.yesClickedInExit);
            CloseButton("ExitNoButton", p);
            // A separate local keeps the exit panel because the lambda on the next line would
            // otherwise see p's later values.
            var exitPanel = p;
            Button("ExitButton", canvas, () => exitPanel.SetActive(true));

            main.freeCoinPanel = p = Panel("FreeCoinPanel", canvas, true);
            Button("InviteFriendsButton", p.transform, main.inviteFriendsClicked);
            // The invitation coins text starts empty.
            main.coinsOfInvitation = Rtl("InvitationCoins", p.transform);
            Button("TelegramButton", p.transform, main.joinTelegram);
            // Each social coin badge is a plain UI object whose only child is its Rtl text.
            main.coinOfTelegram = Ui("TelegramCoin", p.transform);
            Rtl("TelegramCoinText", main.coinOfTelegram.transform);
            Button("InstagramButton", p.transform, main.followInstagram);
            main.coinOfInstagram = Ui("InstagramCoin", p.transform);
            Rtl("InstagramCoinText", main.coinOfInstagram.transform);
            CloseButton("FreeCoinCloseButton", p);

            main.inviteFriendsPanel = p = Panel("InviteFriendsPanel", canvas, true);
            Button("ShareBySmsButton", p.transform, main.shareBySms);
            Button("ShareByTelegramButton", p.transform, main.shareByTelegram);
            Button("ShareByOthersButton", p.transform, main.shareByOthers);
            Button("ShareByEmailButton", p.transform, main.shareByEmail);
            CloseButton("InviteFriendsCloseButton", p);

            main.checkInternetConnectionPanel = p = Panel("CheckInternetPanel", canvas, true);
            Rtl("CheckInternetMessage", p.transform, "اتصال به اینترنت را بررسی کن");
            Button("TryAgainButton", p.transform, main.tryAgainClickedInCheckInternetConnection);
            CloseButton("CheckInternetCloseButton", p);
            main.checkInternetConnectionLoadingPanel = p = Panel("CheckInternetLoadingPanel", canvas, true);
            Rtl("CheckInternetLoadingMessage", p.transform, "در حال اتصال...");
            // The sharing-image panel has no children here.
            main.sharingImagePanel = Panel("SharingImagePanel", canvas);

            packs.packCompletionPanel = p = Panel("PackCompletionPanel", canvas);
            packs.packCompletionDesc = Rtl("PackCompletionDesc", p.transform);
            packs.packCompletionPercent = Text("PackCompletionPercent", p.transform);
            Button("PackCompletionNextButton", p.transform, packs.nextLevelClickedInPackCompletion);
            CloseButton("PackCompletionCloseButton", p);

            // The purchasable panel's title is discarded with out _, and cost is copied into its
            // field before the next call reuses the same local.
            packs.nextPackIsPurchasablePanel = p = NextPackPanel("NextPackPurchasablePanel", canvas, out var cost, out _);
            packs.purchaseNextPackCostText = cost;
            Button("BuyNextPackButton", p.transform, packs.nextLevelClickedInNextPackIsPurchasable);
            Button("CloseNextPackButton", p.transform, packs.closeNextPackIsPurchasablePanel);
            packs.nextPackNeedsRealMoneyPanel = p = NextPackPanel("NextPackRealMoneyPanel", canvas, out cost, out var title);
            packs.purchaseNextPackWithRealMoneyCostText = cost;
            packs.purchaseNextPackWithRealMoneyDescText = title;
            // This handler is also used by BuyPackWithMoneyYesButton further down.
            Button("BuyNextPackWithMoneyButton", p.transform, packs.nextLevelClickedInNextPackNeedsRealMoney);
            Button("CancelNextPackWithMoneyButton", p.transform, packs.cancelPurchasingPackWithRealMoney);

            packs.waitForCommingSoonPack = p = Panel("ComingSoonPanel", canvas);
            Rtl("ComingSoonMessage", p.transform, "بسته‌های بعدی به زودی می‌آیند");
            Button("ComingSoonOkButton", p.transform, packs.waitForCommingSoonPackOkClicked);
            packs.lockedPackPopupPanel = p = Panel("LockedPackPopup", canvas);
            Rtl("LockedPackMessage", p.transform, "برای باز شدن این بسته، بسته قبلی را تمام کن");
            Button("LockedPackOkButton", p.transform, () => packs.showOrHideLockedPackPopup(false));
            packs.notEnoughCoinsPanel = p = Panel("NotEnoughCoinsPanel", canvas);
            Rtl("NotEnoughCoinsMessage", p.transform, "سکه کافی نداری");
            Button("NotEnoughCoinsShopButton", p.transform, main.gotoShopInNotEnoughCoinsPopup);
            Button("NotEnoughCoinsCloseButton", p.transform, packs.closeNotEnoughCoins);
            // BuyPackPanel returns only the panel; its question and cost texts are not stored in
            // any field here.
            packs.areYouSuretoBuyPackPanel = p = BuyPackPanel("BuyPackPanel", canvas);
            Button("BuyPackYesButton", p.transform, packs.buyPurchasablePack);
            Button("BuyPackNoButton", p.transform, packs.cancelPurchasingPack);
            packs.areYouSuretoBuyPackWithRealMoneyPanel = p = BuyPackPanel("BuyPackWithMoneyPanel", canvas);
            Button("BuyPackWithMoneyYesButton", p.transform, packs.nextLevelClickedInNextPackNeedsRealMoney);
            // The No button just deactivates its panel, whereas the coin purchase panel's No calls
            // cancelPurchasingPack.
            CloseButton("BuyPackWithMoneyNoButton", p);

            // Each card is a prefab whose children, added by the calls that follow, take sibling
            // indices in creation order; t is overwritten by each Card call, so a card's children
            // go in before the next Card. E.g. StarterPack: 0 Progress, 1 PackName; RealMoneyPack:
            // 0 MoneyTag, 1 PackName, 2 Price.
            packs.starterPackPrefab = Card("StarterPack", out var t);
            Text("Progress", t);
            Rtl("PackName", t);
            packs.openPackPrefab = Card("OpenPack", out t);
            Text("Progress", t);
            Rtl("PackName", t);
            packs.lockedPackPrefab = Card("LockedPack", out t);
            Image("Lock", t);
            Rtl("PackName", t);
            packs.completedPackPrefab = Card("CompletedPack", out t);
            Image("CompletedTik", t);
            Rtl("PackName", t);
            packs.purchasablePackPrefab = Card("PurchasablePack", out t);
            // On the purchasable card, Price sits inside PriceTag rather than directly under the
            // card.
            Text("Price", Image("PriceTag", t).transform);
            Rtl("PackName", t);
            packs.realMoneyPackPrefab = Card("RealMoneyPack", out t);
            Image("MoneyTag", t);
            Rtl("PackName", t);
            Text("Price", t);
            // The coming-soon card has no children.
            packs.commingSoonPackPrefab = Card("ComingSoonPack", out _);

            // shop is declared first so the back lambda can refer to it; the lambda reads it only
            // when called, after Build has returned and the assignment is done.
            UIManager_Shop shop = null;
            shop = ShopPanel.Build(canvas, () => shop.backPressed());
            // In this scene the shop carries MainMenuParticlesRemover; the game-play shop does
            // not.
            shop.gameObject.AddComponent<MainMenuParticlesRemover>();
            uiBase.shopPanel = shop.gameObject;
        }

        /// <summary>
        /// The lambda captures the panel parameter, so each close button deactivates its own panel.
        /// </summary>
        static Button CloseButton(string name, GameObject panel) => Button(name, panel.transform, () => panel.SetActive(false));

        static GameObject Card(string name, out Transform t)
        {
            // Host.CreatePrefab gives an object outside the scene; the card's Image sprite has the
            // card's name, and its Button gets no listener here.
            var card = Host.CreatePrefab(name);
            card.AddComponent<RectTransform>();
            card.AddComponent<Image>().sprite = Sprite(name);
            card.AddComponent<Button>();
            t = card.transform;
            return card;
        }

        // Children 0, 1 plain, 2 "Box" (0 plain, 1 Rtl title, 2 Text cost, 3 holder of the Rtl price).
        static GameObject NextPackPanel(string name, Transform canvas, out Text cost, out UPersian.Components.RtlText title)
        {
            // Child names carry the panel name as prefix, e.g. NextPackRealMoneyPanelCost, so the
            // two panels built here have distinct text names for Commands.Type and
            // Commands.Screen.
            var p = Panel(name, canvas);
            Ui("Background", p.transform);
            Ui("Frame", p.transform);
            var box = Ui("Box", p.transform).transform;
            Image("Picture", box);
            title = Rtl(name + "Title", box);
            cost = Text(name + "Cost", box);
            // The price text is created but not returned.
            Rtl(name + "Price", Ui("PriceHolder", box).transform);
            return p;
        }

        // Child 0 "Box": 0 Text question, 1 holder of the Text cost.
        static GameObject BuyPackPanel(string name, Transform canvas)
        {
            // Same prefix scheme as NextPackPanel, e.g. BuyPackWithMoneyPanelQuestion.
            var p = Panel(name, canvas);
            var box = Ui("Box", p.transform).transform;
            Text(name + "Question", box);
            Text(name + "Cost", Ui("CostHolder", box).transform);
            return p;
        }
    }
}
