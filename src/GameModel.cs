using System.Collections.Generic;

/// <summary>
/// Stored form of a game, as bundled, served and saved in gameData.dat.
/// </summary>
[System.Serializable]
public class GameModel {
    public string name;
    public List<PackModel> packs;
}
