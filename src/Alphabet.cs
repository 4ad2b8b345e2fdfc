using UnityEngine;

/// <summary>
/// A letter of the alphabet: its code (1 to 33), its Persian text and the sprite shown on a block.
/// </summary>
[System.Serializable]
public class Alphabet {
    public int code;
    public string persianAlphabet;
    public Sprite sprite;
}
