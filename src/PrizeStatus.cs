/// <summary>
/// A prize is HIDDEN, AVAILABLE or OWNED; HIDDEN has the default value zero.
/// </summary>
public enum PrizeStatus {HIDDEN, AVAILABLE, OWNED}
