/// <summary>
/// Seven states a boss can hold, from Hidden through Complete and Failed.
/// </summary>
public enum BossState {Hidden, Available, Accepted, Unlocked, Buried, Complete, Failed}
