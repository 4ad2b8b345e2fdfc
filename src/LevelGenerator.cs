/*
 * Builds crossword-style answer layouts. Each answer string becomes letter blocks with 1-based
 * block codes and a letter code that also indexes the sprite list. Answers are then placed in list
 * order. An answer connected to one already placed is laid across it through the shared block; an
 * answer with no such connection is centred on the origin. answersThatAreSet records which answers
 * are placed and is reset on each generateLevel call, so a connection only takes effect toward an
 * answer earlier in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    public List<Sprite> alphabetsSprite;

    /// <summary>
    /// Codes of the answers already positioned in the current generateLevel run.
    /// </summary>
    List<int> answersThatAreSet;
    // Start is called before the first frame update
    void Start()
    {
        List<string> answersString = new List<string>();
        answersString.Add("مستطیل");
        answersString.Add("دایره");
        answersString.Add("ذوزهنقه");

        List<ConnectionHelper> connections = new List<ConnectionHelper>();

        // Arguments are (first answer, second answer, first index, second index), so block 5 of
        // answer 1 meets block 3 of answer 2.
        connections.Add(new ConnectionHelper(1, 2, 5, 3));
        connections.Add(new ConnectionHelper(2, 3, 5, 7));

        generateLevel(answersString, connections);
    }

    /// <summary>
    /// Answers get answerCode 1, 2, … in list order and all start Horizontal; connection codes must
    /// use that numbering. Within each answer, block codes run from 1 to the string length.
    /// </summary>
    public List<Answer> generateLevel(List<string> answersString, List<ConnectionHelper> connections)
    {
        answersThatAreSet = new List<int>();

        List<Answer> answers = new List<Answer>();

        int answerCode = 0;

        foreach (string ansString in answersString)
        {
            answerCode++;
            Answer answerTemp = new Answer();
            answerTemp.answer = ansString;
            answerTemp.direction = Answer.Direction.Horizontal;
            answerTemp.answerCode = answerCode;
            List<AlphabetBlock> alphabetBlocks = new List<AlphabetBlock>();

            int alphabetCode = 0;
            for (int i = 0; i < ansString.Length; i++)
            {

                alphabetCode++;
                AlphabetBlock alph = new AlphabetBlock();
                alph.answer = answerTemp;
                alph.blockCode = alphabetCode;
                alph.name = ansString[i] + string.Empty;
                // Every character must appear in findIndexWithChar's table, because its code
                // indexes alphabetsSprite.
                alph.alphabet = findAlphabet(ansString[i]);

                alphabetBlocks.Add(alph);
            }

            answerTemp.alphabetBlocks = alphabetBlocks;

            answers.Add(answerTemp);
        }

        for (int i = 0; i < answers.Count; i++)
        {
            setAnswerPosition(answers[i], connections, answers);
        }
        return answers;
    }

    private void setAnswerPosition(Answer answer, List<ConnectionHelper> connections, List<Answer> answers)
    {
       // Keeps only the connections that touch this answer and whose other end is already placed;
       // this answer itself is not marked until the end of the method.
       List<ConnectionHelper> connectionAnswer = connections.Where(x => 
       (x.firstAnswerCode == answer.answerCode || x.secondAnswerCode == answer.answerCode) && 
       (answersThatAreSet.Contains(x.firstAnswerCode) || answersThatAreSet.Contains(x.secondAnswerCode))).ToList();


        if (connectionAnswer.Count > 0)
        {
            // With several matching connections, each pass rewrites every block position and the
            // direction, so the last matching connection decides the result.
            for (int i = 0; i < connectionAnswer.Count; i++)
            {
                // These defaults treat this answer as the second side; they are swapped below when
                // it is the first. The placed side's index stays a 1-based block code, while the
                // own index becomes 0-based.
                int createdAnswerCode = connectionAnswer[i].firstAnswerCode;
                int createdAlphabetBlockCode = connectionAnswer[i].firstAnswerIndex;
                int ownAlphabetBlockIndex = connectionAnswer[i].secondAnswerIndex - 1;

                if (connectionAnswer[i].firstAnswerCode == answer.answerCode)
                {
                    createdAnswerCode = connectionAnswer[i].secondAnswerCode;
                    createdAlphabetBlockCode = connectionAnswer[i].secondAnswerIndex;
                    ownAlphabetBlockIndex = connectionAnswer[i].firstAnswerIndex - 1;
                }
                
                Answer createdAnswer = answers.First(a => a.answerCode == createdAnswerCode);
                AlphabetBlock createdAlphabetBlock = createdAnswer.alphabetBlocks.First(ab => ab.blockCode == createdAlphabetBlockCode);
                Vector2 createdAlphabetBlockPosition = createdAlphabetBlock.initialPosition;
                // A connected answer lies across the answer it meets.
                answer.direction = createdAnswer.direction == Answer.Direction.Horizontal ? Answer.Direction.Vertical : Answer.Direction.Horizontal;
                if (answer.direction == Answer.Direction.Vertical)
                {
                    for (int j = 0; j < answer.alphabetBlocks.Count; j++)
                    {
                        // Block j goes to y + own - j, so block own lands on the shared cell. In
                        // the sample, answer 1 puts block 5 at (-1, 0); answer 2, with own 2, gets
                        // y = 2, 1, 0, -1, -2 at x = -1.
                        answer.alphabetBlocks[j].initialPosition = new Vector2(createdAlphabetBlockPosition.x, createdAlphabetBlockPosition.y + ownAlphabetBlockIndex - j);
                    }
                }
                else
                {
                    for (int j = 0; j < answer.alphabetBlocks.Count; j++)
                    {
                        // Here x decreases as j grows, the same order used for unconnected
                        // horizontal answers.
                        answer.alphabetBlocks[j].initialPosition = new Vector2(createdAlphabetBlockPosition.x + ownAlphabetBlockIndex - j, createdAlphabetBlockPosition.y);
                    }
                }
            }

        }
        else
        {
            // An unconnected answer keeps its current direction, Horizontal from generateLevel.
            // Blocks start at Count/2 and step down by 1, so six letters get x = 3, 2, 1, 0, -1,
            // -2 at y = 0.
            if (answer.direction == Answer.Direction.Horizontal)
            {
                int xMax = answer.alphabetBlocks.Count / 2;
                for (int i = 0; i < answer.alphabetBlocks.Count; i++)
                {
                    answer.alphabetBlocks[i].initialPosition = new Vector2(xMax, 0);

                    xMax = xMax - 1;
                }
            }
            else
            {
                int yMax = answer.alphabetBlocks.Count / 2;
                for (int i = 0; i < answer.alphabetBlocks.Count; i++)
                {
                    answer.alphabetBlocks[i].initialPosition = new Vector2(0, yMax);

                    yMax = yMax - 1;
                }
            }
        }


        // Marked as placed only after positioning, so later answers can connect to it.
        answersThatAreSet.Add(answer.answerCode);
    }

    /// <summary>
    /// Puts answer2's shared block on answer1's matching block. For Vertical, it then fills the
    /// earlier blocks upward and the later ones downward, one unit at a time. blockCode - 1 is
    /// taken as the shared block's list index, so codes must follow list order. For Horizontal,
    /// only the direction and the shared block are set.
    /// </summary>
    private void setNextAnswerPositions(Answer answer1, Answer answer2, AlphabetBlocksInCommonHelper alphabetBlocksInCommon, Answer.Direction nextAlphDirection)
    {
        Vector2 initialPosition = answer1.alphabetBlocks.First(al => al.blockCode == alphabetBlocksInCommon.alphabetBlock1.blockCode).initialPosition;

        AlphabetBlock newAlphabetCommon = answer2.alphabetBlocks.First(al => al.blockCode == alphabetBlocksInCommon.alphabetBlock2.blockCode);
        newAlphabetCommon.initialPosition = new Vector2(initialPosition.x, initialPosition.y);

        answer2.direction = nextAlphDirection;
        if (answer2.direction == Answer.Direction.Vertical)
        {
            for (int i = newAlphabetCommon.blockCode - 2; i >= 0; i--)
            {
                answer2.alphabetBlocks[i].initialPosition = new Vector2(answer2.alphabetBlocks[i + 1].initialPosition.x, answer2.alphabetBlocks[i + 1].initialPosition.y + 1);
            }

            for (int i = newAlphabetCommon.blockCode; i < answer2.alphabetBlocks.Count; i++)
            {
                answer2.alphabetBlocks[i].initialPosition = new Vector2(answer2.alphabetBlocks[i - 1].initialPosition.x, answer2.alphabetBlocks[i - 1].initialPosition.y - 1);
            }
        }
    }

    private void setFirstAnswerPositions(Answer answer)
    {
        // Starts at -(Count/2) and counts up in the x slot, so five letters get -2 to 2 at y = 0:
        // the opposite order from setAnswerPosition.
        int y = -1 * (answer.alphabetBlocks.Count / 2);

        for (int i = 0; i < answer.alphabetBlocks.Count; i++)
        {
            answer.alphabetBlocks[i].initialPosition = new Vector2(y, 0);

            y = y + 1;
        }
    }

    /// <summary>
    /// Pairs each block of answer1 with every block of answer2 that has the same letter code, so
    /// repeated letters give several pairs; with no shared letters, the list is empty.
    /// </summary>
    List<AlphabetBlocksInCommonHelper> findAlphabetBlocksInCommon(Answer answer1, Answer answer2)
    {
        List<AlphabetBlocksInCommonHelper> alphabetBlocksInCommon = new List<AlphabetBlocksInCommonHelper>();
        foreach (AlphabetBlock a1 in answer1.alphabetBlocks)
        {
            foreach (AlphabetBlock a2 in answer2.alphabetBlocks)
            {
                if (a1.alphabet.code == a2.alphabet.code)
                {
                    alphabetBlocksInCommon.Add(new AlphabetBlocksInCommonHelper(a1, a2));
                }
            }
        }

        return alphabetBlocksInCommon;
    }

    private Alphabet findAlphabet(char v)
    {
        Alphabet alph = new Alphabet();
        alph.persianAlphabet = v + string.Empty;
        alph.code = findIndexWithChar(v);
        // Codes index alphabetsSprite directly. The table uses codes 1 to 33, so index 0 is never
        // read and the list needs at least 34 entries.
        alph.sprite = alphabetsSprite[alph.code];
        return alph;
    }

    /// <summary>
    /// Case labels that fall through or repeat a value share a code (1 and 32); any other character
    /// gives -1.
    /// </summary>
    private int findIndexWithChar(char v)
    {
        switch (v)
        {
            case 'ا':
            case 'آ':
                return 1;
            case 'ب':
                return 2;
            case 'پ':
                return 3;
            case 'ت':
                return 4;
            case 'ث':
                return 5;
            case 'ج':
                return 6;
            case 'چ':
                return 7;
            case 'ح':
                return 8;
            case 'خ':
                return 9;
            case 'د':
                return 10;
            case 'ذ':
                return 11;
            case 'ر':
                return 12;
            case 'ز':
                return 13;
            case 'ژ':
                return 14;
            case 'س':
                return 15;
            case 'ش':
                return 16;
            case 'ص':
                return 17;
            case 'ض':
                return 18;
            case 'ط':
                return 19;
            case 'ظ':
                return 20;
            case 'ع':
                return 21;
            case 'غ':
                return 22;
            case 'ف':
                return 23;
            case 'ق':
                return 24;
            case 'ک':
                return 25;
            case 'گ':
                return 26;
            case 'ل':
                return 27;
            case 'م':
                return 28;
            case 'ن':
                return 29;
            case 'و':
                return 30;
            case 'ه':
                return 31;
            case 'ي':
                return 32;
            case 'ی':
                return 32;
            case 'ئ':
                return 33;
        }
        return -1;
    }

}

/// <summary>
/// Pairs a block of the first answer with a same-letter block of the second.
/// </summary>
public class AlphabetBlocksInCommonHelper
{
    public AlphabetBlock alphabetBlock1;
    public AlphabetBlock alphabetBlock2;

    public AlphabetBlocksInCommonHelper(AlphabetBlock alphabetBlock1, AlphabetBlock alphabetBlock2)
    {
        this.alphabetBlock1 = alphabetBlock1;
        this.alphabetBlock2 = alphabetBlock2;
    }
}

/// <summary>
/// The indexes are 1-based block codes; the constructor takes both answer codes before both
/// indexes.
/// </summary>
[System.Serializable]
public class ConnectionHelper
{
    public int firstAnswerCode;
    public int firstAnswerIndex;
    public int secondAnswerCode;
    public int secondAnswerIndex;

    public ConnectionHelper(int firstAnswerCode, int secondAnswerCode, int firstAnswerIndex, int secondAnswerIndex)
    {
        this.firstAnswerCode = firstAnswerCode;
        this.secondAnswerCode = secondAnswerCode;
        this.firstAnswerIndex = firstAnswerIndex;
        this.secondAnswerIndex = secondAnswerIndex;
    }
}
