using UnityEngine;

/// <summary>
/// One letter block of a level at play time. Blocks with the same attachCode form one piece and move
/// together; position is the block's cell on the board.
/// </summary>
public class AlphabetBlock {
    public string name;
    public int blockCode;
    public Alphabet alphabet;
    public Answer answer;
    public Vector2 position;
    public Vector2 initialPosition;
    public int attachCode;
    public int initialAttachCode;
}
