/*
 * Component placed on the grid by SquareItemType.CreateInstance. It links itself to its Square,
 * reads passability, value and description texts from its SquareItemType, and writes its type and
 * rotation to XML. Select and Deselect register and unregister the item's tooltip and its square's
 * tooltip together.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System.Globalization;

[AddComponentMenu("Tests/Square Item")]
public class SquareItem : AbstractSquareItem, ITooltipped, IValuable {
	[HideInInspector]
	public SquareItemType type;

	public Square square;

	private Color tipColor = Color.gray;

	public void SaveToXml (XmlWriter writer) {
		writer.WriteStartElement("squareitem");
		
		writer.WriteStartAttribute("type");
		writer.WriteValue(type.FullName);
		writer.WriteEndAttribute();

		writer.WriteStartAttribute("rw");
		// Each quaternion component is written with the invariant culture, so the decimal
		// separator is a period in every locale.
		writer.WriteValue(transform.rotation.w.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute();
		
		writer.WriteStartAttribute("rx");
		writer.WriteValue(transform.rotation.x.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute();
		
		writer.WriteStartAttribute("ry");
		writer.WriteValue(transform.rotation.y.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute();

		writer.WriteStartAttribute("rz");
		writer.WriteValue(transform.rotation.z.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndAttribute();

		writer.WriteEndElement();
	}
	
	public void LoadFromXml (XmlReader reader) {
	}

	/// <summary>
	/// Links both ways, so Square.item points back here, and moves the item onto the square's
	/// position; square must not be null.
	/// </summary>
	public void Init (Square square) {
		this.square = square;
		this.square.item = this;
		transform.position = this.square.transform.position;
	}

	public Rect GridBounds {
		get {
			// A 1 by 1 rectangle whose origin is the square's grid location, for example location
			// (3, 5) gives Rect(3, 5, 1, 1).
			return new Rect(square.location.x, square.location.y, 1, 1);
		}
	}

	/// <summary>
	/// Removes this item's tooltip and its square's tooltip when the component is disabled.
	/// </summary>
	private void OnDisable () {
		Deselect();
	}

	public void OnMouseEnter () {
	}

	public void OnMouseExit () {
	}

	private void Select () {
		tipColor = Color.white;
		Tooltips.Set(this);
		if (square) {
			Tooltips.Set(square);
		}
	}

	private void Deselect () {
		tipColor = Color.gray;
		Tooltips.Unset(this);
		if (square) {
			Tooltips.Unset(square);
		}
	}

	public bool Passable {
		get {
			return type.passable;
		}
	}

	public void Tooltip()
	{
	}

	public Vector2 TooltipSize() {
		return new Vector2(350, 300);
	}
	
	public int Order {
		get {
			return 1;
		}
	}
	
	public Color TipColor {
		get {
			return tipColor;
		}
	}
	
	public Texture2D Icon {
		get {
			return type.icon;
		}
	}
	
	public string Description {
		get {
			return type.description;
		}
	}
	
	public string LikeDescription {
		get {
			return type.likeDescription;
		}
	}

	public string DislikeDescription {
		get {
			return type.dislikeDescription;
		}
	}

	public int Value {
		get {
			return type.Value;
		}
	}
}
