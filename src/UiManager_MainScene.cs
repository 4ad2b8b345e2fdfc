/*
 * Drives the gameplay scene's user interface: clue and level labels, the hint box and its purchase
 * options, the pause menus, the shop panel, tutorials and scene changes. Start fills labels and
 * prices, picks the normal or daily pause menu, gives the purchase panels to the purchase helper
 * and may show the rate prompt. Update turns Escape into closing whichever layer is on top. Every
 * paid or video hint follows the same path: close the hint box, get a Hint from HintHandler, build
 * boxes under hintsPlaceTransform, then a coroutine sends lights to the matching board blocks.
 * Board input is gated by the static GameLevelManager.shouldBlocksMove flag, which many methods
 * here set and clear, so each open call must be matched by a close call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UPersian.Components;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SupportTools.Scripts.Runtime;
using Doozy.Engine.UI;
using Grabit.CaptureScreenTool;

public class UiManager_MainScene : MonoBehaviour
{
  
  #region shop loading in game scene
  
  [Header("shop loading")]
  public GameObject purchaseLoadingPanel;
  
  public GameObject purchaseSuccessPanel;
  
  public GameObject purchaseFailurePanel;

  #endregion

  [Space][HideInInspector]
  public HintManager hintManagerIns;

  public GameLevelManager gameLevelManagerIns;

  public GameObject backButton;
  
  public Text levelNumberText;

  public Text levelNumberTextInPauseMenu;
  
  public RtlText clueText;
  
  public RtlText clueTextInLevelDone;
  
  public RtlText cluePreviewText;

  [Header("Level done")]
  public GameObject youWonLevelPanel;

  public GameObject solvingPrizeTag;

  [Space]
  public GameObject hintsPanel;

  public Animator hintButtonAnimator;
  
  public Animator hintBlocksPlaceAnimator;
  
  public GameObject hintButtonTutorial;
  
  public GameObject wrongPlacementPanelTut;

  public Transform hintsPlaceTransform;

  public GameObject hintBlockPrefab;
 
  
  
  public Text remainingFreeHelpsText;
  
  public Button videoHintButton;

  public Color videoHintDisabledColor;
  
  public Button coinHintButton;

  public Text skipLevelPriceText;

  public Text skipLevelInPauseMenuPriceText;

  public GameObject useCoinInsteadOfVideoButton;
  
  public GameObject notEnoughCoinsPanel;


  /// <summary>
  /// Set only by setPauseMenuButtons, to either normalPauseMenu or dailyPauseMenu; it stays
  /// unassigned while the tutorial is being played.
  /// </summary>
  private GameObject pauseMenuPanel;
  
  [Header("pause menu")]
  public GameObject normalPauseMenu;

  public GameObject dailyPauseMenu;
  
  /// <summary>
  /// Board blocks that colorizeBlocks matched to the current hint; it is replaced with a new list
  /// on each hint and on every removeHintFromScreen call.
  /// </summary>
  [Space]public List<Block> hintedBlocks;
  
  
  /// <summary>
  /// Tracks whether the hint box is open; only showOrHideHints flips it, and Update reads it to
  /// route Escape.
  /// </summary>
  private bool isHintsShown;
 
  public GameObject mainMenuButton;

  public GameObject nextLevelButton;
  
  public GameObject skipLevelButton;
  
  public Image PauseMenuBackground;
  
  public GameObject skipLevelButtonInHintsBox;
  
  public Image hintsBackground;

  public Sprite backgroundForDailyHintsBox;
  
  public VerticalLayoutGroup hintsLayout;
  
  public Sprite backgroundForDailyPauseMenu;
  
  public GameObject mainMenuButtonInPausePanel, levelsButtonInPausePanel;

  public GameObject hintLightPrefab;
  
  
  /// <summary>
  /// setClue runs first so the clue and level labels are filled before anything else can show.
  /// hintManagerIns is fetched from the same GameObject, and the hint state is reset so that no
  /// hint from a previous level remains.
  /// </summary>
  private void Start()
  {
    setClue(GameManager.instance.getCurrentLevel().clue);
    
    hintManagerIns =GetComponent<HintManager>();
    
    HintHandler.getInstace().resetHint();
    
    setHintsCoins();

    setPauseMenuButtons();
    //init shop loading panel which is for when user wants to buy and get response from purchase
    DaldezaPurchaseHelper.instance.setShopLoadingSuccessFailureGameObjects(
      purchaseLoadingPanel,
      purchaseSuccessPanel,purchaseFailurePanel);
    
    
    MusicManager.instance.startGamePlayMusic();

    // The return value only decides whether to leave early; since this is the last statement, the
    // prompt is the only effect.
    if (showRateUsIfNeeded())
      return;
  }





  private void Update()
  {
    // Escape closes the topmost layer in this order: shop, then an open hint box, then the pause
    // menu, and otherwise opens the pause menu. Inside the hint box or pause menu, a visible
    // not-enough-coins popup is closed first.
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      // Escape is ignored during the tutorial and once the level-won panel is showing.
      if (GameManager.instance.isTutorialBeingPlayed())
        return;
      if(youWonLevelPanel.activeSelf)
        return;
      if (GetComponent<UIManager_Base>().shopPanel.activeSelf)
      {

        // While a purchase is loading, or while the shop panel's sixth child is active, Escape
        // pops the back stack instead of closing the shop.
        if (purchaseLoadingPanel.activeSelf)
        {
          UIManager_Base.popInBackStack();
        }else if (GetComponent<UIManager_Base>().shopPanel.transform.GetChild(5).gameObject.activeSelf)
        {
          UIManager_Base.popInBackStack();
        }else
        {
          closeShop();
        }
        
        return;
      }

      if (isHintsShown)
      {
        if (notEnoughCoinsPanel.activeSelf)
        {
          notEnoughCoinsPanel.SetActive(false);
        }
        else
        {
          showOrHideHints();
        }
      }else if (pauseMenuPanel.activeSelf)
      {
        if (notEnoughCoinsPanel.activeSelf)
        {
          notEnoughCoinsPanel.SetActive(false);
        }
        else
        {
          pauseMenuResumePressed(false);
        }
      }
      else
      {
        // Outside the tutorial check above, the scene named "Tutorial" also never opens the pause
        // menu from Escape.
        if (SceneManager.GetActiveScene().name.Equals("Tutorial"))
        {
          return;
        }
        
        // Passing true opens the pause menu and freezes the blocks; see pauseMenuResumePressed.
        pauseMenuResumePressed(true);
      }
    }
  }

  /// <summary>
  /// Daily levels use the daily pause menu, hide the skip button inside the hint box, and swap the
  /// hint box background with fixed layout padding (top 63, bottom 74). Normal levels use the
  /// normal menu, and both skip buttons are disabled on the game's last level because there is
  /// nothing to skip to.
  /// </summary>
  private void setPauseMenuButtons()
  {
    if (GameManager.instance.isTutorialBeingPlayed())
      return;
 
    if (GameManager.instance.getPlayingLevelType() == LevelType.DAILY)
    {
      pauseMenuPanel = dailyPauseMenu;
      
      skipLevelButtonInHintsBox.SetActive(false);

      hintsBackground.sprite = backgroundForDailyHintsBox;
      hintsBackground.SetNativeSize();
      hintsLayout.padding = new RectOffset(0, 0, 63, 74);
    }else
    {
      pauseMenuPanel = normalPauseMenu;
      skipLevelButton.SetActive(true);
      if (GameManager.instance.isLastLevelInGame())
      {
        skipLevelButton.GetComponent<Button>().interactable = false;
        skipLevelButtonInHintsBox.GetComponent<Button>().interactable = false;
      }
    }
    
    // Refreshes the music and sfx icons in both pause menus, whichever one was chosen.
    setSettingButtons();
  }

  private void setHintsCoins()
  {
    if (GameManager.instance.isTutorialBeingPlayed())
      return;
    // Prices come from the current hint pack; the reveal price goes into the coin button's first
    // child Text.
    coinHintButton.transform.GetChild(0).GetComponent<Text>().text =  EconomyInitializer.instance.currentHintPack.coinHintPrice+"";
    skipLevelPriceText.text = EconomyInitializer.instance.currentHintPack.skipLevelCost+"";
    skipLevelInPauseMenuPriceText.text = EconomyInitializer.instance.currentHintPack.skipLevelCost+"";

  }

  private void setClue(string clue)
  {
    clueText.text = clue;

    clueTextInLevelDone.text = clue;
    
    

    if (!GameManager.instance.isTutorialBeingPlayed())
    {
      // The counter starts at zero, so counter 0 is shown as "1".
      levelNumberText.text = (GameManager.instance.getCurrentLevelCounter() + 1 ) + "";
      levelNumberTextInPauseMenu.text = (GameManager.instance.getCurrentLevelCounter() + 1 ) + "";
      cluePreviewText.text = clue;
    }
  }

  public bool getIsHintShown()
  {
    return isHintsShown;
  }

  /// <summary>
  /// Toggles the hint box and then refreshes every hint button on both opening and closing. Closing
  /// plays the out animation, unfreezes the blocks and notifies the hint button script. Opening
  /// activates the panel and freezes the blocks.
  /// </summary>
  public void showOrHideHints()
  {
    if (isHintsShown)
    {
      hintsPanel.GetComponent<Animator>().Play("HintBoxOut");
      
      hintButtonAnimator.Play("hintButtonIn");

      GameLevelManager.shouldBlocksMove = true;

      gameLevelManagerIns.hintButtonScriptIns.answerFoundOrHintClicked();
    }
    else
    {
      hintsPanel.SetActive(true);

      hintButtonAnimator.Play("hintButtonOut");

      GameLevelManager.shouldBlocksMove = false;
    }

    isHintsShown = !isHintsShown;

    // Opening or closing the box counts as having seen the hint button tutorial, and its pointer
    // is hidden either way.
    if (!HintButtonTutorial.instance.isHintButtonTutorialShowd())
    {
      HintButtonTutorial.instance.hintButtonTutorialShowd();
    }
    hintButtonTutorial.SetActive(false);
    
    bool canUseVideo,canUseCoin,canUseCoinInsteadOfVideo;
    
    // HintHandler decides which hint kinds are allowed; the three flags drive the interactable
    // states below.
    HintHandler.getInstace().canUseHint(out canUseVideo, out canUseCoin, out canUseCoinInsteadOfVideo);

    int remainingFreeHelp = EconomyInitializer.instance .videoHint.getRemaining();
    
    videoHintButton.interactable = canUseVideo;
    
    coinHintButton.interactable = canUseCoin;
    
    videoHintButton.transform.GetChild(0).GetComponent<Text>().text = remainingFreeHelp + "";
    
      // With no free video hints left, the coin-instead-of-video button replaces the video button
      // only when the economy allows it. It shows the video hint price and is interactable only
      // when canUseCoinInsteadOfVideo is true.
      if (remainingFreeHelp <= 0)
      {
        bool activeUseCoinInsteadOfVideo = EconomyInitializer.instance.videoHint.canUseCoinWhenVideoHintFinished();
        
        useCoinInsteadOfVideoButton.SetActive(activeUseCoinInsteadOfVideo);
        
        videoHintButton.gameObject.SetActive(!activeUseCoinInsteadOfVideo);
        
        useCoinInsteadOfVideoButton.transform.GetChild(0).GetComponent<Text>().text = EconomyInitializer.instance.currentHintPack.videoHintPrice + "";
        
        if (!canUseCoinInsteadOfVideo)
        {
          useCoinInsteadOfVideoButton.GetComponent<Button>().interactable = false;
        }
        else
        {
          useCoinInsteadOfVideoButton.GetComponent<Button>().interactable = true;

        }
        
      }else
      {
        useCoinInsteadOfVideoButton.SetActive(false);
        videoHintButton.gameObject.SetActive(true);
        // While free hints remain, the video button needs both a ready ad and canUseVideo. This
        // overrides the plain canUseVideo assignment above, and the label turns grey through
        // videoHintDisabledColor when the button is off.
        if (VideoAdManager.instance.isVideoAdReady() && canUseVideo)
        {
          videoHintButton.interactable = true;
          videoHintButton.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        }
        else
        {
          videoHintButton.interactable = false;
          videoHintButton.transform.GetChild(0).GetComponent<Text>().color = videoHintDisabledColor;
        }


        // Requests an ad early so that one may be ready the next time the box opens.
        if (!VideoAdManager.instance.isVideoAdReady())
        {
          VideoAdManager.instance.requestVideoAd("YOUR_VIDEO_AD_ZONE_ID");
        }

      }
    
  }


  /// <summary>
  /// A level that has already been rewarded goes straight on to the next level or the menu.
  /// Otherwise the gameplay top bar is swapped for the level-done top bar, and the reward flow
  /// continues from there.
  /// </summary>
  public void goToNextLevel()
  {
    if (GameManager.instance.getIsCurrentLevelRewarded())
    { goToMainMenuOrNextLevelAfterGivingCoinAnimation();
      return;
    }

    gameLevelManagerIns.upHolder.SetActive(false);

    gameLevelManagerIns.upHolderOfLevelDone.SetActive(true);

  }

  public void goToNextLevelClickedInTutorial()
  {
    GameAnalyticsScript.instance.tutorialEvent("next_level_clicked");
    // Same as goToNextLevel, except that the check uses isLevelRewardedBefore and a tutorial
    // analytics event is sent first.
    if (GameManager.instance.isLevelRewardedBefore())
    {  goToMainMenuOrNextLevelAfterGivingCoinAnimation();
      return;
    }

    gameLevelManagerIns.upHolder.SetActive(false);

    gameLevelManagerIns.upHolderOfLevelDone.SetActive(true);

  }
  
  
  /// <summary>
  /// Each trigger code is replaced by the code of the level that follows it in the same pack. For
  /// example, if code 17 is the third level of a pack, the fourth level's code becomes
  /// firstLevelCodeToShow. When the trigger is the last level of its pack or is not found, the
  /// default stays the trigger code itself, and a later match in another pack overwrites an earlier
  /// one.
  /// </summary>
  public bool showRateUsIfNeeded()
  {
    int firstTriggerLevelCode = 17 ,secondTriggerLevelCode = 29 , firstLevelCodeToShow = 17 , secondLevelCodeToShow = 29;
    
    foreach (Pack pack in GameManager.instance.game.packs)
    {
      for (int i = 0; i < pack.levels.Count; i++)
      {
        if(pack.levels[i].levelCode == firstTriggerLevelCode && i + 1 < pack.levels.Count)
          firstLevelCodeToShow = pack.levels[i+1].levelCode;
      }
    }
    
    foreach (Pack pack in GameManager.instance.game.packs)
    {
      for (int i = 0; i < pack.levels.Count; i++)
      {
        if(pack.levels[i].levelCode == secondTriggerLevelCode && i + 1 < pack.levels.Count)
          secondLevelCodeToShow = pack.levels[i+1].levelCode;
      }
    }
    
    
    
    // Shows the prompt when the current level matches either computed code, or when this is pack 1
    // with level counter 1. It returns true only when the prompt was shown.
    if(GameManager.instance.getCurrentLevelCode()==firstLevelCodeToShow ||
       GameManager.instance.getCurrentLevelCode()==secondLevelCodeToShow||
       (GameManager.instance.getCurrentPack() == 1 &&GameManager.instance.getCurrentLevelCounter()== 1))
    {
      GameManager.instance.showRateUsPanel(GameManager.instance.getCurrentLevelCode());
      return true;
    }
    else
    {
      return false;
    }
  }
  
  
  /// <summary>
  /// Skips the current level for the skip price. The coin check runs even when the level was
  /// rewarded before, but coins are taken and analytics sent only when it was not. The level is
  /// then opened, and the menu loads if the pack is now complete; otherwise the gameplay scene
  /// reloads with the next level.
  /// </summary>
  public void gotToNextLevelPressed()
  {
    if (!GameManager.instance.hasEnoughCoin(EconomyInitializer.instance.currentHintPack.skipLevelCost))
    {
     notEnoughCoinsPanel.SetActive(true);
     return; 
    }

    if (!GameManager.instance.isLevelRewardedBefore())
    {
      GameAnalyticsScript.instance.levelSkipped();
    
      GameAnalyticsScript.instance.coinSpentOnHint(EconomyInitializer.instance.currentHintPack.skipLevelCost,Constants.resourceItemTypeSkipLevel);

      MyAnalyticsManager.instance.addPlayerHintUse(EconomyInitializer.instance.currentHintPack.skipLevelCost,"skipLevel");
      
      GameManager.instance.getStoreInstance().takeCoins(EconomyInitializer.instance.currentHintPack.skipLevelCost);

    }

    GameManager.instance.goToNextLevel(LevelState.OPEN);

    if (GameManager.instance.checkIfPackIsCompleted())
      SceneManager.LoadScene(Constants.scene_menu);
    else
    {
      SceneManager.LoadScene(Constants.scene_gamePlay);
    }
  }

  /// <summary>
  /// Does nothing unless an ad is ready. The hint box is closed, then the ad plays. The reveal runs
  /// on a fixed 0.8 s timer started just before showAd, not from an ad result callback.
  /// </summary>
  public void freeHintPressed()
  {
    if (VideoAdManager.instance.isVideoAdReady())
    {
      showOrHideHints();
      StartCoroutine(showFirstPieceIE());
      VideoAdManager.instance.showAd();
    }
  }


  /// <summary>
  /// After the delay it reveals the piece, asks for the next ad and marks the current one as used,
  /// so isVideoAdReady stays false until a new one loads.
  /// </summary>
  public IEnumerator showFirstPieceIE()
  {
    yield return new WaitForSeconds(0.8f);
    showFirstPieceAfterWatchingVideo();
    VideoAdManager.instance.requestVideoAd("YOUR_VIDEO_AD_ZONE_ID");
    VideoAdManager.instance.setIsVideoAdReady(false);
  }
  
  
  public void showFirstPieceAfterWatchingVideo()
  {
    HintHandler hintHandlerIns = HintHandler.getInstace();

    // Returns null when there is nothing to hint. In that case no counter changes and no boxes
    // appear.
    Hint hint =  hintHandlerIns .getVideoHint(GameManager.instance.getCurrentLevel().levelAnswers,gameLevelManagerIns.getBlocks());

    if (hint == null)
      return;

    hint.useHint();
    
    
    // The order matters: createBoxesForHintBlocks fills each HintBlock's HintBlockTransform, which
    // colorizeBlocks then uses as the starting point for the lights. setHintBlocks shows the newly
    // created children.
    createBoxesForHintBlocks(hint.HintBlockGroupList);
    hintBlocksPlaceAnimator.gameObject.SetActive(true);
    hintBlocksPlaceAnimator.Play("bringInHintBlocksPlace");
    
    StartCoroutine(colorizeBlocks(hint.HintBlockGroupList));

    setHintBlocks();

    // The true argument records a video-based use; coinInsteadOfVideoPressed passes false for the
    // paid path.
    EconomyInitializer.instance.videoHint.hintUsed(true);
    
    MyAnalyticsManager.instance.addPlayerHintUse(0,"firstPieceVideo");

  } 
  
  
  /// <summary>
  /// Buys the first-piece hint with coins once free video hints are used up. The coin check runs
  /// before the box closes. Coins are taken only after a non-null hint is found, so an empty hint
  /// leaves the box closed and charges nothing.
  /// </summary>
  public void coinInsteadOfVideoPressed()
  {
    if (!GameManager.instance.hasEnoughCoin(EconomyInitializer.instance.currentHintPack.videoHintPrice))
    {
      notEnoughCoinsPanel.SetActive(true);
      return; 
    }
    showOrHideHints();
    
    HintHandler hintHandlerIns = HintHandler.getInstace();

    Hint hint =  hintHandlerIns .getVideoHint(GameManager.instance.getCurrentLevel().levelAnswers,gameLevelManagerIns.getBlocks());

    if (hint == null)
      return;
    
    GameManager.instance.getStoreInstance().takeCoins(EconomyInitializer.instance.currentHintPack.videoHintPrice);
    
    hint.useCoinHintInsteadOfVideo();
    
    createBoxesForHintBlocks(hint.HintBlockGroupList);
    hintBlocksPlaceAnimator.gameObject.SetActive(true);
    hintBlocksPlaceAnimator.Play("bringInHintBlocksPlace");
    
    StartCoroutine(colorizeBlocks(hint.HintBlockGroupList));

    setHintBlocks();

    EconomyInitializer.instance.videoHint.hintUsed(false);
    
    MyAnalyticsManager.instance.addPlayerHintUse(EconomyInitializer.instance.currentHintPack.videoHintPrice,"firstPieceCoin");

    GameAnalyticsScript.instance.coinSpentOnHint(EconomyInitializer.instance.currentHintPack.videoHintPrice,Constants.resourceItemTypeVideoCoin);
    
  }

  /// <param name="found">the answer that have been found</param>
  public void removeHintFromScreen(Answer found)
  {
    // Hint boxes are removed only when the found answer is the hinted one. The hinted block list
    // is reset in every case, which ends any highlight tied to it.
    if (HintHandler.getInstace().isFoundAnswerEqualToHintedAnswer(found))
    {
      hintBlocksPlaceAnimator.Play("bringOutHintBlocksPlace");

      foreach (Transform child in hintsPlaceTransform)
      {
        // Destroy is deferred to the end of the frame, so these children still exist for the rest
        // of this frame.
        Destroy(child.gameObject);
      }

    }
      hintedBlocks = new List<Block>();

  }

  /// <summary>
  /// Reveals an answer for the coin price. Unlike the first-piece path, the hint is used and shown
  /// first, and the coins are taken afterwards.
  /// </summary>
  public void showAnAnswerPressed()
  {
    if (!GameManager.instance.hasEnoughCoin(EconomyInitializer.instance.currentHintPack.coinHintPrice))
    {
      notEnoughCoinsPanel.SetActive(true);
      return; 
    }

     showOrHideHints();
    
    HintHandler hintHandlerIns = HintHandler.getInstace();
    
    Hint hint = hintHandlerIns .getCointHint(GameManager.instance.getCurrentLevel().levelAnswers,gameLevelManagerIns.getBlocks());
    
   
    
    hint.useHint();
    
    createBoxesForHintBlocks(hint.HintBlockGroupList);
    
    hintBlocksPlaceAnimator.gameObject.SetActive(true);
    
    hintBlocksPlaceAnimator.Play("bringInHintBlocksPlace");
    
    
        StartCoroutine(colorizeBlocks(hint.HintBlockGroupList));
        
        setHintBlocks();

        GameManager.instance.getStoreInstance().takeCoins(EconomyInitializer.instance.currentHintPack.coinHintPrice);
        
        GameAnalyticsScript.instance.coinSpentOnHint(EconomyInitializer.instance.currentHintPack.coinHintPrice,Constants.resourceItemTypeRevealAnswer);
        
        MyAnalyticsManager.instance.addPlayerHintUse(EconomyInitializer.instance.currentHintPack.coinHintPrice,"revealAnswer");
    
  }

  /// <summary>
  /// Shows every child under hintsPlaceTransform, so it must run after createBoxesForHintBlocks has
  /// added the new boxes.
  /// </summary>
  private void setHintBlocks()
  {
    foreach (Transform trans in hintsPlaceTransform)
    {
      trans.gameObject.GetComponent<HintBlock>().showHintBlock();
    }
  }
    
  
  /// <summary>
  /// Places one box per hint block from right to left. The start is x = (count*49)/2 - 24 + 3*count
  /// in integer math; for 3 blocks that is 147/2 = 73, then 73 - 24 + 9 = 58. Each box moves the
  /// next one left by its own width plus 1, and each group adds a further 10 gap.
  /// </summary>
  private List<GameObject> createBoxesForHintBlocks(List<HintBlockGroup> hintBlockGroupList)
  {
    List<GameObject> hintBlocks = new List<GameObject>();
    
    int countOfBlocks = 0;
    foreach (HintBlockGroup hintBlockGroup in hintBlockGroupList)
    {
    countOfBlocks += hintBlockGroup.HintBlocks.Count;
    }

    float xPos = (countOfBlocks*49)/2 -24 + 3*countOfBlocks;

    foreach (HintBlockGroup hintBlockGroup in hintBlockGroupList)
    {
      foreach (HintBlock hintBlock in hintBlockGroup.HintBlocks)
      {
        GameObject hintBlockGoIns = Instantiate(hintBlockPrefab, hintsPlaceTransform);
        
        hintBlockGoIns.name = "hint block "+hintBlock.BlockCode;

        hintBlockGoIns.GetComponent<RectTransform>().anchoredPosition = new Vector3(xPos, 3.4f, 0);
        
        float width = hintBlockGoIns.GetComponent<RectTransform>().rect.width;

        xPos -= width + 1;

        hintBlockGoIns.GetComponent<HintBlock>().Sprite = hintBlock.Sprite;
        
        hintBlockGoIns.GetComponent<HintBlock>().BlockCode = hintBlock.BlockCode;
        
        hintBlockGoIns.GetComponent<HintBlock>().Color = new Color32(251 ,174 ,23,255);
        
        hintBlockGoIns.GetComponent<HintBlock>().HintBlockGroup = hintBlockGroup;

        // Writes the box's transform back into the hint data so colorizeBlocks knows where each
        // light starts.
        hintBlock.HintBlockTransform = hintBlockGoIns.transform;
        
        hintBlocks.Add(hintBlockGoIns);
      }
      xPos -= 10;
    }

    return hintBlocks;
  }


  /// <summary>
  /// For each group marked Show, it finds the board block with the same block code and sends a
  /// light from the hint box to that block. It waits 0.2 s only after a match, so the lights arrive
  /// one by one and unmatched codes add no delay.
  /// </summary>
  IEnumerator colorizeBlocks(List<HintBlockGroup> hintBlockGroupList)
  {
   
    
    List<Block> allBlocks = gameLevelManagerIns.getBlocks();
    
    hintedBlocks = new List<Block>();

    foreach (HintBlockGroup item in hintBlockGroupList)
    {
      if(!item.Show)
        continue;
      foreach (HintBlock hintBlock in item.HintBlocks)
      {
        Block block = allBlocks.Find(b => b.alphabetBlock.blockCode == hintBlock.BlockCode);

        if (block != null)
        {
          hintedBlocks.Add(block);

          GameObject hintLight = Instantiate(hintLightPrefab);

          hintLight.GetComponent<HintLightScript>().moveHintLightToBlock(block, hintBlock.HintBlockTransform.position,block.transform.position);
          
          yield return new WaitForSeconds(0.2f);
        }
      }
    }
  }

  /// <summary>
  /// true opens the pause menu and freezes the blocks; false closes it and lets them move again.
  /// </summary>
  public void pauseMenuResumePressed(bool f)
  {
    GameLevelManager.shouldBlocksMove = !f;
    pauseMenuPanel.SetActive(f);
  }

  public void pauseMenuRestartPressed()
  {
    
    // Clears the saved last-level state before reloading, so the level restarts from scratch.
    LastLevelManager.instance.clearLastLevel();
    SceneManager.LoadScene(Constants.scene_gamePlay);
  } 

  public void pauseMenuGotoNextLevelPressed()
  {
     gotToNextLevelPressed();
  }

  /// <summary>
  /// Daily levels return to the main menu scene; normal levels return to the levels scene.
  /// </summary>
  public void pauseMenuMainMenuPressed()
  {
    if (GameManager.instance.getPlayingLevelType() == LevelType.DAILY)
    {
      SceneManager.LoadScene(Constants.scene_menu);
    }
    else
    {
      SceneManager.LoadScene(Constants.scene_levels);
    }
  }

  public void goToShopPressedInNotEnoughCoin()
  {
    MyAnalyticsManager.instance.shopOpened("popup");
    GetComponent<UIManager_Base>().shopPanel.SetActive(true);
    GameLevelManager.shouldBlocksMove = false;
  }
  
  /// <summary>
  /// Ignored once the level-won panel is up. Otherwise it moves the canvas to the "GameplayUI"
  /// sorting layer, logs where the shop was opened from, and freezes the blocks.
  /// </summary>
  public void goToShopPressedInGame()
  {

    if (youWonLevelPanel.activeSelf)
    {
      return;
    }
    
    gameLevelManagerIns.canvas.sortingLayerName = "GameplayUI";
    MyAnalyticsManager.instance.shopOpened("inGame");
    GetComponent<UIManager_Base>().shopPanel.SetActive(true);
    
    GameLevelManager.shouldBlocksMove = false;
  }
  
  /// <summary>
  /// Unfreezes the blocks unless the level-won panel is showing. In that case the canvas goes back
  /// to the "Default" sorting layer and the blocks stay frozen.
  /// </summary>
  public void closeShop()
  {
    GameLevelManager.shouldBlocksMove = true;
    if (youWonLevelPanel.activeSelf)
    {
      gameLevelManagerIns.canvas.sortingLayerName = "Default";
      GameLevelManager.shouldBlocksMove = false;
    }

    GetComponent<UIManager_Base>().shopPanel.SetActive(false);
  }

  public void cancelPressedInNotEnoughCoin()
  {
    notEnoughCoinsPanel.SetActive(false);
  }

  public void cluePreviewClicked()
  {
    gameLevelManagerIns.cluePreviewClicked();
  }

  
  
  /// <summary>
  /// The coin display is told to hold its value before the coins are added; mainMenuClickedInDaily
  /// clears this flag again.
  /// </summary>
  public void giveCoins(int amount)
  {
    CoinsAmount.setDontUpdateCoinsAmount(true);
    
    GameManager.instance.getStoreInstance().giveCoins(amount);

  }

  public void showWrongPlacementTutorialIfNeeded()
  {
    StartCoroutine(showWrongPlacementTutorialIfNeededIE());
  }
  
  /// <summary>
  /// After a 0.7 s delay the panel shows when the key is missing (it is created as 0) or is still
  /// 0. It freezes the blocks and the camera until OK is pressed.
  /// </summary>
  IEnumerator showWrongPlacementTutorialIfNeededIE()
  {
    yield return new WaitForSeconds(0.7f);
    if (!PlayerPrefs.HasKey("wrongPlacementTut"))
    {
      PlayerPrefs.SetInt("wrongPlacementTut",0);
      wrongPlacementPanelTut.SetActive(true);
      GameLevelManager.shouldBlocksMove = false;
      GameLevelManager.moveCamera = false;
      GameAnalyticsScript.instance.wrongPlacementTutorialShowed();
    }else if (PlayerPrefs.GetInt("wrongPlacementTut") == 0)
    {
      wrongPlacementPanelTut.SetActive(true);
      GameLevelManager.shouldBlocksMove = false;
      GameLevelManager.moveCamera = false;
      GameAnalyticsScript.instance.wrongPlacementTutorialShowed();
    }
  }

  /// <summary>
  /// Raises the stored count from 0 to 1 and saves, so the tutorial is never shown again. It also
  /// releases the blocks and the camera.
  /// </summary>
  public void wrongPlacementTutOkClicked()
  {
    GameLevelManager.shouldBlocksMove = true;
    GameLevelManager.moveCamera = true;
    wrongPlacementPanelTut.SetActive(false);
    PlayerPrefs.SetInt("wrongPlacementTut",PlayerPrefs.GetInt("wrongPlacementTut")+1);
    PlayerPrefs.Save();
    GameAnalyticsScript.instance.wrongPlacementTutorialOkClicked();
  }


  public void mainMenuClickedInDaily()
  {
    CoinsAmount.setDontUpdateCoinsAmount(false);
    SceneManager.LoadScene(Constants.scene_menu);
  }
    
  
  
  
  
  
  
  
  #region REWARD STUFF

  /// <summary>
  /// Daily levels and completed packs both go to the main menu; any other case reloads the gameplay
  /// scene for the next level.
  /// </summary>
  public void goToMainMenuOrNextLevelAfterGivingCoinAnimation()
  {
    if (GameManager.instance.getPlayingLevelType() == LevelType.DAILY)
    {
      SceneManager.LoadScene(Constants.scene_menu);
    }
    else
    {
      if (GameManager.instance.checkIfPackIsCompleted())
        SceneManager.LoadScene(Constants.scene_menu);
      else
      {
        SceneManager.LoadScene(Constants.scene_gamePlay);
      }
    }
  }

  
  
  
  #endregion

  #region encouraging Stuff

  [Header("encouragement")]
  public Sprite[] encouragingSprites;

  public Image encouragingImage;

  /// <summary>
  /// The int overload of Random.Range excludes the upper bound, so the index always falls within
  /// the sprite array.
  /// </summary>
  public IEnumerator showEncouraging()
  {
    yield return new WaitForSeconds(0.5f);
    int rand = UnityEngine.Random.Range(0,encouragingSprites.Length);
    encouragingImage.sprite = encouragingSprites[rand];
    encouragingImage.gameObject.SetActive(true);
  }

  #endregion

  #region Setting Music Sfx
   [Header("music and sfx setting")]
   
   public Sprite musicOnSprite;
    public Sprite musicOffSprite;
    
    public Image musicImageNormal;
    public Image musicImageDaily;
    
    
    public Sprite sfxOnSprite;
    public Sprite sfxOffSprite;
    
    public Image sfxImageNormal;
    public Image sfxImageDaily;
    
    /// <summary>
    /// Flips the stored setting first, then redraws the icons from the new value.
    /// </summary>
    public void musicClickedInSetting()
    {
      SettingManager.instance.switchMusic();
      setSettingButtons();

    }
    
    public void sfxClickedInSetting()
    {
      SettingManager.instance.switchSfx();
      setSettingButtons();

    }
    
    
    /// <summary>
    /// Each icon in both the normal and daily pause menus is set from the current setting, so the
    /// two menus always match.
    /// </summary>
    public void setSettingButtons()
    {
      if (SettingManager.instance.getSfx())
      {
        sfxImageNormal.sprite = sfxOnSprite;
        sfxImageDaily.sprite = sfxOnSprite;
      }else
      {
        sfxImageNormal.sprite = sfxOffSprite;
        sfxImageDaily.sprite = sfxOffSprite;
        
      }
    
      if (SettingManager.instance.getMusic())
      {
        musicImageNormal.sprite =  musicOnSprite;
        musicImageDaily.sprite =  musicOnSprite;
      }else
      {
        musicImageNormal.sprite = musicOffSprite;
        musicImageDaily.sprite = musicOffSprite;
      }
    }

   #endregion



}
