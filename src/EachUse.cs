/*
 * Serializable record of one hint use, holding its level code, a pack fixed to 0, and its creation
 * time.
 */
using System;
using UnityEngine;

[Serializable]
public class EachUse {
    public EachUse(int level) {
        pack = 0;
        this.level = level;
        timeUsed = DateTime.Now;
    }

    public int pack;
    public int level;
    public DateTime timeUsed;
}
