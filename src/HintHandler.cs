/*
 * Lazily created singleton that keeps at most one active hint for the current level, built from
 * the first unfound answer. Callers ask canUseHint which actions are allowed, then getVideoHint or
 * getCointHint for a hint object; a video hint is reused across calls, while a coin hint replaces
 * any hint already there. isFoundAnswerEqualToHintedAnswer clears the hint once the hinted answer
 * is found, and resetHint clears it directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HintHandler {
    private Hint hint;

    private static HintHandler instance;

    private HintHandler() {

    }
    public static HintHandler getInstace() {
        if (instance == null) {
            instance = new HintHandler();
        }
        return instance;
    }

    /// <summary>
    /// With no hint, video depends only on the shared video hint in EconomyInitializer and the
    /// other two stay true. With a video hint, coin-instead-of-video is allowed while a group is
    /// still hidden, video also needs the shared check, and coin follows either. With a coin hint,
    /// all three come from or are set false, and CoinHint.canUseHint returns false, so all end
    /// false.
    /// </summary>
    public void canUseHint(out bool canUseVideoHint, out bool canUseCoinHint, out bool canUseVideoOrCoinInsteadOfVideoHint) {
        canUseCoinHint = true;
        canUseVideoHint = true;
        canUseVideoOrCoinInsteadOfVideoHint = true;
        //first time to use hint
        if (hint == null) {
            canUseVideoHint = EconomyInitializer.instance.videoHint.canUseHint();
        }

        //if it's videoHint already
        if (hint is VideoHint) {
            canUseVideoOrCoinInsteadOfVideoHint = hint.canUseHint();
            canUseVideoHint = EconomyInitializer.instance.videoHint.canUseHint() && hint.canUseHint();
            canUseCoinHint = canUseVideoOrCoinInsteadOfVideoHint || canUseVideoHint;
        }


        //if it's coinsHint already
        if (hint is CoinHint) {
            canUseCoinHint = hint.canUseHint();
            canUseVideoHint = false;
            canUseVideoOrCoinInsteadOfVideoHint = false;
        }
    }

    /// <summary>
    /// Returns null while a coin hint is active, so no video hint follows a coin hint until the
    /// hint is cleared.
    /// </summary>
    public Hint getVideoHint(List<Answer> allAnswers, List<Block> allBlocks) {
        if (hint == null) {
            //if it's the first time

            Answer answerToHint = findAnAnswerForHint(allAnswers);
            List<HintBlockGroup> HintBlockList = getHintBlockList(answerToHint, allBlocks);

            hint = new VideoHint(answerToHint, HintBlockList);

            return hint;

        } else if (hint is VideoHint) {
            //if it was already and instance of VideoHint

            return hint;

        } else if (hint is CoinHint) {
            //if it was already and instance of CoinHint
            return null;
        }
        return null;
    }

    /// <summary>
    /// Always builds a new hint, replacing an active video hint and restarting from the first
    /// unfound answer.
    /// </summary>
    public Hint getCointHint(List<Answer> allAnswers, List<Block> allBlocks) {

        Answer answerToHint = findAnAnswerForHint(allAnswers);
        List<HintBlockGroup> HintBlockList = getHintBlockList(answerToHint, allBlocks);

        hint = new CoinHint(answerToHint, HintBlockList);

        return hint;

    }

    /// <summary>
    /// First answer in list order whose isFound is false; null when every answer is found.
    /// </summary>
    private Answer findAnAnswerForHint(List<Answer> allAnswers) {
        foreach (Answer ans in allAnswers) {
            if (!ans.isFound) {
                return ans;
            }
        }

        return null;
    }

    /// <summary>
    /// Makes one group per distinct attachCode among the answer's letters, in order of first
    /// appearance. counter runs across all groups and steps once per matching block, so each group
    /// takes the next run of the answer's letters in order. E.g. attachCodes 1,1,2 with two blocks
    /// matching code 1: group 1 takes letters 0 and 1, and group 2 takes letter 2.
    /// </summary>
    private List<HintBlockGroup> getHintBlockList(Answer answerToHint, List<Block> allBlocks) {

        List<HintBlockGroup> hintBlockGroupList = new List<HintBlockGroup>();

        List<int> attachCodesAdded = new List<int>();
        List<int> blockCodesInAnswer = answerToHint.alphabetBlocks.Select(b=>b.blockCode).ToList();
        int counter = 0;
        foreach (AlphabetBlock ab in answerToHint.alphabetBlocks) {
            int attachCode = ab.attachCode;

            if (attachCodesAdded.Contains(attachCode)) {
                continue;
            }
            attachCodesAdded.Add(attachCode);

            List<Block> blocksToHint = allBlocks.Where(b => b.alphabetBlock.attachCode == attachCode && blockCodesInAnswer.Contains(b.alphabetBlock.blockCode)).ToList();

            List<Block> sortedBlocksToHint = new List<Block>();
            foreach (Block item in blocksToHint) {
                Block sortedBlock = allBlocks.Find(bb => {
                    return bb.alphabetBlock.blockCode == answerToHint.alphabetBlocks[counter].blockCode;
                });
                if (sortedBlock != null) {
                    sortedBlocksToHint.Add(sortedBlock);
                }
                counter++;
            }

            List<HintBlock> hintBlockList = new List<HintBlock>();

            HintBlockGroup hbg = new HintBlockGroup();
            foreach (Block bl in sortedBlocksToHint) {
                HintBlock hintBlock = new HintBlock(bl.alphabetBlock.blockCode, bl.alphabetBlock.alphabet.sprite, Color.white, hbg);
                hintBlockList.Add(hintBlock);
            }

            hbg.HintBlocks = hintBlockList;
            // Every group starts hidden; the hint's useHint methods reveal them.
            hbg.Show = false;
            hintBlockGroupList.Add(hbg);
        }

        return hintBlockGroupList;
    }



    /// <summary>
    /// Matches by answerCode and clears the hint on a match, so the next request builds a hint for
    /// another unfound answer.
    /// </summary>
    public bool isFoundAnswerEqualToHintedAnswer(Answer found) {
        if (hint == null)
            return false;
        if (found.answerCode == hint.Answer.answerCode) {
            hint = null;
            return true;
        }

        return false;
    }

    public void resetHint() {
        hint = null;
    }


}
