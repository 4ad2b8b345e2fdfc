// The scene table: scenes 0, 1, 2, 4 and 5 and the prefabs they use (scene 3 is in MenuScene.cs).
using System.Collections.Generic;
using Lean.Touch;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene builders are registered by build index and run when Host loads that index; 2 and 5
        /// share GamePlay and differ only in the tutorial flag, and the lambdas drop GamePlay's
        /// return value.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene(0, "Loading", Loading);
            Host.RegisterScene(1, "Loading 2", Loading2);
            Host.RegisterScene(2, "Tutorial", () => GamePlay(true));
            Host.RegisterScene(3, "Menu", Menu);
            Host.RegisterScene(4, "Levels", Levels);
            Host.RegisterScene(5, "Game play", () => GamePlay(false));
        }

        static Transform Canvas(string name)
        {
            // A canvas is a root UI object with no parent and a Canvas component.
            var go = Ui(name, null);
            go.AddComponent<Canvas>();
            return go.transform;
        }

        /// <summary>
        /// One named root object with one component, for the managers each scene creates once.
        /// </summary>
        static T Single<T>(string name) where T : Component => Obj(name).AddComponent<T>();

        static void ProgressBar(Transform canvas)
        {
            // The fill image is a child of the bar, and the "0%" text is a child of the fill.
            var bar = Ui("Progressbar", canvas).AddComponent<ProgressbarScript>();
            bar.progressbarImage = Image("ProgressbarFill", bar.transform);
            Text("ProgressText", bar.progressbarImage.transform, "0%");
        }

        static Sprite[] Sprites(string name, int count)
        {
            // Names run from 0: Sprites("CoinPack", 4) gives CoinPack0 to CoinPack3.
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = Sprite(name + i);
            return sprites;
        }

        static void Loading()
        {
            // Scene 0 sets up analytics, economy defaults, audio and the other managers, each on
            // its own root object.
            var canvas = Canvas("LoadingCanvas");
            ProgressBar(canvas);
            // The force-update panel starts closed; only the web analytics component gets a
            // reference to it.
            var forceUpdate = Panel("ForceUpdatePanel", canvas);
            Rtl("ForceUpdateMessage", forceUpdate.transform, "نسخه جدید بازی را نصب کن.");
            var analytics = Obj("MyAnalytics");
            analytics.AddComponent<MyAnalyticsManager>();
            analytics.AddComponent<MyAnalyticsWebManager>().forceUpdatePanel = forceUpdate;

            var economy = Single<EconomyInitializer>("EconomyInitializer");
            // The built-in shop has four coin packs; price per coin falls from 50 (5000 for 100)
            // through 40 and about 28.6 to about 23.3 (35000 for 1500).
            economy.defaultShop = new Shop
            {
                name = "default",
                coinPacks = new List<CoinPack>
                {
                    new CoinPack { price = 5000, coinCount = 100, bazaarId = "coin_pack_1" },
                    new CoinPack { price = 12000, coinCount = 300, bazaarId = "coin_pack_2" },
                    new CoinPack { price = 20000, coinCount = 700, bazaarId = "coin_pack_3" },
                    new CoinPack { price = 35000, coinCount = 1500, bazaarId = "coin_pack_4" },
                },
                doubleCoin = new DoubleCoin { active = 1, name = "دو برابر سکه", price = 15000, bazaarId = "double_coin_1" },
            };
            // The hint pack is built from positional arguments with an empty pack list.
            economy.defaultHintPack = new HintPack(1, "default", 2, 3, 0, 20, 40, 0, 10, 60, 81, 1, "DAY_RES",
                new List<PackForPackSelection>(), 20f, 40f);
            // The two social prizes are set to 40 for joining and 70 for inviting.
            economy.joiningSocialPrize = 40;
            economy.invitingPrize = 70;

            // Four sprites, CoinPack0 to CoinPack3, the same count as the coin packs above.
            Single<DaldezaPurchaseHelper>("DaldezaPurchaseHelper").coinPackSprites = Sprites("CoinPack", 4);
            Single<MyDebugger>("MyDebugger");
            Single<MyNotificationManager>("MyNotificationManager");
            Single<RetentionManager>("RetentionManager");

            var musicGo = Obj("MusicManager");
            var music = musicGo.AddComponent<MusicManager>();
            music.gamePlayClip = Clip("GamePlayMusic");
            music.mainMenuClip = Clip("MainMenuMusic");
            // The music source starts on the main-menu clip and plays on awake, so music begins as
            // soon as the object is active.
            var musicSource = musicGo.AddComponent<AudioSource>();
            musicSource.clip = music.mainMenuClip;
            musicSource.playOnAwake = true;

            Single<SettingManager>("SettingManager");

            var sfxGo = Obj("SoundEffectManager");
            var sfx = sfxGo.AddComponent<SoundEffectManager>();
            // The sound-effect source gets no clip of its own; the manager's clips are assigned
            // separately.
            sfxGo.AddComponent<AudioSource>();
            sfx.coinBirthClip = Clip("CoinBirth");
            sfx.cardsAppearanceClip = Clip("CardsAppearance");
            sfx.putBlockClip = Clip("PutBlock");
            sfx.pickBlockClip = Clip("PickBlock");
            // Three clips for a found answer, AnswerFound0 to AnswerFound2.
            sfx.answerFoundClips = new[] { Clip("AnswerFound0"), Clip("AnswerFound1"), Clip("AnswerFound2") };
            sfx.levelDoneClip = Clip("LevelDone");
            sfx.wrongAlphabetClip = Clip("WrongAlphabet");

            // The remaining managers need no fields set here.
            Single<GameAnalyticsScript>("GameAnalyticsScript");
            Single<GiftManager>("GiftManager");
            Single<GiftWebManager>("GiftWebManager");
            Single<RateUsScript>("RateUsScript");
            Single<HintButtonTutorial>("HintButtonTutorial");
            Single<LastLevelManager>("LastLevelManager");
            Single<RewardedLevelsManager>("RewardedLevelsManager");
            Single<DailyShuffleManager>("DailyShuffleManager");
            Single<VideoAdManager>("VideoAdManager");
        }

        /// <summary>
        /// Space-separated letters in code order; two of them are written as Unicode escapes.
        /// </summary>
        const string Letters = "ا ب پ ت ث ج چ ح خ د ذ ر ز ژ س ش ص ض ط ظ ع غ ف ق \u06A9 گ ل م ن و ه \u06CC ئ";

        static void Loading2()
        {
            // Scene 1 adds the levels repository, the alphabet table and the GameManager whose
            // instance Commands.Screen checks.
            ProgressBar(Canvas("LoadingCanvas"));
            var repo = Single<LevelsRepo>("LevelsRepo");
            // LevelsHolder is a child of the repository object.
            repo.levelsHolder = Obj("LevelsHolder", repo.transform).AddComponent<LevelsHolder>();
            repo.alphabets = new List<Alphabet>();
            var letters = Letters.Split(' ');
            // Codes start at 1 in string order: the first letter gets code 1 and sprite Letter1,
            // the 33rd gets code 33 and Letter33.
            for (int i = 0; i < letters.Length; i++)
                repo.alphabets.Add(new Alphabet { code = i + 1, persianAlphabet = letters[i], sprite = Sprite("Letter" + (i + 1)) });
            // GameManager gets the rate-us prefab; GameData needs nothing set.
            Single<GameManager>("GameManager").RateUsePanel = RateUsPrefab();
            Single<GameData>("GameData");
        }

        static void Levels()
        {
            // Scene 4 is only a camera and a title.
            Single<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);
            Rtl("LevelsTitle", Canvas("Canvas"), "مراحل");
        }

        // Prefabs: assets outside every scene.
        static GameObject UiPrefab(string name)
        {
            // These prefabs get a RectTransform and an Image whose sprite shares the prefab's
            // name.
            var go = Host.CreatePrefab(name);
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>().sprite = Sprite(name);
            return go;
        }

        static GameObject RateUsPrefab()
        {
            // The two buttons each sit in their own holder inside Box and get no listeners here.
            var panel = UiPrefab("RateUsPanel");
            var box = Ui("Box", panel.transform);
            Button("RateUsCloseButton", Ui("CloseHolder", box.transform).transform);
            Button("RateUsRateButton", Ui("RateHolder", box.transform).transform);
            Rtl("RateUsMessage", box.transform, "از بازی خوشت اومده؟ به ما امتیاز بده!");
            return panel;
        }

        static GameObject CoinPrefab()
        {
            var coin = UiPrefab("Coin");
            // CoinPrefab is handed to CoinClaimScript in GamePlay; each call makes a new prefab.
            coin.AddComponent<RecievingCoin>();
            return coin;
        }

        static GameObject HintBlockPrefab()
        {
            var block = UiPrefab("HintBlock");
            // The hint block carries an Image child named Letter.
            block.AddComponent<HintBlock>();
            Image("Letter", block.transform);
            return block;
        }

        static GameObject HintLightPrefab()
        {
            // The hint light uses a SpriteRenderer, like the blocks, rather than a UI Image.
            var light = Host.CreatePrefab("HintLight");
            light.AddComponent<SpriteRenderer>().sprite = Sprite("HintLight");
            light.AddComponent<HintLightScript>();
            return light;
        }

        static GameObject SpriteChild(string name, Transform parent, bool active = true)
        {
            // Sprite children are plain objects with a SpriteRenderer and no RectTransform.
            var go = Obj(name, parent, active);
            go.AddComponent<SpriteRenderer>().sprite = Sprite(name);
            return go;
        }

        static GameObject BlockPrefab()
        {
            // The level manager gets this as blockPrefab; BoxCollider2D gives touches a shape to
            // hit, and MySelect and MyDrag sit on the object that Commands.Drag sends mouse events
            // to.
            var block = Host.CreatePrefab("Block");
            block.AddComponent<SpriteRenderer>().sprite = Sprite("Block");
            block.AddComponent<Block>();
            block.AddComponent<MySelect>();
            block.AddComponent<MyDrag>();
            block.AddComponent<BoxCollider2D>();
            block.AddComponent<Animator>();
            SpriteChild("Shadow", block.transform).AddComponent<Shadow>();
            // Children in creation order: 0 Shadow, 1 to 4 Left, Up, Right, Down (inactive, each
            // with its own Shadow child), 5 Frame, 6 Letter, 7 Picked (inactive), 8 and 9 the two
            // particle objects.
            foreach (var side in new[] { "Left", "Up", "Right", "Down" })
                SpriteChild("Shadow", SpriteChild(side, block.transform, false).transform).AddComponent<Shadow>();
            SpriteChild("Frame", block.transform);
            SpriteChild("Letter", block.transform);
            Obj("Picked", block.transform, false);
            Obj("PickParticles", block.transform).AddComponent<ParticleSystem>();
            Obj("FoundParticles", block.transform).AddComponent<ParticleSystem>();
            return block;
        }

        static UiManager_MainScene GamePlay(bool tutorial)
        {
            // With tutorial true the top bar starts visible, the pause button is left out, the
            // next-level button uses the tutorial handler and Tutorial adds its own managers and
            // panels.
            var camera = Obj("Main Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            // With orthographicSize 5 the camera shows 10 world units from top to bottom; z -10
            // puts it in front of the z = 0 plane.
            camera.AddComponent<Camera>().orthographicSize = 5;
            var cameraMove = camera.AddComponent<MyCameraMove>();
            camera.AddComponent<LeanCameraZoom>();
            // BlocksPlace is an empty root object handed to the level manager.
            var blocksPlace = Obj("BlocksPlace");
            var canvasT = Canvas("CanvasMain");
            var canvas = canvasT.GetComponent<Canvas>();
            // The camera mover gets the RectTransform of a Circle object on the canvas.
            cameraMove.circleRectTransform = Ui("Circle", canvasT).GetComponent<RectTransform>();

            var uiGo = Obj("UiManager");
            // UI manager, hint manager and base manager share one object.
            var ui = uiGo.AddComponent<UiManager_MainScene>();
            ui.hintManagerIns = uiGo.AddComponent<HintManager>();
            var uiBase = uiGo.AddComponent<UIManager_Base>();

            // Top bar
            var upHolder = Ui("UpHolder", canvasT, tutorial);
            // The top bar starts active only in the tutorial; in scene 5 it starts hidden.
            var up = upHolder.transform;
            ui.clueText = Rtl("ClueText", up);
            ui.levelNumberText = Text("LevelNumber", up);
            // Pause and back buttons call the same handler with true; only the back button exists
            // in the tutorial.
            if (!tutorial) Button("PauseButton", up, () => ui.pauseMenuResumePressed(true));
            ui.backButton = Button("BackButton", up, () => ui.pauseMenuResumePressed(true)).gameObject;
            // The skip button starts hidden.
            ui.skipLevelButton = Button("SkipLevelButton", up, ui.gotToNextLevelPressed, false).gameObject;
            Button("ShopButton", up, ui.goToShopPressedInGame);
            Text("CoinsAmount", up).gameObject.AddComponent<CoinsAmount>();

            // The level-done bar starts hidden; its coin label is placed at (300, 800) and linked
            // to the claim script, which also gets the UI manager.
            var levelDone = Ui("UpHolderOfLevelDone", canvasT, false);
            var claim = levelDone.AddComponent<CoinClaimScript>();
            claim.coinPrefab = CoinPrefab();
            var label = Text("CoinsAmountOfLevelDone", levelDone.transform);
            label.GetComponent<RectTransform>().anchoredPosition = new Vector2(300, 800);
            claim.coinsAmountLabel = label.gameObject.AddComponent<CoinsAmount>();
            claim.uiManagerMainSceneIns = ui;

            var cluePreview = Panel("CluePreviewPanel", canvasT);
            var cluePreviewCard = Image("CluePreviewCard", cluePreview.transform);
            ui.cluePreviewText = Rtl("CluePreviewText", cluePreviewCard.transform);
            Button("CluePreviewButton", cluePreview.transform, ui.cluePreviewClicked);

            // The level manager and the UI manager are linked both ways, through
            // glm.uiManagerMainSceneIns and ui.gameLevelManagerIns.
            var glm = Single<GameLevelManager>("GameLevelManager");
            glm.blockPrefab = BlockPrefab();
            glm.blocksPlace = blocksPlace;
            glm.cluePreviewPanel = cluePreview;
            glm.cluePreviewCard = cluePreviewCard;
            // The clue card has a separate sprite for the daily puzzle.
            glm.cluePreviewCardSpriteForDaily = Sprite("CluePreviewCardDaily");
            glm.upHolder = upHolder;
            glm.upHolderOfLevelDone = levelDone;
            glm.canvas = canvas;
            glm.uiManagerMainSceneIns = ui;
            ui.gameLevelManagerIns = glm;

            // Unlike the menu's, this shop closes through ui.closeShop and has no
            // MainMenuParticlesRemover.
            uiBase.shopPanel = ShopPanel.Build(canvasT, ui.closeShop).gameObject;
            (ui.purchaseLoadingPanel, ui.purchaseSuccessPanel, ui.purchaseFailurePanel) = ShopPanel.BuildPurchasePanels(canvasT);
            // hintedBlocks starts empty.
            ui.hintedBlocks = new List<Block>();
            ui.hintBlockPrefab = HintBlockPrefab();
            ui.hintLightPrefab = HintLightPrefab();
            // The disabled video-hint colour is grey at 0.6 in each channel, fully opaque.
            ui.videoHintDisabledColor = new Color(0.6f, 0.6f, 0.6f, 1);
            // Three sprites, Encouraging0 to Encouraging2; the image that shows them starts
            // hidden.
            ui.encouragingSprites = Sprites("Encouraging", 3);
            ui.encouragingImage = Image("Encouraging", canvasT, false);
            ui.musicOnSprite = Sprite("MusicOn");
            ui.musicOffSprite = Sprite("MusicOff");
            ui.sfxOnSprite = Sprite("SfxOn");
            ui.sfxOffSprite = Sprite("SfxOff");
            ui.backgroundForDailyHintsBox = Sprite("HintsBackgroundDaily");
            ui.backgroundForDailyPauseMenu = Sprite("PauseMenuBackgroundDaily");

            // The hint tutorial and wrong-placement panels are built in both scenes, not only in
            // the tutorial.
            ui.hintButtonTutorial = Panel("HintButtonTutorialPanel", canvasT);
            Rtl("HintButtonTutorialText", ui.hintButtonTutorial.transform, "اگر گیر کردی از راهنما کمک بگیر.");
            ui.wrongPlacementPanelTut = Panel("WrongPlacementPanelTut", canvasT);
            Rtl("WrongPlacementText", ui.wrongPlacementPanelTut.transform, "این تکه اینجا جا نمی‌شود.");
            Button("WrongPlacementOkButton", ui.wrongPlacementPanelTut.transform, ui.wrongPlacementTutOkClicked);

            // The coin shortage panel here has its own shop and cancel handlers on the UI manager.
            ui.notEnoughCoinsPanel = Panel("NotEnoughCoinsPanel", canvasT);
            Rtl("NotEnoughCoinsMessage", ui.notEnoughCoinsPanel.transform, "سکه کافی نداری!");
            Button("NotEnoughCoinsShopButton", ui.notEnoughCoinsPanel.transform, ui.goToShopPressedInNotEnoughCoin);
            Button("NotEnoughCoinsCancelButton", ui.notEnoughCoinsPanel.transform, ui.cancelPressedInNotEnoughCoin);

            // Hint button and hints box
            var hintButton = Button("HintButton", canvasT, ui.showOrHideHints, false);
            // The hint button starts hidden; its animator's hintButtonShake event calls the button
            // script, which is linked to the UI manager, the hint tutorial panel and, through
            // glm.hintButtonScriptIns, the level manager.
            var hintScript = hintButton.gameObject.AddComponent<HintButtonScript>();
            var hintAnimator = Animator(hintButton.gameObject);
            hintAnimator.AddEvent("hintButtonShake", hintScript.buttonShaked);
            hintScript.uiManagerMainSceneIns = ui;
            hintScript.hintButtonTutorial = ui.hintButtonTutorial;
            ui.hintButtonAnimator = hintAnimator;
            glm.hintButtonScriptIns = hintScript;

            var hints = Panel("HintsPanel", canvasT);
            // The HintBoxOut event deactivates the panel; the lambda captures hints, which is
            // never reassigned.
            Animator(hints).AddEvent("HintBoxOut", () => hints.SetActive(false));
            ui.hintsPanel = hints;
            ui.hintsBackground = Image("HintsBackground", hints.transform);
            var layout = Ui("HintsLayout", hints.transform);
            // The hint buttons are children of a vertical layout group in this order: video, coin,
            // coin-instead-of-video (hidden), skip.
            ui.hintsLayout = layout.AddComponent<VerticalLayoutGroup>();
            ui.videoHintButton = Button("VideoHintButton", layout.transform, ui.freeHintPressed);
            Text("VideoHintRemaining", ui.videoHintButton.transform);
            ui.coinHintButton = Button("CoinHintButton", layout.transform, ui.showAnAnswerPressed);
            Text("CoinHintPrice", ui.coinHintButton.transform);
            ui.useCoinInsteadOfVideoButton = Button("CoinInsteadOfVideoButton", layout.transform, ui.coinInsteadOfVideoPressed, false).gameObject;
            Text("CoinInsteadOfVideoPrice", ui.useCoinInsteadOfVideoButton.transform);
            ui.skipLevelButtonInHintsBox = Button("SkipLevelButtonInHints", layout.transform, ui.gotToNextLevelPressed).gameObject;
            ui.skipLevelPriceText = Text("SkipLevelPrice", ui.skipLevelButtonInHintsBox.transform);
            // The free-help count sits directly in the hints panel, outside the layout.
            ui.remainingFreeHelpsText = Text("RemainingFreeHelps", hints.transform);
            Button("CloseHintsButton", hints.transform, ui.showOrHideHints);

            var hintBlocksPlaceGo = Ui("HintBlocksPlace", canvasT, false);
            // The hint blocks place starts hidden; its animator calls shown on the way in and
            // disableThis on the way out.
            var hintBlocksPlace = hintBlocksPlaceGo.AddComponent<HintBlocksPlace>();
            ui.hintBlocksPlaceAnimator = Animator(hintBlocksPlaceGo);
            ui.hintBlocksPlaceAnimator.AddEvent("bringInHintBlocksPlace", hintBlocksPlace.shown);
            ui.hintBlocksPlaceAnimator.AddEvent("bringOutHintBlocksPlace", hintBlocksPlace.disableThis);
            ui.hintsPlaceTransform = Ui("HintsPlace", hintBlocksPlaceGo.transform).transform;

            // Level done
            var won = Panel("YouWonPanel", canvasT);
            // The won panel's animator enters LevelDone; four events share that name with values
            // 0.2, 0.4, 0.6 and 0.8, in this order: firecrackers, needle start, needle sound, tag.
            ui.youWonLevelPanel = won;
            var levelDoneScript = won.AddComponent<LevelDoneScript>();
            var wonAnimator = Animator(won, "LevelDone");
            wonAnimator.AddEvent("LevelDone", levelDoneScript.bringInFireCrackers, 0.2f);
            wonAnimator.AddEvent("LevelDone", levelDoneScript.playNeedleStart, 0.4f);
            wonAnimator.AddEvent("LevelDone", levelDoneScript.playNeedleSound, 0.6f);
            wonAnimator.AddEvent("LevelDone", levelDoneScript.bringInTag, 0.8f);
            foreach (var clip in new[] { "Whoosh", "Puff", "Needle", "NeedleStart" })
                won.AddComponent<AudioSource>().clip = Clip(clip);
            ui.clueTextInLevelDone = Rtl("ClueInLevelDone", won.transform);
            ui.nextLevelButton = Button("NextLevelButton", won.transform,
                tutorial ? ui.goToNextLevelClickedInTutorial : ui.goToNextLevel).gameObject;
            // The daily main-menu button starts hidden, as does the prize tag below.
            ui.mainMenuButton = Button("MainMenuButtonInDaily", won.transform, ui.mainMenuClickedInDaily, false).gameObject;
            Ui("SkipSpacer", won.transform);
            Ui("Spacer", won.transform);
            ui.solvingPrizeTag = Image("SolvingPrizeTag", won.transform, false).gameObject;
            Text("PrizeText", ui.solvingPrizeTag.transform);
            // Firecrackers start hidden, with two plain children.
            var firecrackers = Ui("Firecrackers", won.transform, false);
            Ui("Firecracker0", firecrackers.transform);
            Ui("Firecracker1", firecrackers.transform);

            // Pause menus
            var pause = Panel("NormalPauseMenu", canvasT, true);
            // The normal pause menu uses the back stack; its resume passes false where the top
            // bar's buttons pass true.
            ui.normalPauseMenu = pause;
            ui.levelNumberTextInPauseMenu = Text("LevelNumberInPause", pause.transform);
            Button("ResumeButton", pause.transform, () => ui.pauseMenuResumePressed(false));
            Button("RestartButton", pause.transform, ui.pauseMenuRestartPressed);
            // One MenuButton fills both the main-menu and the levels fields.
            ui.mainMenuButtonInPausePanel = ui.levelsButtonInPausePanel =
                Button("MenuButton", pause.transform, ui.pauseMenuMainMenuPressed).gameObject;
            var skipInPause = Button("SkipLevelButtonInPause", pause.transform, ui.pauseMenuGotoNextLevelPressed);
            ui.skipLevelInPauseMenuPriceText = Text("SkipLevelInPausePrice", skipInPause.transform);
            // Each pause menu has its own music and sfx images, separate fields from the menu
            // scene's.
            ui.musicImageNormal = Button("MusicButton", pause.transform, ui.musicClickedInSetting).GetComponent<Image>();
            ui.sfxImageNormal = Button("SfxButton", pause.transform, ui.sfxClickedInSetting).GetComponent<Image>();

            // The daily pause menu has its own background image and no restart or skip button.
            var daily = Panel("DailyPauseMenu", canvasT, true);
            ui.dailyPauseMenu = daily;
            ui.PauseMenuBackground = Image("PauseMenuBackground", daily.transform);
            Button("DailyResumeButton", daily.transform, () => ui.pauseMenuResumePressed(false));
            Button("DailyMenuButton", daily.transform, ui.pauseMenuMainMenuPressed);
            ui.musicImageDaily = Button("DailyMusicButton", daily.transform, ui.musicClickedInSetting).GetComponent<Image>();
            ui.sfxImageDaily = Button("DailySfxButton", daily.transform, ui.sfxClickedInSetting).GetComponent<Image>();

            // Only the tutorial scene gets the tutorial manager, steps and invitation panels.
            if (tutorial) Tutorial(canvasT, upHolder, hintAnimator);
            return ui;
        }

        /// <summary>
        /// Each entry is one tutorial step; "hand" marks a step shown as a hand image instead of a
        /// text box, here steps 2, 4 and 5.
        /// </summary>
        static readonly string[] TutorialTexts =
        {
            "این سرنخ مرحله است. جواب‌ها به آن ربط دارند.",
            "این تکه‌ها را کنار هم بگذار تا جواب‌ها ساخته شوند.",
            "hand",
            "آفرین! اولین جواب را پیدا کردی.",
            "hand",
            "hand",
        };

        static void Tutorial(Transform canvas, GameObject upHolder, Animator hintAnimator)
        {
            var tm = Single<TutorialManager>("TutorialManager");
            // Three lights with attach codes 2, 3 and 4, each a hidden image on the canvas.
            tm.tuts = new TutorialLight[3];
            for (int i = 0; i < 3; i++)
                tm.tuts[i] = new TutorialLight { attachCode = i + 2, light = Image("TutorialLight" + i, canvas, false).gameObject };

            var tut = Single<UIManager_Tutorial>("UIManager_Tutorial");
            tut.hintButtonAnimator = hintAnimator;
            // The top bar script links back to the tutorial manager, and the top bar's
            // upPanelComeIn event calls upHolderAnimationEnded.
            var upScript = upHolder.AddComponent<UpHolderScript>();
            upScript.uiManager_TutorialIns = tut;
            tut.upPanelAnimator = Animator(upHolder);
            tut.upPanelAnimator.AddEvent("upPanelComeIn", upScript.upHolderAnimationEnded);
            tut.tutorialSteps = new TutorialStep[TutorialTexts.Length];
            for (int i = 0; i < TutorialTexts.Length; i++)
            {
                var text = TutorialTexts[i];
                GameObject panel;
                // A hand step gets a panel named TutorialHand plus the index with a Hand image,
                // e.g. step 2 becomes TutorialHand2.
                if (text == "hand")
                {
                    panel = Panel("TutorialHand" + i, canvas);
                    Image("Hand", panel.transform);
                }
                else
                {
                    // p is declared inside the loop body, so each TutorialBoxFall lambda hides its
                    // own step panel rather than the last one.
                    var p = panel = Panel("TutorialStep" + i, canvas);
                    var box = Ui("Box", p.transform);
                    Animator(box).AddEvent("TutorialBoxFall", () => p.SetActive(false));
                    // The step's text object starts empty; the text itself is kept in textToShow.
                    Rtl("TutorialText" + i, box.transform);
                    Button("TutorialOkButton" + i, p.transform, tut.tutorialOkClicked);
                }
                // Hand steps store "hand" as their text too.
                tut.tutorialSteps[i] = new TutorialStep { showingPanel = panel, textToShow = text };
            }

            // The invitation panel exists only in the tutorial; its loading panel sits inside it
            // and its error image starts hidden.
            var inv = Single<RequestForInvitationPrizeManager>("RequestForInvitationPrizeManager");
            var panelT = (inv.invitationPanel = Panel("InvitationPanel", canvas)).transform;
            inv.description = Rtl("InvitationDescription", panelT, "اگر کد دعوت داری وارد کن و سکه بگیر.");
            inv.inviteCode = Text("InviteCodeInput", panelT);
            inv.loading = Panel("InvitationLoading", panelT);
            inv.error = Image("InvitationError", panelT, false).gameObject;
            inv.submitButton = Button("InvitationSubmitButton", panelT, inv.submitClicked);
            Button("InvitationCancelButton", panelT, inv.cancelClicked);
            // The success panel is a separate canvas-level panel whose start button calls
            // startGameClickedInSuccessPanel.
            inv.successPanel = Panel("InvitationSuccessPanel", canvas);
            Rtl("InvitationSuccessMessage", inv.successPanel.transform, "سکه‌های هدیه را گرفتی!");
            Button("InvitationStartButton", inv.successPanel.transform, inv.startGameClickedInSuccessPanel);
        }
    }
}
