/// <summary>
/// Marks a field whose strings are not shown to the player (names matched against code strings,
/// object lists), so the localization string collection skips it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class DontLocalizeAttribute : System.Attribute {
}
