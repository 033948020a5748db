/*
 * Holds the state of one grid cell: its type, placed item, grave, A* search scores and
 * path-connection stamp. Clicks go to Grid.ClickSquare. In square debug mode, hovering registers
 * the square and its item with Tooltips. Descriptive and value properties come from the
 * SquareType, while Passable and Special also consult the item and grave.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[AddComponentMenu("Tests/Square")]
public class Square : AbstractSquare, ITooltipped, IValuable, INamed {
	[HideInInspector]
	public SquareType type;

	public TileType tileType;

	public IntVector2 location;
	public SquareItem item;
	public Grave grave;
	public Square cameFrom;
	/// <summary>
	/// Stamp compared against Path.lastConnected; the square counts as connected only while the two
	/// are equal.
	/// </summary>
	public long connected = -1;

	// Debug info tooltip
	private Color tipColor = Color.gray;

	// A* Pathfinding
	public float gScore = float.MaxValue;
	public float hScore = float.MaxValue;
	public float FScore {get { return gScore + hScore; }}
	/// <summary>
	/// ClearPathData restores these search fields to their starting values, so it needs to run on
	/// every square before a new search reuses them.
	/// </summary>
	public bool notYetVisited = true;

	// Decal
	public bool ConnectedPath {
		get { return tileType != TileType.None && connected == Path.lastConnected; }
	}
	public bool HasGrave {
		get { return grave != null; }
	}

	public bool Special {
		// Parsed as (item != null && item.type.special) || type.special, so a square with a
		// special type is special even when an ordinary item sits on it.
		get { return item != null && item.type.special || type.special; }
	}

	public void AStarValue(float gScore, float hScore) {
		this.gScore = gScore;
		this.hScore = hScore;
	}

	public void ClearPathData() {
		cameFrom = null;
		notYetVisited = true;
		hScore = float.MaxValue;
		gScore = float.MaxValue;
	}

	public void CallSpecial() {
		if (!Tutorials.SpecialSquareAllowed()) {
			return;
		}
		// A special item receives the message instead of the square; DontRequireReceiver means
		// nothing is raised when no OnSpecial handler exists.
		if (item != null && item.type != null && item.type.special) {
			item.SendMessage("OnSpecial", null, SendMessageOptions.DontRequireReceiver);
		} else {
			SendMessage("OnSpecial", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Init (IntVector2 location) {
		this.location = location;
	}

	private void OnMouseDown() {
		Grid.ClickSquare(location);
	}

	private void OnDisable () {
		if (GridEditor.squareDebug) {
			Deselect();
		}
	}

	private void OnMouseEnter () {
		if (GridEditor.squareDebug) {
			Select();
		}
	}

	private void OnMouseExit () {
		if (GridEditor.squareDebug) {
			Deselect();
		}
	}

	private void Select () {
		tipColor = Color.white;
		Tooltips.Set(this);
		if (item) {
			Tooltips.Set(item);
		}
	}

	private void Deselect () {
		tipColor = Color.gray;
		Tooltips.Unset(this);
		if (item) {
			Tooltips.Unset(item);
		}
	}

	public string ShortName {
		get {
			// type is a UnityEngine.Object, so this test is false for a null or destroyed type and
			// the placeholder text is returned.
			return type ? type.ShortName : "SHORT NAME N/A";
		}
	}

	public string FullName {
		get {
			return type ? type.FullName : "LONG NAME N/A";
		}
	}

	public void Tooltip()
	{
		GUI.Label(new Rect(0, 0, 210, 100),  FullName + ": (" + location.x + ", " + location.y + ")");
		GUI.Label(new Rect(0, 100, 210, 100), "Connected: " + (connected == Path.lastConnected));
	}

	public Vector2 TooltipSize() {
		return new Vector2(250, 200);
	}
	
	public int Order {
		get {
			return 2;
		}
	}
	
	public Color TipColor {
		get {
			return tipColor;
		}
	}
	
	public Texture2D Icon {
		get {
			return type.Icon;
		}
	}
	
	public string Description {
		get {
			return type.Description;
		}
	}
	
	public string LikeDescription {
		get {
			return type.LikeDescription;
		}
	}

	public string DislikeDescription {
		get {
			return type.DislikeDescription;
		}
	}

	public int Value {
		get {
			return type.Value;
		}
	}

	public int Multiplier {
		get {
			return type.Multiplier;
		}
	}

	public bool Passable {
		// A grave or an impassable square type blocks movement, and so can the item; an empty
		// square depends on its type alone.
		get { return !HasGrave && type.passable && (item == null || item.Passable); }
	}

	public void SaveToXml (XmlWriter writer) {
		writer.WriteStartElement("square");

		writer.WriteStartAttribute("type");
		writer.WriteValue(type.FullName);
		writer.WriteEndAttribute();

		// The attribute is left out for TileType.None, so a square without a tile writes no
		// tileType.
		if (tileType != TileType.None) {
			writer.WriteStartAttribute("tileType");
			writer.WriteValue(tileType.ToString());
			writer.WriteEndAttribute();
		}

		SaveLoad.SaveLocation(location, writer);

		// Only items whose type has saved set are written as a child inside the square element.
		if (item != null && item.type != null && item.type.saved) {
			item.SaveToXml(writer);
		}

		writer.WriteEndElement();
	}
	
	public void LoadFromXml (XmlReader reader) {
		// We don't use this method, instead we use straight up static methods.
	}
}
