/*
 * Describes a kind of grid cell: its passability, special and item flags, value and display texts.
 * CreateInstance clones the object, adds a Square that points back to this type, and destroys the
 * clone's own SquareType component.
 */
using UnityEngine;

[AddComponentMenu("Valuables/SquareType")]
public class SquareType : AbstractSquare, IValuable, INamed {
	public bool special;
	public bool canContainItems;
	public bool passable;
	public int value = 1;
	public Texture2D icon;
	[DontLocalize]
	public string shortName;
	[DontLocalize]
	public string fullName;
	[DontLocalize]
	public string description;
	[DontLocalize]
	public string likeDescription;
	[DontLocalize]
	public string dislikeDescription;

	public string ShortName {
		get {
			return shortName;
		}
	}
	
	public string FullName {
		get {
			return fullName;
		}
	}
	
	public Texture2D Icon {
		get {
			return icon;
		}
	}

	public string Description {
		get {
			return description;
		}
	}

	public string LikeDescription {
		get {
			return likeDescription;
		}
	}

	public string DislikeDescription {
		get {
			return dislikeDescription;
		}
	}

	public int Value {
		get {
			return value;
		}
	}

	public int Multiplier {
		get {
			// Square types carry no multiplier, so Square.Multiplier reports 1 for every square.
			return 1;
		}
	}

	public Square CreateInstance(Vector3 position, Quaternion rotation) {
        SquareType t = (SquareType)Instantiate(this, position, rotation);
		Square square = (Square)t.gameObject.AddComponent(typeof(Square));
		square.type = this;
		Destroy(t);
		return square;
	}
}
