/*
 * Serializable pair of level-code lists, one for starts and one for solves, both created empty so
 * neither is null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelsAnalytics
{
    public List<int> levelsCodeStarted;
    public List<int> levelsCodeSolved;

    public LevelsAnalytics()
    {
        levelsCodeStarted=new List<int>();
        levelsCodeSolved=new List<int>();
    }

}
