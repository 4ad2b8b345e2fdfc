/*
 * Hint variant whose useHint reveals every block group of its answer in one step; canUseHint
 * always returns false and useCoinHintInsteadOfVideo does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinHint: Hint {

    public CoinHint(Answer answer, List<HintBlockGroup> hintBlockGroupList) {
        Answer = answer;
        HintBlockGroupList = hintBlockGroupList;
    }

    public override bool canUseHint() {
        return false;
    }

    public override void useCoinHintInsteadOfVideo() {
        
    }

    public override void useHint() {
        foreach (HintBlockGroup item in HintBlockGroupList) {
            item.Show = true;
        }
    }
}
