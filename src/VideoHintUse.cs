/*
 * Serializable holder for a list of EachUse records, empty on creation.
 */
using System.Collections.Generic;

[System.Serializable]
public class VideoHintUse {
    public List<EachUse> eachUses = new List<EachUse>();
}
