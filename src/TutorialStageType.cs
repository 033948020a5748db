/// <summary>
/// Three tutorial stage kinds, POPUP, DIRECTIVE and NUDGE, valued zero to two.
/// </summary>
public enum TutorialStageType {POPUP, DIRECTIVE, NUDGE}
