using System.Collections.Generic;

/// <summary>
/// Stored form of an answer. direction holds an Answer.Direction member name.
/// </summary>
[System.Serializable]
public class AnswerModel {
    public string answer;
    public string direction;
    public int answerCode;
    public List<AlphabetBlockModel> alphabetBlocks;
    public List<int> alphabetBlocksIndexCreatedBefore;
}
