/// <summary>
/// The states a pack can be in, held in Pack.state.
/// </summary>
public enum PackState {
    OPEN,
    LOCKED,
    PURCHASABLE,
    REAL_MONEY,
    COMPLETED,
    AVAILABLE
}
