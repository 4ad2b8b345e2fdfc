/*
 * Hint that reveals one more block group per use, in list order; TimesUsed counts uses, and groups
 * 0 to TimesUsed-1 are shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class VideoHint : Hint {

    private int timesUsed;

    public VideoHint(Answer answer, List<HintBlockGroup> hintBlockGroupList) {
        Answer = answer;
        HintBlockGroupList = hintBlockGroupList;
    }

    public int TimesUsed {
        get {
            return timesUsed;
        }

        set {
            timesUsed = value;
        }
    }

    /// <summary>
    /// Usable while any group is still hidden; an empty list counts as all shown and gives false.
    /// </summary>
    public override bool canUseHint() {
        bool allBlockGroupsShown = true;
        foreach (HintBlockGroup item in HintBlockGroupList) {
            if (item.Show == false) {
                allBlockGroupsShown = false;
                break;
            }
        }

        if (allBlockGroupsShown)
            return false;
        else
            return true;
    }

    /// <summary>
    /// E.g. a second call sets TimesUsed to 2 and shows groups 0 and 1; the coin-instead-of-video
    /// path advances the same counter.
    /// </summary>
    public override void useHint() {

        TimesUsed++;
        for (int i = 0; i < TimesUsed; i++) {
            HintBlockGroupList[i].Show = true;
        }

    }

    public override void useCoinHintInsteadOfVideo() {
        TimesUsed++;
        for (int i = 0; i < TimesUsed; i++) {
            HintBlockGroupList[i].Show = true;
        }
    }
}
