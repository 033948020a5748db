/// <summary>
/// Two tabs, System and Options, with System as the zero default.
/// </summary>
public enum Tab { System, Options }
