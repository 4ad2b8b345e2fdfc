/*
 * Checks two model paths. A level converted to a LevelModel, written to JSON and read back must
 * keep its answers, shared blocks and positions. The level generator must put the two letters of
 * each connection on one cell and keep all other blocks apart. In the round trip, each source
 * block's initial position and attach code are compared with the read-back block's current ones,
 * so read-back blocks must start at the stored values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

public class ModelTests : GameTest
{
    [Fact]
    public void ALevelStoredAndReadBackKeepsItsAnswersSharedBlocksAndPositions()
    {
        // Only the loaded game data is needed, so Boot is enough here.
        Boot();
        Level level = LevelsRepo.instance.currentGame.packs[0].levels[2];
        Level back = JsonUtility.FromJson<LevelModel>(JsonUtility.ToJson(level.LevelToLevelModel())).levelModelToLevel();

        Assert.Equal(level.levelCode, back.levelCode);
        Assert.Equal(level.clue, back.clue);
        Assert.Equal(level.levelAnswers.Count, back.levelAnswers.Count);
        for (int i = 0; i < level.levelAnswers.Count; i++)
        {
            Answer a = level.levelAnswers[i], b = back.levelAnswers[i];
            Assert.Equal((a.answer, a.direction, a.answerCode), (b.answer, b.direction, b.answerCode));
            Assert.Equal(a.alphabetBlocksIndexCreatedBefore, b.alphabetBlocksIndexCreatedBefore);
            Assert.Equal(a.alphabetBlocks.Select(x => (x.blockCode, x.initialPosition, x.initialAttachCode, x.alphabet.code)),
                b.alphabetBlocks.Select(x => (x.blockCode, x.position, x.attachCode, x.alphabet.code)));
            // Every read-back block must point at the read-back answer object itself.
            Assert.All(b.alphabetBlocks, x => Assert.Same(b, x.answer));
        }
        // The second answer of this level lists 1 among its shared-block indexes, so the
        // shared-block comparison above covers a real case.
        Assert.Contains(1, back.levelAnswers[1].alphabetBlocksIndexCreatedBefore);
    }

    [Fact]
    public void TheGeneratorPutsEachConnectionsTwoLettersOnOneCellAndNoOtherTwoBlocksTogether()
    {
        // The generator runs outside a scene and gets its 34 letter sprites assigned by hand.
        var generator = new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
        generator.alphabetsSprite = Enumerable.Range(0, 34).Select(i => new Sprite("letter" + i)).ToList();
        var inputs = new[]
        {
            (new List<string> { "مستطیل", "دایره", "ذوزهنقه" }, new List<ConnectionHelper> { new ConnectionHelper(1, 2, 5, 3), new ConnectionHelper(2, 3, 5, 7) }),
            (new List<string> { "سیب", "باد" }, new List<ConnectionHelper> { new ConnectionHelper(1, 2, 3, 1) }),
            (new List<string> { "آب", "باد" }, new List<ConnectionHelper> { new ConnectionHelper(1, 2, 2, 1) }),
        };
        foreach (var (words, connections) in inputs)
        {
            List<Answer> answers = generator.generateLevel(words, connections);
            // Connection answer codes and indexes count from one, hence the minus ones.
            AlphabetBlock At(int answer, int index) => answers[answer - 1].alphabetBlocks[index - 1];
            foreach (var c in connections)
            {
                Assert.Equal(At(c.firstAnswerCode, c.firstAnswerIndex).name, At(c.secondAnswerCode, c.secondAnswerIndex).name);
                Assert.Equal(At(c.firstAnswerCode, c.firstAnswerIndex).initialPosition, At(c.secondAnswerCode, c.secondAnswerIndex).initialPosition);
            }
            var cells = answers.SelectMany(a => a.alphabetBlocks).Select(b => b.initialPosition).ToList();
            // Each connection merges two blocks into one cell, so the distinct cells equal the
            // block count less the connections; for the second input, with one block per letter,
            // that is 6 blocks and 5 cells.
            Assert.Equal(cells.Count - connections.Count, cells.Distinct().Count());
        }
    }
}
