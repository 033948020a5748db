/// <summary>
/// Six interface states, including NORMAL, PAUSED, MENU and the day-end screen.
/// </summary>
public enum InterfaceState { NORMAL, PAUSED, MENU, ANIMATING, TUTORIALPOPUP, DAYENDSCREEN }
