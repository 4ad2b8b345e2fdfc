/*
 * Groups hint blocks that are revealed together; the hint classes set Show, and HintBlock checks
 * it before painting itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintBlockGroup {

    private bool show;
    private List<HintBlock> hintBlocks;

    public HintBlockGroup() {
    }

    public bool Show {
        get {
            return show;
        }

        set {
            show = value;
        }
    }

    public List<HintBlock> HintBlocks {
        get {
            return hintBlocks;
        }

        set {
            hintBlocks = value;
        }
    }

}
