using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

public class ModelTests : GameTest
{
    [Fact]
    public void ALevelStoredAndReadBackKeepsItsAnswersSharedBlocksAndPositions()
    {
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
            Assert.All(b.alphabetBlocks, x => Assert.Same(b, x.answer));
        }
        Assert.Contains(1, back.levelAnswers[1].alphabetBlocksIndexCreatedBefore);
    }

    [Fact]
    public void TheGeneratorLaysOutEveryAnswerFromItsConnections()
    {
        Boot();
        var generator = new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
        generator.alphabetsSprite = Enumerable.Range(0, 34).Select(i => new Sprite("letter" + i)).ToList();
        Host.Frame();

        var set = (List<int>)typeof(LevelGenerator).GetField("answersThatAreSet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(generator);
        Assert.Equal(new[] { 1, 2, 3 }, set);
    }
}
