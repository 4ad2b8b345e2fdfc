/// <summary>
/// The kind of level: a normal one or a daily one.
/// </summary>
public enum LevelType {
    NORMAL,
    DAILY
}
