/// <summary>
/// Says whether an indicator is of the SCREEN or WORLD kind.
/// </summary>
public enum ScreenspaceIndicatorType {SCREEN, WORLD}
