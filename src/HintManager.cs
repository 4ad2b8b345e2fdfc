/*
 * Tracks hints and free helps. It picks the first unfound answer as the hint target and stores its
 * code in a static field. It groups that answer's board blocks by attach code. It also keeps
 * counters of free helps used, and setting the total updates a label to two minus the count, so
 * Start shows 2 except during the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HintManager : MonoBehaviour {

    public static int answerCodeGaveInHint;
    public int freeHelpsUsed = 0;
    public int freeHelpsUsedForAnAnswer;

    void Start() {
        setFreeHelpsUsed(0);
    }

    /// <summary>
    /// Scans in list order and returns the first answer not yet found. Returns null for an empty or
    /// fully found list, leaving answerCodeGaveInHint unchanged.
    /// </summary>
    public Answer findAnAnswerForHint(List<Answer> allAnswers) {
        foreach (Answer a in allAnswers) {
            if (!a.isFound) {
                answerCodeGaveInHint = a.answerCode;
                return a;
            }
        }
        return null;
    }

    internal List<List<Block>> getShowingHintBlocks(Answer answerToHint, List<Block> allBlocks) {
        List<List<Block>> wordLists = new List<List<Block>>();
        List<int> attachCodesAdded = new List<int>();
        List<int> blockCodesInAnswer = answerToHint.alphabetBlocks.Select(b => b.blockCode).ToList();
        foreach (AlphabetBlock ab in answerToHint.alphabetBlocks) {
            int attachCode = ab.attachCode;
            if (!attachCodesAdded.Contains(attachCode)) {
                attachCodesAdded.Add(attachCode);
                // Each distinct attach code yields one list of blocks whose code is in the answer,
                // in reverse allBlocks order.
                List<Block> wordList = allBlocks.Where(b => b.alphabetBlock.attachCode == attachCode && blockCodesInAnswer.Contains(b.alphabetBlock.blockCode)).Reverse().ToList();
                wordLists.Add(wordList);
            }
        }
        return wordLists;
    }

    public int getFreeHelpsUsed() {
        return freeHelpsUsed;
    }

    public void setFreeHelpsUsed(int c) {
        if (GameManager.instance.isTutorialBeingPlayed()) {
            return;
        }
        freeHelpsUsed = c;
        // For example, one help used shows "1".
        GetComponent<UiManager_MainScene>().remainingFreeHelpsText.text = (2 - freeHelpsUsed) + "";
    }

    public int getFreeHelpsUsedForAnAnswer() {
        return freeHelpsUsedForAnAnswer;
    }

    public void setFreeHelpsUsedForAnAnswer(int c) {
        freeHelpsUsedForAnAnswer = c;
    }

}
