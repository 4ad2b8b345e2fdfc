/*
 * Holds one level at play time: its code, clue, state, answers and changeLevel. It can convert
 * itself back into the stored LevelModel form.
 */
using System.Collections.Generic;

public class Level {
    public int levelCode;
    public string clue;
    public LevelState state;
    public List<Answer> levelAnswers;
    public int changeLevel;

    /// <summary>
    /// The inverse of LevelModel.levelModelToLevel: each block is stored with its initial position
    /// and attach code, so the level reads back as it starts.
    /// </summary>
    public LevelModel LevelToLevelModel() {
        LevelModel levelModel = new LevelModel(levelCode, clue, state, changeLevel);
        levelModel.levelAnswers = new List<AnswerModel>();
        foreach (Answer a in levelAnswers) {
            AnswerModel answerModel = new AnswerModel();
            answerModel.answer = a.answer;
            // The enum member name is stored as text, for example Direction.Vertical becomes
            // "Vertical".
            answerModel.direction = a.direction.ToString();
            answerModel.answerCode = a.answerCode;
            // A new list is made, so later edits to the model do not change the answer's own list.
            answerModel.alphabetBlocksIndexCreatedBefore = new List<int>(a.alphabetBlocksIndexCreatedBefore);
            answerModel.alphabetBlocks = new List<AlphabetBlockModel>();
            foreach (AlphabetBlock ab in a.alphabetBlocks) {
                AlphabetBlockModel abm = new AlphabetBlockModel(ab.name, ab.blockCode, ab.initialPosition, ab.initialAttachCode);
                // Only the letter's code and Persian text are stored; the sprite is not carried
                // into the model.
                abm.alphabet = new AlphabetModel(ab.alphabet.code, ab.alphabet.persianAlphabet);
                answerModel.alphabetBlocks.Add(abm);
            }
            levelModel.levelAnswers.Add(answerModel);
        }
        return levelModel;
    }
}
