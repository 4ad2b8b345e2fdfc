/*
 * Serializable data for one block: its name, block code, an attach code, a linked alphabet, and a
 * starting position kept as two floats and rebuilt as a Vector2.
 */
using UnityEngine;

[System.Serializable]
public class AlphabetBlockModel
{
    public string name;
    public int blockCode;
    public float initialPositionX;
    public float initialPositionY;
    public int initialAttachCode;

    public AlphabetModel alphabet;

    public AlphabetBlockModel(string name, int blockCode, Vector2 initialPosition, int initialAttachCode)
    {
        this.name = name;
        this.blockCode = blockCode;
        this.initialPositionX = initialPosition.x;
        this.initialPositionY = initialPosition.y;
        this.initialAttachCode = initialAttachCode;
    }

    public Vector2 initialPosition
    {
        // Vector2 is a struct, so this returns a new copy each call; changing its x or y leaves
        // the stored fields unchanged.
        get { return new Vector2(initialPositionX, initialPositionY); }
    }
}
