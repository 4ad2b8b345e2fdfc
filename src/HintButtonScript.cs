/*
 * Makes the hint button shake after a stretch without progress and keeps its height matched to
 * whether the hint block area is open. Update adds frame time to a timer and calls shake each
 * frame once the timer reaches the current wait. buttonShaked resets the timer and, after its
 * first call, switches to the second wait, while answerFoundOrHintClicked restores the first. A
 * shake may also show the hint button tutorial, only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintButtonScript : MonoBehaviour {
    public UiManager_MainScene uiManagerMainSceneIns;
    public GameObject hintButtonTutorial;

    /// <summary>
    /// Active threshold in seconds; it starts at the hint pack's first waiting time.
    /// </summary>
    private float waitingTime;
    private float waitingTime1;
    private float waitingTime2;

    private bool oncePlayed;

    private float timePassed;

    void Start() {

        waitingTime1 = EconomyInitializer.instance.currentHintPack.hintButtonWaitingTime1;
        waitingTime2 = EconomyInitializer.instance.currentHintPack.hintButtonWaitingTime2;

        waitingTime = waitingTime1;

    }

    void Update() {
        checkAndSetPosition();
        timePassed += Time.deltaTime;

        // Keeps firing every frame past the threshold until buttonShaked or
        // answerFoundOrHintClicked resets the timer.
        if (timePassed >= waitingTime) {
            shake();
        }
    }

    private void shake() {
        checkAndSetPosition();
        // No shake while a hint is shown or the level-won panel is open.
        if (!uiManagerMainSceneIns.getIsHintShown() && !uiManagerMainSceneIns.youWonLevelPanel.activeSelf) {
            GetComponent<Animator>().Play("hintButtonShake");
            if (!HintButtonTutorial.instance.isHintButtonTutorialShowd() && !uiManagerMainSceneIns.youWonLevelPanel.activeSelf) {
                hintButtonTutorial.SetActive(true);
                HintButtonTutorial.instance.hintButtonTutorialShowd();
            }

        }
    }

    /// <summary>
    /// Only the first call changes the wait, so every later cycle uses waitingTime2 until
    /// answerFoundOrHintClicked sets waitingTime1 again.
    /// </summary>
    public void buttonShaked() {
        checkAndSetPosition();
        timePassed = 0;
        if (!oncePlayed) {
            waitingTime = waitingTime2;
            oncePlayed = true;
        }
    }

    public void answerFoundOrHintClicked() {
        timePassed = 0;
        waitingTime = waitingTime1;
    }

    public void disableButton() {

    }

    public void playHintButtonIn() {
        checkAndSetPosition();

        GetComponent<Animator>().Play("hintButtonIn");

    }

    internal void playHintButtonOut() {
        checkAndSetPosition();

        GetComponent<Animator>().Play("hintButtonOut");
    }

    /// <summary>
    /// Runs every frame and before each animation so the button follows HintBlocksPlace.isOn; only
    /// y changes and x is kept.
    /// </summary>
    private void checkAndSetPosition() {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        if (HintBlocksPlace.isOn) {
            rectTransform.anchoredPosition = new Vector3(rectTransform.anchoredPosition.x, -267.6f, 0);
        } else {
            rectTransform.anchoredPosition = new Vector3(rectTransform.anchoredPosition.x, -145.18f, 0);
        }
    }
}
