/*
 * Describes a kind of placeable item together with its shop listing. Inspector fields hold its
 * names, flags and pricing, and the owned and available counts are looked up in Stock.stock with
 * this instance as the key. Buy moves one unit from available to owned. Tooltip draws the merchant
 * panel from localized static strings. CreateInstance clones the object and swaps this component
 * for a SquareItem that refers back to this type.
 */
using UnityEngine;

[AddComponentMenu("Valuables/SquareItemType")]
public class SquareItemType : AbstractSquareItem, IValuable, IStockable, INamed, ITooltipped {
	public int startAmount;
	public bool special;
	public bool passable;
	public bool magic;
	public float magicMultiplier;
	public Texture2D icon;
	public string shortName;
	public string fullName;
	public string description;
	public string likeDescription;
	public string dislikeDescription;

	// Stock item info.
	public int cost = 1;
	public int availability = 10;
	public bool saved = true;
	public StockCategory category = StockCategory.None;
	public int wealthLevel = -1;

	// Merchant text.
	private static string magicString;
	private static string costString;
	private static string ownedString;
	/// <summary>
	/// Tooltip reads these three strings, so this must run before any item tooltip is drawn for its
	/// labels to have text.
	/// </summary>
	public static void InitializeStatics(string magicString, string costString, string ownedString) {
		SquareItemType.magicString = magicString;
		SquareItemType.costString = costString;
		SquareItemType.ownedString = ownedString;
	}

	public int Cost {
		get { return cost; }
	}

	public int Owned {
		get { return Stock.stock[this].owned; }
	}
	
	public int Available {
		get { return Stock.stock[this].available; }
	}

	public int StartAmount {
		get { return startAmount; }
	}

	public int Availability {
		get { return availability; }
	}

	public StockCategory Category {
		get { return category; }
	}

	public int Wealth {
		get { return wealthLevel; }
	}

	/// <summary>
	/// Returns without change when the stock table or this type's entry is missing; otherwise one
	/// unit moves from available to owned.
	/// </summary>
	public void Buy() {
		if (Stock.stock == null || Stock.stock[this] == null) return;
		StockCount count = Stock.stock[this];
		count.available--;
		count.owned++;
	}

	public string ShortName {
		get { return shortName; }
	}
	
	public string FullName {
		get { return fullName; }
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
			// The markup is at least 1: cost 10 with multiplier 0.5 gives 10 + 5 = 15, while cost
			// 1 gives (int)0.5 = 0, raised to 1, for a value of 2.
			return cost + Mathfx.Max(1, (int)(cost * Difficulty.Get().markupMultiplier));
		}
	}

	public void Tooltip()
	{
		/**
		 * Tooltip lines: Name/icon, cost/magicString, description, and if not magic, owned/available.
		 */
		// First line is icon and name.
		GUI.Label(new Rect(0, 0, 50, 50), Icon, "ResizableWell");
		GUI.Label(new Rect(50, 0, 310, 25), Localization.Translate(fullName));
		
		// Magic items show the magic text where the cost would go and skip the owned/available
		// line; otherwise ownedString is a format taking Owned as {0} and Available as {1}.
		if (magic) {
			// Second line is magic text.
			GUI.Label(new Rect(50, 25, 360, 25), Localization.Translate(magicString));
			// Third line is description.
			GUI.Label(new Rect(0, 60, 360, 75), Localization.Translate(description));
		}
		else {
			// Second line is cost.
			GUI.Label(new Rect(50, 25, 360, 25), Localization.Translate(costString) + GraveyardGUI.Cash(Cost));
			// Third line is description.
			GUI.Label(new Rect(0, 60, 360, 75), Localization.Translate(description));
			// Fourth line is owned/available.
			GUI.Label(new Rect(0, 130, 360, 50), string.Format(Localization.Translate(ownedString), Owned, Available));
		}
	}
	
	public Vector2 TooltipSize() {
		return new Vector2(400, 250);
	}
	
	public int Order {
		get {
			return 1;
		}
	}
	
	public Color TipColor {
		get {
			return Color.white;
		}
	}

	public SquareItem CreateInstance(Vector3 position, Quaternion rotation) {
        SquareItemType t = (SquareItemType)Instantiate(this, position, rotation);
		SquareItem squareItem = (SquareItem)t.gameObject.AddComponent(typeof(SquareItem));
		squareItem.type = this;
		squareItem.collectible = collectible;
		// Only the cloned SquareItemType component is destroyed, leaving the new GameObject with a
		// SquareItem whose type is this original.
		Destroy(t);
		return squareItem;
	}
}
