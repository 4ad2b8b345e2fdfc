/*
 * Drives one letter block on the grid. On Start it caches its child objects by index and hides its
 * sprites until enableBlockSprites is called. Dragging goes through moveBlock, which stores the
 * position in alphabetBlock and moves the transform, snapping to whole cells on release and
 * showing shadows only while the block is held. Side pieces, found flashes, hint colouring and
 * wrong-placement looks are switched by asking the level manager and the UI manager's hint list,
 * so gameLevelManagerIns must be set before those calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Block: MonoBehaviour {

    public AlphabetBlock alphabetBlock;
    [HideInInspector]
    public GameLevelManager gameLevelManagerIns;
    private GameObject blockShadow;
    private List<GameObject> sides;
    private Animator blockAnimator;
    private GameObject alphabet;
    public bool isOverUI;

    private void Start() {

        instantiateBlock();
    }

    /// <summary>
    /// The prefab's child order is a rule here: index 0 is the shadow, 1 to 4 are the sides in the
    /// left, up, right, down order that checkBlocksAroundAndSetMiddleSprites relies on, 6 is the
    /// letter, and playFoundFlashAnimation takes the particle system from 9.
    /// </summary>
    private void instantiateBlock() {

        sides = new List<GameObject>();
        blockShadow = transform.GetChild(0).gameObject;
        for (int i = 1; i < 5; i++) {

            sides.Add(transform.GetChild(i).gameObject);
        }
        blockAnimator = GetComponent<Animator>();

        alphabet = transform.GetChild(6).gameObject;

        enableOrDisableBlockSprites(false);
    }

    public void setBlockPosition(Vector3 v, bool released) {

        if (released) {

            // On release each coordinate is rounded to a whole cell and z is forced to 0, so (2.6,
            // -0.4) becomes (3, 0, 0); Mathf.RoundToInt sends a .5 to the even neighbour, so 2.5
            // becomes 2.
            alphabetBlock.position = new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), 0);
            transform.localPosition = alphabetBlock.position;
        } else {

            alphabetBlock.position = v;
            transform.localPosition = alphabetBlock.position;
        }
    }

    /// <summary>
    /// Each frame lerps from the already moved position, so the motion eases out; once t passes 1
    /// Lerp clamps, and the block sits exactly on v until t reaches 2.
    /// </summary>
    IEnumerator moveBlocksIE(Vector3 v) {
        float t = 0;
        while (t < 2) {
            t += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(transform.localPosition, v, t);
            yield return 0;
        }
    }

    public Vector3 getBlockPosition() {

        return transform.localPosition;
    }

    public void moveBlock(Vector3 newPosition, bool blockReleased) {

        if (blockReleased) {

            setBlockPosition(newPosition, true);
        } else {

            setBlockPosition(newPosition, false);
        }
        // Shadows show while the block is held and turn off once it is released.
        turnOnOrOffBlocksShadow(!blockReleased);
    }

    private void turnOnOrOffBlocksShadow(bool b) {
        foreach (GameObject side in sides) {

            side.transform.GetChild(0).GetComponent<Shadow>().turnOnOrOff(b);
        }
        blockShadow.GetComponent<Shadow>().turnOnOrOff(b);
    }

    /// <summary>
    /// Only turns sides on and never off, so a side lit by an earlier call stays lit. A neighbour
    /// counts when its stored position equals this block's position plus one cell left, up, right
    /// or down.
    /// </summary>
    public void checkBlocksAroundAndSetMiddleSprites() {
        List<Block> blockNeighbours = gameLevelManagerIns.getListOfBlocksAttachedToBlock(this);
        bool left = blockNeighbours.Exists(x => x.alphabetBlock.position == alphabetBlock.position + Vector2.left);
        bool up = blockNeighbours.Exists(x => x.alphabetBlock.position == alphabetBlock.position + Vector2.up);
        bool right = blockNeighbours.Exists(x => x.alphabetBlock.position == alphabetBlock.position + Vector2.right);
        bool down = blockNeighbours.Exists(x => x.alphabetBlock.position == alphabetBlock.position + Vector2.down);
        //activate sides
        if (left) {

            sides[0].SetActive(true);
        }

        if (up) {

            sides[1].SetActive(true);
        }

        if (right) {

            sides[2].SetActive(true);
        }

        if (down) {

            sides[3].SetActive(true);
        }
    }

    public void playFoundFlashAnimation() {
        blockAnimator.Play("foundFlash");
        transform.GetChild(9).GetComponent<ParticleSystem>().Play();
    }

    public void enableOrDisableBlockSprites(bool f) {
        gameObject.GetComponent<SpriteRenderer>().enabled = f;
        foreach (GameObject side in sides) {

            side.GetComponent<SpriteRenderer>().enabled = f;
        }
        alphabet.GetComponent<SpriteRenderer>().enabled = f;
    }

    public void enableBlockSprites() {

        enableOrDisableBlockSprites(true);
    }

    public void changeColorToHint(Color orange) {
        blockAnimator.Play("hintColoring");
    }

    public void onFingerDownOnBlock() {
        isOverUI = false;
    }

    internal void playFoundFlashAnimationAtFirst() {
        blockAnimator.Play("foundFlashAtFirst");
    }

    public void playMakeItYellow() {
        blockAnimator.Play("foundFlash");
    }

    public void playWrongPlacement() {

        blockAnimator.Play("wrongePlacement");
    }

    /// <summary>
    /// A found block is set to Idle first; a block whose blockCode is in the hinted list then gets
    /// hintColorIdle, and that state wins because it is played second.
    /// </summary>
    public void setBlockToHintColorId() {
        if (alphabetBlock.answer.isFound) {

            blockAnimator.Play("Idle");
        }
        if (gameLevelManagerIns.uiManagerMainSceneIns.hintedBlocks.Exists(b => b.alphabetBlock.blockCode == alphabetBlock.blockCode)) {
            blockAnimator.Play("hintColorIdle");
        }
    }
}
