/// <summary>
/// The daily puzzle as the server sends it: levelJson holds a LevelModel as JSON text, read into
/// level once it arrives.
/// </summary>
[System.Serializable]
public class DailyLevelModel {
    public string levelJson;
    public LevelModel level;
    public int dailyCounter;
}
