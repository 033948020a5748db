/// <summary>
/// Seven interface actions, from MOVEMENT to SYSMENU, with default values zero to six.
/// </summary>
public enum InterfaceAction{ MOVEMENT, TOOLS, PAUSE, MENUOPEN, MENUCLOSE, SHOWGAMEGUI, SYSMENU }
