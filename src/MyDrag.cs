/*
 * Moves a block and the blocks attached to it with the pointer while its MySelect reports a drag,
 * then snaps it to whole units on release. It reads and resets MySelect.touchState, and it toggles
 * MyCameraMove.isTapOnBlock and GameLevelManager.moveCamera so the camera does not pan while a
 * block is held. In the tutorial a wrong pick is sent back to its start.
 */
using UnityEngine;

public class MyDrag : MonoBehaviour
{
    private Block block;

    // Use this for initialization
    void Start()
    {
        block = GetComponent<Block>();
        block.isOverUI = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing moves while GameLevelManager has blocks frozen.
        if (!GameLevelManager.shouldBlocksMove) return;

        if (GetComponent<MySelect>().touchState == MySelect.TouchState.drag)
        {
            MyCameraMove.isTapOnBlock = true;
            GameLevelManager.moveCamera = false;
            var mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // The pointer is converted to world space with a fixed offset, and the move is passed
            // as a delta from the block's current local position.
            var worldPos = Camera.main.ScreenToWorldPoint(mousePos) - new Vector3(0.7f, 0.3f);

            if (GameManager.instance.isTutorialBeingPlayed())
            {
                // An x of 10000 marks that no start position has been recorded yet. The first drag
                // frame stores it, and release sets it back to 10000.
                if (TutorialManager.positionBeforeDrag.x == 10000)
                    TutorialManager.positionBeforeDrag = new Vector3(worldPos.x, worldPos.y);
            }

            block.gameLevelManagerIns.moveAllBlocksAttachedToBlock(block,
                new Vector3(worldPos.x, worldPos.y, 0) -
                transform.localPosition, false);
        }
        else if (GetComponent<MySelect>().touchState == MySelect.TouchState.up)
        {
            block.gameLevelManagerIns.pickedBlock = block;
            MyCameraMove.isTapOnBlock = false;
            // The collider count is zeroed before setBlocksColliders rebuilds the colliders from
            // the new layout.
            block.gameLevelManagerIns.collidersSet = 0;
            block.gameLevelManagerIns.setBlocksColliders();
            block.isOverUI = true;
            GameLevelManager.moveCamera = true;
            // Resetting to none makes the release branch run only once per drop.
            GetComponent<MySelect>().touchState = MySelect.TouchState.none;

            // Snaps to the nearest whole unit, e.g. a local position of (3.6, -1.2) becomes (4,
            // -1).
            var pos = new Vector3(Mathf.Round(transform.localPosition.x), Mathf.Round(transform.localPosition.y));

            if (GameManager.instance.isTutorialBeingPlayed())
            {
                var tManager = FindObjectOfType<TutorialManager>();
                var ui = FindObjectOfType<UIManager_Tutorial>();
                block.gameLevelManagerIns.moveAllBlocksAttachedToBlock(block,
                    pos - transform.localPosition, true, block.alphabetBlock.attachCode);

                var isRight = tManager.isCorrectBlockPickedUp(block.alphabetBlock.attachCode, true);

                // While currentPlayingLight is below 3, a wrong block is moved back to its initial
                // position. Otherwise the tutorial step is accepted.
                if (tManager.currentPlayingLight < 3 && !isRight)
                {
                    pos = new Vector3(block.alphabetBlock.initialPosition.x, block.alphabetBlock.initialPosition.y);
                    block.gameLevelManagerIns.moveAllBlocksAttachedToBlock(block, pos - transform.localPosition, true);
                }
                else
                {
                    ui.tutorialOkClicked();
                }

                TutorialManager.positionBeforeDrag = new Vector3(10000, 10000);
            }
            else
            {
                block.gameLevelManagerIns.moveAllBlocksAttachedToBlock(block, pos - transform.localPosition, true);
            }
        }
    }
}
