using System.Collections.Generic;

/// <summary>
/// One answer of a level at play time. alphabetBlocksIndexCreatedBefore holds the blockCodes that an
/// earlier answer of the level already created, so a shared block is made once.
/// </summary>
public class Answer {
    public enum Direction {
        Horizontal,
        Vertical
    }

    public string answer;
    public Direction direction;
    public int answerCode;
    public List<AlphabetBlock> alphabetBlocks;
    public List<int> alphabetBlocksIndexCreatedBefore = new List<int>();
    public bool isFound;
}
