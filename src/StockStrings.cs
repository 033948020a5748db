/*
 * Holds singular and plural display names for each stock category. Static lookups cast the
 * category to an array index and read from the first instance to wake.
 */
using UnityEngine;

[AddComponentMenu("Scripts/StockStrings")]
public class StockStrings : MonoBehaviour {
    
    public string[] stockStrings = new string[6] { "Tool",  "Headstone",  "Structure",  "Flower",  "Other",  "None"  };
    public string[] stockStringsPlural = new string[6] { "Tools",  "Headstones",  "Structures",  "Flowers",  "Others",  "None"  };

    private static StockStrings i;
    public static string StockName (StockCategory category)
    {
        // The enum value is used as the index, so it must be below the array length; with the
        // default six entries, value 5 gives None.
        return i.stockStrings[(int) category];
    }
    
    public static string StockNamePlural (StockCategory category)
    {
        return i.stockStringsPlural[(int) category];
    }
	// Use this for initialization
	protected void Awake () {
        if (!i)
        {
            i = this;
        }
	}
}
