/// <summary>
/// A level's state: locked, open to play, or solved.
/// </summary>
public enum LevelState {
    LOCKED,
    OPEN,
    SOLVED
}
