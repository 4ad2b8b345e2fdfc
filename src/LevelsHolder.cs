using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the levels built into the app, looked up by code for levels a game lists as unchanged.
/// </summary>
public class LevelsHolder : MonoBehaviour {
    public List<Level> allLevels = new List<Level>();
}
