/*
 * Runs one word-puzzle level: it builds a letter block for each answer piece, lets the player drag
 * whole attached groups, and checks the grid for answers laid out in their direction. Start
 * prepares encouragement thresholds and the clue preview. cluePreviewClicked or
 * tutorialCreateBlocks then fills allBlocks and sizes colliders, and a coroutine links blocks,
 * quietly re-detects answers already in place and flashes the groups. Each release in
 * moveAllBlocksAttachedToBlock pushes the group off any overlap, saves positions and calls
 * checkAnswers. checkAnswers merges found answers into one attach group, refits the camera, and
 * pays and advances once the level is complete. Almost every method reads the allBlocks list, so
 * block creation must run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameLevelManager : MonoBehaviour
{
    public int ss = 0;
    [HideInInspector]
    public UiManager_MainScene uiManagerMainSceneIns;
    public GameObject blockPrefab;
    public GameObject blocksPlace;
    public GameObject cluePreviewPanel;
    public HintButtonScript hintButtonScriptIns;
    public UnityEngine.UI.Image cluePreviewCard;
    public Sprite cluePreviewCardSpriteForDaily;
    public GameObject upHolder;
    public GameObject upHolderOfLevelDone;
    public Canvas canvas;

    /// <summary>
    /// Every Block in the scene, gathered by createLevelBlocks with FindObjectsOfType. It stays
    /// null until then, which is why the camera fitters check for null and empty.
    /// </summary>
    private List<Block> allBlocks;
    /// <summary>
    /// The group moved by the latest moveAllBlocksAttachedToBlock call; each call overwrites it.
    /// </summary>
    private List<Block> attachedBlocks;

    /// <summary>
    /// Counts overlap retries within one release so findProperVector3 can pick a growing offset; it
    /// returns to zero once the group lands on free cells.
    /// </summary>
    private int properPlaceToReleaseCounter = 0;
    public static bool moveCamera = false;

    /// <summary>
    /// Static so other scripts can read it; set true when the clue preview is dismissed and false
    /// when the level is won.
    /// </summary>
    public static bool shouldBlocksMove;
    /// <summary>
    /// Keeps the pick-up sound to one play per drag; cleared on release.
    /// </summary>
    public static bool pickBlockSounded;
    SarenakhGame game;
    [HideInInspector]
    public int collidersSet = 0;
    /// <summary>
    /// Public and assigned outside this file; getRightAnswerWrongPieces returns null while it is
    /// null.
    /// </summary>
    public Block pickedBlock;
    /// <summary>
    /// Found-answer counts at which an encouragement is shown; filled once in Start.
    /// </summary>
    List<int> encouragingList;
    /// <summary>
    /// Encouragement thresholds depend on the current level's answer count, so the level must
    /// already be chosen before Start. Blocks are not created here; that waits for the clue preview
    /// click or the tutorial.
    /// </summary>
    void Start()
    {
        createListOfEncouragings();
        HintBlocksPlace.isOn = false;


        game = LevelsRepo.instance.currentGame;
        uiManagerMainSceneIns = FindObjectOfType<UiManager_MainScene>();

        moveCamera = true;
        blocksPlace = GameObject.Find("BlocksPlace");
        if (!GameManager.instance.isTutorialBeingPlayed())
            cluePreviewPanel.SetActive(true);
        MyAnalyticsManager.instance.updatePlayerCoins();
        changeCluePreviewIfDaily();

        GameManager.instance.saveLastLevel();

    }





    /// <summary>
    /// Daily levels show a different preview card, hide the level number and centre the clue text.
    /// </summary>
    void changeCluePreviewIfDaily()
    {
        if (GameManager.instance.getPlayingLevelType() == LevelType.DAILY)
        {
            cluePreviewCard.sprite = cluePreviewCardSpriteForDaily;
            uiManagerMainSceneIns.levelNumberText.gameObject.SetActive(false);
            uiManagerMainSceneIns.cluePreviewText.alignment = TextAnchor.MiddleCenter;
        }
    }
    /// <summary>
    /// Builds the blocks and then sizes their colliders, which works because createLevelBlocks
    /// fills allBlocks synchronously. The rewarded flag is set true and then reset to false only
    /// for a level never rewarded before, so it ends equal to isLevelRewardedBefore(). Start
    /// analytics fire only in that first-time case.
    /// </summary>
    public void cluePreviewClicked()
    {
        shouldBlocksMove = true;
        cluePreviewPanel.SetActive(false);
        createLevelBlocks();
        GameManager.instance.setIsCurrentLevelRewarded(true);
        if (!GameManager.instance.isLevelRewardedBefore())
        {
            GameManager.instance.setIsCurrentLevelRewarded(false);
            GameAnalyticsScript.instance.levelStarted();
            MyAnalyticsManager.instance.addLevelTimesStarted();
        }
        collidersSet = 0;
        setBlocksColliders();

    }
    /// <summary>
    /// Tutorial entry point: it does not hide the preview panel or touch the rewarded flag, and it
    /// always sends start analytics.
    /// </summary>
    public void tutorialCreateBlocks()
    {
        createLevelBlocks();

        GameAnalyticsScript.instance.levelStarted();
        MyAnalyticsManager.instance.addLevelTimesStarted();
        collidersSet = 0;
        setBlocksColliders();
    }

    /// <summary>
    /// newPosition is an offset added to each block's current position, and every block sharing the
    /// dragged block's attachCode moves by it. While dragging, the group sits on the PickedBlock
    /// layer. On release it returns to Block, and the game either resolves an overlap or saves the
    /// layout and checks answers. attachCodeForTut is passed through to checkAnswers.
    /// </summary>
    public void moveAllBlocksAttachedToBlock(Block block, Vector3 newPosition, bool blockReleased, int attachCodeForTut = -1)
    {
        attachedBlocks = getListOfBlocksAttachedToBlock(block);

        setAttachedBlocksSortingLayer(attachedBlocks, "PickedBlock");

        foreach (Block b in attachedBlocks)
        {
            b.moveBlock(b.getBlockPosition() + newPosition, blockReleased);

        }
        if (blockReleased)
        {
            pickBlockSounded = false;
            SoundEffectManager.instance.playPutBlock();
            setAttachedBlocksSortingLayer(attachedBlocks, "Block");

            // If any moved block shares an exact position with a block of another blockCode, the
            // whole group moves again by the next retry offset, recursively, until it reaches free
            // cells.
            if (areBlocksOnEachOther(attachedBlocks))
            {
                properPlaceToReleaseCounter++;
                moveAllBlocksAttachedToBlock(block, findProperVector3(), true);
            }
            else
            {
                // No overlap, so the retry counter resets and the letters of every answer are
                // handed to saveLastLevel before answers are checked.
                properPlaceToReleaseCounter = 0;
                List<AlphabetBlock> savedAlphabetBlocks = new List<AlphabetBlock>();
                foreach (Answer a in GameManager.instance.getCurrentLevel().levelAnswers)
                {
                    savedAlphabetBlocks.AddRange(a.alphabetBlocks);
                }
                GameManager.instance.saveLastLevel(savedAlphabetBlocks);
                checkAnswers(attachCodeForTut);
            }
        }
        else
        if (!pickBlockSounded)
        {
            SoundEffectManager.instance.playpickBlock();
            pickBlockSounded = true;
        }
    }
    public void setBlocksColliders()
    {
        foreach (Block b in allBlocks)
        {
            setBlockCollider(b);
        }
    }

    /// <summary>
    /// Sizes one block's BoxCollider2D from its eight grid neighbours, rounding positions to
    /// integers. Only a neighbour with a different attachCode limits growth; blocks in the same
    /// group never do. The collider starts at 1.1 by 1.1 and centred. Each side grows by 0.4, with
    /// its centre shifted 0.3 toward that side, when none of the three cells on that side holds a
    /// foreign block. A block with no foreign neighbours ends at 1.9 by 1.9 with offset (0,0). One
    /// with a foreign block only directly above ends at (1.9, 1.5) with offset (0, -0.3).
    /// </summary>
    void setBlockCollider(Block b)
    {
        // With n blocks, one pass after a reset sees counts 0 to n-1, so this early return only
        // triggers after more than n+1 calls without a reset.
        if (collidersSet > allBlocks.Count)
            return;
        collidersSet++;
        BoxCollider2D bc = b.GetComponent<BoxCollider2D>();
        bool isTopBlockInDifferentAnswerExist = false;
        Block topBlock = allBlocks.Find(a => Mathf.RoundToInt(a.alphabetBlock.position.x) == Mathf.RoundToInt(b.alphabetBlock.position.x) && Mathf.RoundToInt(a.alphabetBlock.position.y) == Mathf.RoundToInt(b.alphabetBlock.position.y + 1));
        if (topBlock != null && topBlock.alphabetBlock.attachCode != b.alphabetBlock.attachCode)
        {
            isTopBlockInDifferentAnswerExist = true;
        }

        bool isBottomBlockInDifferentAnswerExist = false;
        Block bottomBlock = allBlocks.Find(a => Mathf.RoundToInt(a.alphabetBlock.position.x) == Mathf.RoundToInt(b.alphabetBlock.position.x) && Mathf.RoundToInt(a.alphabetBlock.position.y) == Mathf.RoundToInt(b.alphabetBlock.position.y - 1));
        if (bottomBlock != null && bottomBlock.alphabetBlock.attachCode != b.alphabetBlock.attachCode)
        {
            isBottomBlockInDifferentAnswerExist = true;
        }

        bool isLeftBlockInDifferentAnswerExist = false;
        Block leftBlock = allBlocks.Find(a => Mathf.RoundToInt(a.alphabetBlock.position.x) == Mathf.RoundToInt(b.alphabetBlock.position.x - 1) && Mathf.RoundToInt(a.alphabetBlock.position.y) == Mathf.RoundToInt(b.alphabetBlock.position.y));
        if (leftBlock != null && leftBlock.alphabetBlock.attachCode != b.alphabetBlock.attachCode)
        {
            isLeftBlockInDifferentAnswerExist = true;
        }

        bool isRightBlockInDifferentAnswerExist = false;
        Block rightBlock = allBlocks.Find(a => Mathf.RoundToInt(a.alphabetBlock.position.x) == Mathf.RoundToInt(b.alphabetBlock.position.x + 1) && Mathf.RoundToInt(a.alphabetBlock.position.y) == Mathf.RoundToInt(b.alphabetBlock.position.y));
        if (rightBlock != null && rightBlock.alphabetBlock.attachCode != b.alphabetBlock.attachCode)
        {
            isRightBlockInDifferentAnswerExist = true;
        }




        bool isRightTopBlockInDifferentAnswerExist = false;
        Block rightTopBlock = allBlocks.Find(a => Mathf.RoundToInt(a.alphabetBlock.position.x) == Mathf.RoundToInt(b.alphabetBlock.position.x + 1) && Mathf.RoundToInt(a.alphabetBlock.position.y) == Mathf.RoundToInt(b.alphabetBlock.position.y + 1));
        if (rightTopBlock != null && rightTopBlock.alphabetBlock.attachCode != b.alphabetBlock.attachCode)
        {
            isRightTopBlockInDifferentAnswerExist = true;
        }

        bool isRightBottomBlockInDifferentAnswerExist = false;
        Block rightBottomBlock = allBlocks.Find(a => Mathf.RoundToInt(a.alphabetBlock.position.x) == Mathf.RoundToInt(b.alphabetBlock.position.x + 1) && Mathf.RoundToInt(a.alphabetBlock.position.y) == Mathf.RoundToInt(b.alphabetBlock.position.y - 1));
        if (rightBottomBlock != null && rightBottomBlock.alphabetBlock.attachCode != b.alphabetBlock.attachCode)
        {
            isRightBottomBlockInDifferentAnswerExist = true;
        }

        bool isLeftTopBlockInDifferentAnswerExist = false;
        Block leftTopBlock = allBlocks.Find(a => Mathf.RoundToInt(a.alphabetBlock.position.x) == Mathf.RoundToInt(b.alphabetBlock.position.x - 1) && Mathf.RoundToInt(a.alphabetBlock.position.y) == Mathf.RoundToInt(b.alphabetBlock.position.y + 1));
        if (leftTopBlock != null && leftTopBlock.alphabetBlock.attachCode != b.alphabetBlock.attachCode)
        {
            isLeftTopBlockInDifferentAnswerExist = true;
        }
        bool isLeftBottomBlockInDifferentAnswerExist = false;
        Block leftBottomBlock = allBlocks.Find(a => Mathf.RoundToInt(a.alphabetBlock.position.x) == Mathf.RoundToInt(b.alphabetBlock.position.x - 1) && Mathf.RoundToInt(a.alphabetBlock.position.y) == Mathf.RoundToInt(b.alphabetBlock.position.y - 1));
        if (leftBottomBlock != null && leftBottomBlock.alphabetBlock.attachCode != b.alphabetBlock.attachCode)
        {
            isLeftBottomBlockInDifferentAnswerExist = true;
        }


        // Size and offset are reset before the additions, so repeated passes do not accumulate.
        bc.size = new Vector2(1.1f, 1.1f);
        bc.offset = new Vector2(0f, 0f);
        if (!isTopBlockInDifferentAnswerExist && !isLeftTopBlockInDifferentAnswerExist && !isRightTopBlockInDifferentAnswerExist)
        {
            // Growing one side alone moves that edge from 0.55 to 1.05 and pulls the opposite edge
            // in from -0.55 to -0.45.
            bc.size += new Vector2(0f, 0.4f);
            bc.offset += new Vector2(0f, 0.3f);
        }
        if (!isBottomBlockInDifferentAnswerExist && !isLeftBottomBlockInDifferentAnswerExist && !isRightBottomBlockInDifferentAnswerExist)
        {
            bc.size += new Vector2(0f, 0.4f);
            bc.offset += new Vector2(0f, -0.3f);
        }
        if (!isRightBlockInDifferentAnswerExist && !isRightBottomBlockInDifferentAnswerExist && !isRightTopBlockInDifferentAnswerExist)
        {
            bc.size += new Vector2(0.4f, 0f);
            bc.offset += new Vector2(0.3f, 0f);
        }
        if (!isLeftBlockInDifferentAnswerExist && !isLeftBottomBlockInDifferentAnswerExist && !isLeftTopBlockInDifferentAnswerExist)
        {
            bc.size += new Vector2(0.4f, 0f);
            bc.offset += new Vector2(-0.3f, 0f);
        }

    }
    /// <summary>
    /// Relies on the block prefab's child order. Children 1 to 4 and 6 are sprite renderers (6
    /// carries the letter sprite set in createLevelBlocks), 7 is toggled and 8 is a particle
    /// system. Only the exact name "PickedBlock" starts the particles and shows child 7; any other
    /// layer stops them and hides it.
    /// </summary>
    private void setAttachedBlocksSortingLayer(List<Block> blocks, string sortingLayer)
    {
        foreach (Block block in blocks)
        {
            block.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;

            block.gameObject.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;
            block.gameObject.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;
            block.gameObject.transform.GetChild(3).GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;
            block.gameObject.transform.GetChild(4).GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;

            block.gameObject.transform.GetChild(6).GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;

            if (sortingLayer.Equals("PickedBlock"))
            {
                if (!block.gameObject.transform.GetChild(8).GetComponent<ParticleSystem>().isPlaying)
                    block.gameObject.transform.GetChild(8).GetComponent<ParticleSystem>().Play();
                block.gameObject.transform.GetChild(7).gameObject.SetActive(true);
            }
            else
            {
                block.gameObject.transform.GetChild(8).GetComponent<ParticleSystem>().Stop();

                block.gameObject.transform.GetChild(7).gameObject.SetActive(false);
            }



        }
    }


    /// <summary>
    /// Direction cycles right, up, left, down by counter modulo 4, and the length is counter
    /// divided by 4 (integer). Retries 1 to 3 give zero offsets. Retries 4 to 7 move right, up,
    /// left and down by 1, which returns the group to where it started, and retry 8 begins the same
    /// loop with length 2. The offsets add up because each one is applied to the current position.
    /// </summary>
    Vector3 findProperVector3()
    {
        int x = properPlaceToReleaseCounter;
        Vector3 vector = Vector3.left;

        switch (x % 4)
        {
            case 0:
                {
                    vector = Vector3.right;
                    break;
                }
            case 1:
                {
                    vector = Vector3.up;
                    break;
                }
            case 2:
                {
                    vector = Vector3.left;
                    break;
                }
            case 3:
                {
                    vector = Vector3.down;
                    break;
                }
            default:
                {
                    vector = Vector3.left;
                    break;
                }
        }
        x = x / 4;
        return vector * x;
    }
    /// <summary>
    /// Uses exact Vector equality, with no rounding. A moved block also meets itself in allBlocks,
    /// but the equal blockCode excludes that pair.
    /// </summary>
    bool areBlocksOnEachOther(List<Block> blocksMoved)
    {

        foreach (var bMoved in blocksMoved)

            foreach (var b in allBlocks)
            {
                if (bMoved.alphabetBlock.position.Equals(b.alphabetBlock.position) && !bMoved.alphabetBlock.blockCode.Equals(b.alphabetBlock.blockCode))
                {
                    return true;
                }
            }
        return false;
    }

    /// <summary>
    /// A group is every block with the same attachCode, including the given block itself.
    /// </summary>
    public List<Block> getListOfBlocksAttachedToBlock(Block block)
    {
        return allBlocks.Where(x => x.alphabetBlock.attachCode == block.alphabetBlock.attachCode).ToList();
    }



    /// <summary>
    /// For each answer piece, the loop either instantiates a new block or reuses one already made.
    /// A piece whose blockCode is in alphabetBlocksIndexCreatedBefore is not instantiated again.
    /// Instead this answer's list entry is replaced by the AlphabetBlock of the existing Block with
    /// that code, so both answers then share one object.
    /// </summary>
    void createLevelBlocks()
    {
        List<AlphabetBlockHelper> savedAlphabetBlocks = GameManager.instance.getSavedAlphabetBlocks();
        for (int i = 0; i < GameManager.instance.getCurrentLevel().levelAnswers.Count; i++)
        {
            for (int pieceNum = 0; pieceNum < GameManager.instance.getCurrentLevel().levelAnswers[i].answer.Length; pieceNum++)
            {
                // isFound is reset inside the piece loop, so an answer whose answer string is
                // empty keeps its old value.
                GameManager.instance.getCurrentLevel().levelAnswers[i].isFound = false;
                if (!GameManager.instance.getCurrentLevel().levelAnswers[i].alphabetBlocksIndexCreatedBefore.Contains(GameManager.instance.getCurrentLevel().levelAnswers[i].alphabetBlocks[pieceNum].blockCode))
                {
                    GameObject newBlock = Instantiate(blockPrefab, blocksPlace.transform);
                    AlphabetBlock alphabetBlockOfNewBlock = GameManager.instance.getCurrentLevel().levelAnswers[i].alphabetBlocks[pieceNum];
                    alphabetBlockOfNewBlock.answer = GameManager.instance.getCurrentLevel().levelAnswers[i];
                    bool wasSaved;
                    // A saved position wins; without one the block uses initialPosition.
                    alphabetBlockOfNewBlock.position = getPositionFromSavedLevel(savedAlphabetBlocks, alphabetBlockOfNewBlock.blockCode, out wasSaved);
                    if (!wasSaved)
                    {
                        alphabetBlockOfNewBlock.position = alphabetBlockOfNewBlock.initialPosition;

                    }
                    // Groups always restart from initialAttachCode, even for saved layouts;
                    // attachBlocksIE re-merges any answers that are already placed correctly.
                    alphabetBlockOfNewBlock.attachCode = alphabetBlockOfNewBlock.initialAttachCode;
                    newBlock.name = alphabetBlockOfNewBlock.alphabet.code + "";
                    newBlock.transform.GetChild(6).gameObject.GetComponent<SpriteRenderer>().sprite = alphabetBlockOfNewBlock.alphabet.sprite;
                    newBlock.GetComponent<Block>().alphabetBlock = alphabetBlockOfNewBlock;
                    newBlock.GetComponent<Block>().setBlockPosition(alphabetBlockOfNewBlock.position, true);
                    newBlock.GetComponent<Block>().gameLevelManagerIns = this;
                    newBlock.transform.parent = blocksPlace.transform;
                }
                else
                {
                    GameManager.instance.getCurrentLevel().levelAnswers[i].alphabetBlocks[pieceNum] = findAlphabetBlock(GameManager.instance.getCurrentLevel().levelAnswers[i].alphabetBlocks[pieceNum].blockCode);
                }
            }
        }

        // Collects every Block in the scene, not only the ones instantiated in this call.
        allBlocks = FindObjectsOfType<Block>().ToList();

        fitCamera(false, true);
        StartCoroutine(attachBlocksIE());

    }

    /// <summary>
    /// Returns (0,0) with wasSaved false when the saved list is null or empty or has no entry with
    /// that blockCode.
    /// </summary>
    Vector2 getPositionFromSavedLevel(List<AlphabetBlockHelper> savedAlphabetBlocks, int blockCode, out bool wasSaved)
    {
        wasSaved = false;
        if (savedAlphabetBlocks == null || savedAlphabetBlocks.Count == 0)
        {
            return new Vector2(0, 0);
        }

        AlphabetBlockHelper alh = savedAlphabetBlocks.Find(aa => aa.blockCode == blockCode);
        if (alh == null)
            return new Vector2(0, 0);
        wasSaved = true;
        return new Vector3(alh.x, alh.y);
    }

    /// <summary>
    /// Waits until the end of the frame before linking sprites. The check then passes
    /// attachCodeForTut -1, so it returns at once during the tutorial, and doNotShowEncourage 1
    /// keeps pre-placed answers silent.
    /// </summary>
    IEnumerator attachBlocksIE()
    {
        yield return new WaitForEndOfFrame();
        attachBlocks();
        checkAnswers(-1, 1);

        StartCoroutine(flashBlocksOneByOne());


    }

    /// <summary>
    /// Searches the scene rather than the allBlocks field, which is not yet assigned when
    /// createLevelBlocks calls this. If no Block has the code, Find returns null and the member
    /// access throws.
    /// </summary>
    AlphabetBlock findAlphabetBlock(int alphabetBlockCode)
    {
        List<Block> allBlocks = FindObjectsOfType<Block>().ToList();
        return allBlocks.Find(b => b.alphabetBlock.blockCode == alphabetBlockCode).alphabetBlock;
    }

    /// <summary>
    /// The target code is the first letter's attachCode, or in the tutorial the current step's
    /// code. Every block anywhere whose code appears among the answer's letters takes the target,
    /// so whole groups merge. For example, letters drawn from groups 3 and 7 turn all blocks of
    /// groups 3 and 7 into group 3. An empty list throws at index 0.
    /// </summary>
    int attachAlphabetBlocks(List<AlphabetBlock> alphabetBlocks)
    {
        int attachCode = alphabetBlocks[0].attachCode;
        if (GameManager.instance.isTutorialBeingPlayed())
        {
            TutorialManager tutorialManagerIns = FindObjectOfType<TutorialManager>();
            attachCode = tutorialManagerIns.tuts[tutorialManagerIns.currentPlayingLight].attachCode;
        }

        List<int> attachCodesToBeChanged = new List<int>();
        foreach (AlphabetBlock a in alphabetBlocks)
        {
            if (!attachCodesToBeChanged.Contains(a.attachCode))
            {
                attachCodesToBeChanged.Add(a.attachCode);
            }
        }
        foreach (Block block in allBlocks)
        {
            if (attachCodesToBeChanged.Contains(block.alphabetBlock.attachCode))
            {
                block.alphabetBlock.attachCode = attachCode;
            }
        }
        return attachCode;
    }

    public void checkAnswers(int attachCodeForTut, int doNotShowEncourage = 0)
    {

        // In the tutorial, only a release with a real attach code that TutorialManager accepts
        // goes on to be checked.
        if (GameManager.instance.isTutorialBeingPlayed())
        {
            if (attachCodeForTut == -1)
            {
                return;
            }
            TutorialManager tutorialManagerIns = FindObjectOfType<TutorialManager>();
            if (!tutorialManagerIns.isCorrectBlockPickedUp(attachCodeForTut))
            {
                return;
            }
        }
        bool blockFoundFinely = false;

        for (int i = 0; i < GameManager.instance.getCurrentLevel().levelAnswers.Count; i++)
        {
            Answer answer = GameManager.instance.getCurrentLevel().levelAnswers[i];
            if (answer.isFound)
                continue;
            bool isBlockFoundFine = true;

            // Horizontal answers need each letter one cell right of the next, so they run toward
            // decreasing x. Vertical answers need each letter one cell above the next. A
            // one-letter answer skips the loop and counts as found.
            for (int j = 0; j < answer.alphabetBlocks.Count - 1; j++)
            {
                if (!isTwoAlphabetBlockNextToEachOther(answer.alphabetBlocks[j], answer.alphabetBlocks[j + 1], answer.direction))
                {
                    isBlockFoundFine = false;
                    break;
                }
            }
            if (isBlockFoundFine)
            {
                if (doNotShowEncourage == 0)
                {
                    // The found count is taken before this answer's isFound is set, so it excludes
                    // the current answer.
                    SoundEffectManager.instance.playAnswerFound(GameManager.instance.getCurrentLevel().levelAnswers.Where(ans => ans.isFound == true).Count());
                    if (showEncourageOrNot())
                    {

                        StartCoroutine(uiManagerMainSceneIns.showEncouraging());
                    }
                }
                blockFoundFinely = true;
                answer.isFound = true;

                attachAlphabetBlocks(answer.alphabetBlocks);
                attachBlocks();
                flashFoundAnswer(answer.alphabetBlocks);
                uiManagerMainSceneIns.removeHintFromScreen(answer);
                // The camera fit gets isLast only once every answer is found.
                if (!GameManager.instance.getCurrentLevel().levelAnswers.Exists(e => e.isFound == false))
                {
                    fitCamera(true);
                }
                else
                {
                    fitCamera();
                }

                if (!GameManager.instance.isTutorialBeingPlayed())
                {
                    hintButtonScriptIns.answerFoundOrHintClicked();
                }
            }
        }
        // Completion is decided by GameManager. In the tutorial this branch only sets the coin
        // amount and saves; showYouWonIntutorial handles the win screen.
        if (GameManager.instance.checkIfLevelIsCompleted())
        {
            CoinClaimScript.amount = EconomyInitializer.instance.currentHintPack.levelSolvePrize;
            if (!GameManager.instance.isTutorialBeingPlayed())
            {
                hintButtonScriptIns.playHintButtonOut();
                SoundEffectManager.instance.playLevelDoneSound();
                uiManagerMainSceneIns.youWonLevelPanel.SetActive(true);
                canvas.sortingLayerName = "Default";
                uiManagerMainSceneIns.backButton.SetActive(false);
                shouldBlocksMove = false;
                LastLevelManager.instance.clearLastLevel();
                if (GameManager.instance.getPlayingLevelType() == LevelType.DAILY)
                {
                    uiManagerMainSceneIns.nextLevelButton.SetActive(false);
                    uiManagerMainSceneIns.mainMenuButton.SetActive(true);
                    DailyShuffleManager.instance.addDailySolvedLevel(GameManager.instance.getCurrentLevelCode());
                }
                LevelDoneScript.isLevelNotRewarded = !GameManager.instance.isLevelRewardedBefore();
                // Coins and completion analytics are given only the first time a level is solved.
                if (!GameManager.instance.isLevelRewardedBefore())
                {
                    GameManager.instance.addRewardedLevel();
                    uiManagerMainSceneIns.giveCoins(EconomyInitializer.instance.currentHintPack.levelSolvePrize);
                    GameAnalyticsScript.instance.levelCompleted();
                    MyAnalyticsManager.instance.addLevelTimesSolved();
                    GameAnalyticsScript.instance.coinRecievedOnLevelSolve(EconomyInitializer.instance.currentHintPack.levelSolvePrize);
                }

                GameManager.instance.goToNextLevel(LevelState.SOLVED);
                if(EconomyInitializer.instance.videoHint!=null)
                EconomyInitializer.instance.videoHint.deleteDataAfterSolve();


            }
            GameManager.instance.saveLastLevel();
        }
        else
        if (!blockFoundFinely)
        {
            List<Block> rightAnswerWrongPieces = getRightAnswerWrongPieces(allBlocks, GameManager.instance.getCurrentLevel().levelAnswers);
            if (rightAnswerWrongPieces != null && rightAnswerWrongPieces.Count > 0)
            {
                uiManagerMainSceneIns.showWrongPlacementTutorialIfNeeded();
                foreach (Block b in rightAnswerWrongPieces)
                {
                    b.playWrongPlacement();
                    SoundEffectManager.instance.playWrongAlpbabet();
                }
            }
        }
    }

    /// <summary>
    /// Picks one to three thresholds, each a fraction of the answer count plus 0 or 1 (Random.Range
    /// with ints excludes the max). With 4 answers it gives {2} or {3}. With 7 answers it gives 2
    /// or 3 and 4 or 5. With 12 answers it gives 3, 6 and 9, each possibly one higher.
    /// </summary>
    void createListOfEncouragings()
    {
        int answersCount = GameManager.instance.getCurrentLevel().levelAnswers.Count;
        encouragingList = new List<int>();
        if (answersCount <= 5)
        {
            int rand = Random.Range(0, 2);
            encouragingList.Add(answersCount / 2 + rand);
        }
        else
        if (answersCount <= 8)
        {
            int rand = Random.Range(0, 2);
            encouragingList.Add(answersCount / 3 + rand);
            rand = Random.Range(0, 2);
            encouragingList.Add(answersCount * 2 / 3 + rand);
        }
        else
        {
            int rand = Random.Range(0, 2);
            encouragingList.Add(answersCount / 4 + rand);
            rand = Random.Range(0, 2);
            encouragingList.Add(answersCount * 2 / 4 + rand);
            rand = Random.Range(0, 2);
            encouragingList.Add(answersCount * 3 / 4 + rand);
        }


    }

    /// <summary>
    /// Called before the current answer is marked found, so the +1 counts it. With list {3},
    /// finding the third answer sees 2 found and shows encouragement.
    /// </summary>
    bool showEncourageOrNot()
    {
        if (GameManager.instance.isTutorialBeingPlayed())
            return false;

        int foundAnswersCount = GameManager.instance.getCurrentLevel().levelAnswers.Where(an => an.isFound == true).Count();
        return encouragingList.Contains(foundAnswersCount + 1);
    }



    /// <summary>
    /// Same win flow as checkAnswers' completion branch, but with no hint button, no daily handling
    /// and no coin-claim amount.
    /// </summary>
    public void showYouWonIntutorial()
    {
        SoundEffectManager.instance.playLevelDoneSound();
        uiManagerMainSceneIns.youWonLevelPanel.SetActive(true);
        canvas.sortingLayerName = "Default";
        uiManagerMainSceneIns.backButton.SetActive(false);
        shouldBlocksMove = false;
        LastLevelManager.instance.clearLastLevel();
        LevelDoneScript.isLevelNotRewarded = !GameManager.instance.isLevelRewardedBefore();
        if (!GameManager.instance.isLevelRewardedBefore())
        {
            GameManager.instance.addRewardedLevel();
            uiManagerMainSceneIns.giveCoins(EconomyInitializer.instance.currentHintPack.levelSolvePrize);
            GameAnalyticsScript.instance.levelCompleted();
            MyAnalyticsManager.instance.addLevelTimesSolved();
            GameAnalyticsScript.instance.coinRecievedOnLevelSolve(EconomyInitializer.instance.currentHintPack.levelSolvePrize);
        }

        GameManager.instance.goToNextLevel(LevelState.SOLVED);
        if(EconomyInitializer.instance.videoHint!=null)
        EconomyInitializer.instance.videoHint.deleteDataAfterSolve();
    }



    /// <summary>
    /// For each block in the picked block's group, this builds the unbroken horizontal run through
    /// it, ordered by descending x, and then the vertical run, ordered by descending y. Both orders
    /// match the reading order checkAnswers expects. The first run whose letters spell an unfound
    /// answer is returned. This catches the right word made with different pieces than the answer's
    /// own blocks.
    /// </summary>
    List<Block> getRightAnswerWrongPieces(List<Block> allBlocks, List<Answer> levelAnswers)
    {

        if (pickedBlock == null)
            return null;
        List<Block> blocksAttachedToPickedBlock = getListOfBlocksAttachedToBlock(pickedBlock);
        foreach (Block b in blocksAttachedToPickedBlock)
        {
            List<Block> blocksAroundPickedBlock = new List<Block>();
            blocksAroundPickedBlock.Add(b);
            blocksAroundPickedBlock.AddRange(findBlocksOnLeftOrRightOrDownOrUp(1, Answer.Direction.Horizontal, b));
            blocksAroundPickedBlock.AddRange(findBlocksOnLeftOrRightOrDownOrUp(-1, Answer.Direction.Horizontal, b));
            blocksAroundPickedBlock = blocksAroundPickedBlock.OrderByDescending(block => block.alphabetBlock.position.x).ToList();

            if (checkForRightAnswerWrongPieces(blocksAroundPickedBlock, out List<Block> returningBlocks))
            {
                return returningBlocks;
            }


            blocksAroundPickedBlock = new List<Block>();
            blocksAroundPickedBlock.Add(b);
            blocksAroundPickedBlock.AddRange(findBlocksOnLeftOrRightOrDownOrUp(1, Answer.Direction.Vertical, b));
            blocksAroundPickedBlock.AddRange(findBlocksOnLeftOrRightOrDownOrUp(-1, Answer.Direction.Vertical, b));
            blocksAroundPickedBlock = blocksAroundPickedBlock.OrderByDescending(block => block.alphabetBlock.position.y).ToList();
            if (checkForRightAnswerWrongPieces(blocksAroundPickedBlock, out returningBlocks))
            {
                return returningBlocks;
            }
        }

        return null;
    }
    /// <summary>
    /// On success the out list is the checked run itself; otherwise it is a new empty list.
    /// </summary>
    bool checkForRightAnswerWrongPieces(List<Block> blocksAroundPickedBlock, out List<Block> returningBlocks)
    {
        returningBlocks = new List<Block>();
        List<Answer> levelAnswers = GameManager.instance.getCurrentLevel().levelAnswers;
        foreach (Answer a in levelAnswers)
        {
            if (a.isFound)
                continue;
            bool result = answerEqualsBlocks(a, blocksAroundPickedBlock);

            if (result)
            {
                returningBlocks = blocksAroundPickedBlock;
                return true;
            }
        }
        returningBlocks = new List<Block>();
        return false;
    }

    /// <summary>
    /// Compares letters by persianAlphabet at each index, so different blocks with the same letters
    /// match; lengths must be equal.
    /// </summary>
    public bool answerEqualsBlocks(Answer answer, List<Block> blocks)
    {
        if (answer.alphabetBlocks.Count != blocks.Count)
        {
            return false;
        }
        for (int i = 0; i < answer.alphabetBlocks.Count; i++)
        {
            if (!answer.alphabetBlocks[i].alphabet.persianAlphabet.Equals(blocks[i].alphabetBlock.alphabet.persianAlphabet))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Steps one cell at a time in the given sign along x or y, using exact float equality, and
    /// stops at the first empty cell. The starting block is not included.
    /// </summary>
    List<Block> findBlocksOnLeftOrRightOrDownOrUp(int plusOrMinus, Answer.Direction direction, Block blockToCheck)
    {
        List<Block> blocksAround = new List<Block>();

        if (direction == Answer.Direction.Horizontal)
        {
            float x = blockToCheck.alphabetBlock.position.x;
            float y = blockToCheck.alphabetBlock.position.y;
            while (true)
            {
                x += plusOrMinus;
                Block b = getBlocks().Find(bl => bl.alphabetBlock.position.y == y && bl.alphabetBlock.position.x == x);
                if (b != null)
                {
                    blocksAround.Add(b);
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            float x = blockToCheck.alphabetBlock.position.x;
            float y = blockToCheck.alphabetBlock.position.y;
            while (true)
            {
                y += plusOrMinus;
                Block b = getBlocks().Find(bl => bl.alphabetBlock.position.y == y && bl.alphabetBlock.position.x == x);
                if (b != null)
                {
                    blocksAround.Add(b);
                }
                else
                {
                    break;
                }
            }
        }
        return blocksAround;
    }

    /// <summary>
    /// Each block refreshes its connecting sprites against its surroundings; call after any
    /// attachCode change.
    /// </summary>
    void attachBlocks()
    {
        foreach (Block block in allBlocks)
        {
            block.checkBlocksAroundAndSetMiddleSprites();
        }
    }


    /// <summary>
    /// Example: a1 at (3,0) and a2 at (2,0) are adjacent horizontally; a1 at (2,1) and a2 at (2,0)
    /// are adjacent vertically.
    /// </summary>
    bool isTwoAlphabetBlockNextToEachOther(AlphabetBlock a1, AlphabetBlock a2, Answer.Direction direction)
    {
        if (direction == Answer.Direction.Horizontal)
        {
            if (a1.position.x == a2.position.x + 1 && a1.position.y == a2.position.y)
            {
                return true;
            }
        }
        else
        if (a1.position.y == a2.position.y + 1 && a1.position.x == a2.position.x)
        {
            return true;
        }



        return false;
    }

    /// <summary>
    /// Flashes one group at a time, grouped by initialAttachCode rather than current codes, 0.03 s
    /// apart. It then colours found answers and, outside the tutorial, shows the top bar after 0.2
    /// s and the hint button 0.5 s later.
    /// </summary>
    IEnumerator flashBlocksOneByOne()
    {

        List<int> attachCodesThatHasBeenFlashed = new List<int>();
        foreach (Block item in allBlocks)
        {
            int attachCode = item.alphabetBlock.initialAttachCode;
            if (attachCodesThatHasBeenFlashed.Contains(attachCode))
                continue;
            attachCodesThatHasBeenFlashed.Add(attachCode);
            List<Block> blocksAttachedTo = allBlocks.Where(b => b.alphabetBlock.initialAttachCode == attachCode).ToList();
            foreach (Block block in blocksAttachedTo)
            {
                block.GetComponent<Block>().playFoundFlashAnimationAtFirst();
            }
            yield return new WaitForSeconds(0.03f);
        }

        makeSolvedAnswersYellow();
        if (!GameManager.instance.isTutorialBeingPlayed())
        {
            yield return new WaitForSeconds(0.2f);
            upHolder.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            hintButtonScriptIns.gameObject.SetActive(true);
            hintButtonScriptIns.playHintButtonIn();
        }
    }

    /// <summary>
    /// First throws if no block carries one of a found answer's blockCodes.
    /// </summary>
    void makeSolvedAnswersYellow()
    {
        for (int i = 0; i < GameManager.instance.getCurrentLevel().levelAnswers.Count; i++)
        {
            if (GameManager.instance.getCurrentLevel().levelAnswers[i].isFound)
            {
                foreach (AlphabetBlock item in GameManager.instance.getCurrentLevel().levelAnswers[i].alphabetBlocks)
                {
                    getBlocks().First(b => b.alphabetBlock.blockCode == item.blockCode).GetComponent<Block>().playMakeItYellow();
                }
            }
        }
    }
    /// <summary>
    /// Matches blocks whose AlphabetBlock Equals one of the answer's, then plays the found flash on
    /// each.
    /// </summary>
    void flashFoundAnswer(List<AlphabetBlock> alphabetBlocks)
    {
        foreach (AlphabetBlock alphabetBlock in alphabetBlocks)
        {
            foreach (Block block in allBlocks)
            {
                if (alphabetBlock.Equals(block.alphabetBlock))
                {
                    block.GetComponent<Block>().playFoundFlashAnimation();
                }
            }
        }
    }
    public List<Block> getBlocks()
    {
        return allBlocks;
    }


    /// <summary>
    /// Centre is min plus half the span plus one cell. For x from 0 to 4, midX is 2.5 and the
    /// centre x is 2.5. The tutorial uses fixed y values instead of the block centre.
    /// </summary>
    public void fitCameraPostion(bool isLast)
    {
        if (allBlocks == null || allBlocks.Count == 0)
            return;

        float minX = allBlocks.Min(a => a.alphabetBlock.position.x);
        float maxX = allBlocks.Max(a => a.alphabetBlock.position.x);
        float minY = allBlocks.Min(a => a.alphabetBlock.position.y);
        float maxY = allBlocks.Max(a => a.alphabetBlock.position.y);
        float midX = (maxX - minX + 1) / 2.0f;
        float midY = (maxY - minY + 1) / 2.0f;
        if (isLast)
        {
            if (GameManager.instance.isTutorialBeingPlayed())
            {
                Camera.main.GetComponent<MyCameraMove>().fitCameraPosition(new Vector3(minX + midX, 2.37f, -2f));
            }
            else
            {
                Camera.main.GetComponent<MyCameraMove>().fitCameraPosition(new Vector3(minX + midX, minY + midY, -2));
            }
        }
        else
        {
            if (GameManager.instance.isTutorialBeingPlayed())
            {
                Camera.main.GetComponent<MyCameraMove>().fitCameraPosition(new Vector3(minX + midX, -.7f, -2f));
            }
            else
            {
                Camera.main.GetComponent<MyCameraMove>().fitCameraPosition(new Vector3(minX + midX, minY + midY, -2));
            }
        }
    }
    /// <summary>
    /// Sizes count whole cells by truncating the span and adding one, so x from 0 to 4 gives 5.
    /// </summary>
    public void fitCameraZoom(bool isLast, bool isFirst)
    {
        if (allBlocks == null || allBlocks.Count == 0)
            return;
        float minX = allBlocks.Min(a => a.alphabetBlock.position.x);
        float maxX = allBlocks.Max(a => a.alphabetBlock.position.x);
        float minY = allBlocks.Min(a => a.alphabetBlock.position.y);
        float maxY = allBlocks.Max(a => a.alphabetBlock.position.y);
        int xSize = (int)(maxX - minX) + 1;
        int ySize = (int)(maxY - minY) + 1;

        Camera.main.GetComponent<MyCameraMove>().fitCameraZoom(xSize, ySize, isLast, isFirst);
    }
    /// <summary>
    /// Skipped while a block is tapped or the win panel is open. The static isLast is set before
    /// zoom and then position are applied.
    /// </summary>
    public void fitCamera(bool isLast = false, bool isFirst = false)
    {
        if (MyCameraMove.isTapOnBlock || uiManagerMainSceneIns.youWonLevelPanel.activeSelf)
            return;
        MyCameraMove.isLast = isLast;
        fitCameraZoom(isLast, isFirst);
        fitCameraPostion(isLast);
    }

    /// <summary>
    /// A double tap refits exactly as at level start.
    /// </summary>
    public void fitCameraOnDoubleTap()
    {
        fitCamera(false, true);
    }

}
