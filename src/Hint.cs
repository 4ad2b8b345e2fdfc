/*
 * Abstract base for hints: each hint targets one answer and the list of block groups that can
 * reveal it, and subclasses decide how revealing proceeds and when it must stop.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Hint {

    private Answer answer;
    private List<HintBlockGroup> hintBlockGroupList;

    public Answer Answer {
        get {
            return answer;
        }

        set {
            answer = value;
        }
    }

    public List<HintBlockGroup> HintBlockGroupList {
        get {
            return hintBlockGroupList;
        }

        set {
            hintBlockGroupList = value;
        }
    }

    public abstract bool canUseHint();
    public abstract void useHint();
    public abstract void useCoinHintInsteadOfVideo();


}
