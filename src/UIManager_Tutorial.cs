/*
 * Walks a scripted tutorial forward one TutorialStep per OK click. stepCounter starts at -1 so the
 * first click shows step 0. Each click first deals with the step being left: it logs a named
 * analytics event where one exists, dismisses that panel, and runs GameLevelManager.checkAnswers
 * after steps 2 and 5. It then advances, shows the next panel and sets whether blocks may move.
 * Passing the last step calls showYouWonIntutorial instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager_Tutorial : MonoBehaviour
{
    public Animator hintButtonAnimator;

    public Animator upPanelAnimator;

    public TutorialStep[] tutorialSteps;

    private int stepCounter;

    /// <summary>
    /// Keys are step indices. Only steps 0, 1, 3 and 5 have names, so the other steps log no
    /// analytics event.
    /// </summary>
    private Dictionary<int, string> stepsName;

    void Start()
    {
        stepCounter = -1;
        initializeStepsName();
    }

    void initializeStepsName()
    {
        stepsName = new Dictionary<int, string>();
        stepsName.Add(0, "explain_clue");
        stepsName.Add(1, "explain_pieces");
        stepsName.Add(3, "congrate_first_piece");
        stepsName.Add(5, "connect_last");
    }

    public void tutorialOkClicked()
    {
        StartCoroutine(tutorialOkClickedIE());
    }

    public IEnumerator tutorialOkClickedIE()
    {
        yield return new WaitForEndOfFrame();
        // The event is logged for the step being left, because stepCounter has not been
        // incremented yet. The first click, at -1, logs nothing.
        if (stepsName.ContainsKey(stepCounter))
        {
            GameAnalyticsScript.instance.tutorialEvent(stepsName[stepCounter]);
        }

        if (stepCounter > -1)
        {
            // A textToShow of "hand" marks a step whose panel is hidden outright and which plays
            // the TutorialManager animation. Any other step has a text box that plays
            // TutorialBoxFall when dismissed.
            if (tutorialSteps[stepCounter].textToShow.Equals("hand"))
            {
                tutorialSteps[stepCounter].showingPanel.SetActive(false);
            }
            else
            {
                tutorialSteps[stepCounter].showingPanel.transform.GetChild(0).GetComponent<Animator>()
                    .Play("TutorialBoxFall");
            }

            var gameLevelManager = FindObjectOfType<GameLevelManager>();
            // Leaving step 2 or step 5 calls checkAnswers with fixed arguments.
            if (stepCounter == 2)
            {
                gameLevelManager.checkAnswers(1, 0);
            }
            else if (stepCounter == 5)
            {
                gameLevelManager.checkAnswers(4, 0);
            }
        }

        stepCounter++;
        // For example, with 7 steps, the click that leaves step 6 makes the counter 7 and ends the
        // tutorial here, before tutorialSteps is indexed out of range.
        if (stepCounter == tutorialSteps.Length)
        {
            var gameLevelManager = FindObjectOfType<GameLevelManager>();
            gameLevelManager.showYouWonIntutorial();
            yield break;
        }

        tutorialSteps[stepCounter].showingPanel.SetActive(true);
        // Block movement is off for every newly shown step; only a "hand" step switches it back
        // on.
        GameLevelManager.shouldBlocksMove = false;
        if (tutorialSteps[stepCounter].textToShow.Equals("hand"))
        {
            var tutorialManager = FindObjectOfType<TutorialManager>();
            tutorialManager.playTutorialAnimation();
            GameLevelManager.shouldBlocksMove = true;
        }
        else if (tutorialSteps[stepCounter].textToShow != string.Empty)
        {
            tutorialSteps[stepCounter].showingPanel.transform.GetChild(0).GetChild(0)
                .GetComponent<UPersian.Components.RtlText>().text = tutorialSteps[stepCounter].textToShow;
        }

        // The blocks are created when step 1 is entered.
        if (stepCounter == 1)
        {
            var gameLevelManager = FindObjectOfType<GameLevelManager>();
            gameLevelManager.tutorialCreateBlocks();
        }
    }

    public void welcomeClicked()
    {
        GameAnalyticsScript.instance.tutorialEvent("welcome_clicked");
        upPanelAnimator.Play("upPanelComeIn");
    }
}

/// <summary>
/// One tutorial step as set in the Inspector: the panel to show, plus its text, or "hand", or an
/// empty string.
/// </summary>
[Serializable]
public class TutorialStep
{
    public GameObject showingPanel;
    public string textToShow;
}
