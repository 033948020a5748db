/// <summary>
/// Tile kinds: None, the zero default, then dirt and cobble paths.
/// </summary>
public enum TileType { None, DirtPath, CobblePath }
