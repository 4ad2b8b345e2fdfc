using System.Collections.Generic;

/// <summary>
/// The game at play time: its packs of levels, built from a GameModel by LevelsRepo.
/// </summary>
public class SarenakhGame {
    public string name;
    public List<Pack> packs;
}
