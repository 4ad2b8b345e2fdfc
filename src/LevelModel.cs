/*
 * A serializable level description. Its levelModelToLevel method builds a runtime Level, copying
 * each answer and its letter blocks and looking up letters through LevelsRepo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelModel
{
    public int levelCode;
    public string clue;
    public LevelState state;
    public List<AnswerModel> levelAnswers;
    public int changeLevel;

    public LevelModel()
    {

    }

    public LevelModel(int levelCode,string clue,LevelState state,int changeLevel)
    {
        this.levelCode=levelCode;
        this.clue=clue;
        this.state=state;
        this.changeLevel=changeLevel;
    }

    /// <summary>
    /// Builds a fresh Level in which every Answer starts with isFound false and every block starts
    /// at its initial attach code and position. changeLevel is not copied. levelAnswers and each
    /// answer's alphabetBlocks must be non-null, or the foreach loops throw.
    /// </summary>
    public Level levelModelToLevel()
    {
        Level newLevel =new Level();

        newLevel.clue=this.clue;
        newLevel.levelCode=this.levelCode;
        newLevel.state=this.state;
          
        List<Answer> levelAnswers =new List<Answer>();
        foreach(AnswerModel m in this.levelAnswers)
        {
            Answer a =new Answer();
            a.alphabetBlocksIndexCreatedBefore=m.alphabetBlocksIndexCreatedBefore;
            a.answer=m.answer;
            // Enum.Parse is case-sensitive: the stored text must exactly match a Direction member
            // name, and any other value throws ArgumentException.
            a.direction=(Answer.Direction)Enum.Parse(typeof(Answer.Direction), m.direction); 
            a.answerCode=m.answerCode;
            
            /////////////////alphabet blocks////////
            a.alphabetBlocks=new List<AlphabetBlock>();
            foreach(AlphabetBlockModel abm in m.alphabetBlocks)
            {
                AlphabetBlock abl =new AlphabetBlock();
                // Each block keeps a back-reference to the Answer that owns it.
                abl.answer=a;
                abl.initialAttachCode=abm.initialAttachCode;
                abl.attachCode=abm.initialAttachCode;
                abl.blockCode=abm.blockCode;
                abl.position=abm.initialPosition;
                abl.initialPosition=abm.initialPosition;
                abl.name=abm.name;
                // The letter is looked up by its persianAlphabet value in LevelsRepo.instance, so
                // the repo must be set up before this runs.
                abl.alphabet=LevelsRepo.instance.findAlphabet(abm.alphabet.persianAlphabet);

                a.alphabetBlocks.Add(abl);
            }
            a.isFound=false;

            levelAnswers.Add(a);
        }
        newLevel.levelAnswers=levelAnswers;
        newLevel.levelCode=this.levelCode;
        return newLevel;

    }

}
