/*
 * Static stock registry that maps each stockable to its owned and available counts.
 * InitializeStockable registers a stockable along with its weighted entries in pickingList.
 * UpdateAvailability resets every available count, then refills it from the first-day guarantees
 * and from itemsPerDay weighted random draws. SaveToXml and LoadFromXml store owned and available
 * per item as stockitem attributes inside a stock element, and loading overwrites only entries
 * that are already registered.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Stock {
	public static Dictionary<IStockable, StockCount> stock;
	public static int itemsPerDay;
	
	/// <summary>
	/// Holds each stockable as many times as its Availability, which weights the random draws: an
	/// item with Availability 3 is three times as likely as one with 1.
	/// </summary>
	public static List<IStockable> pickingList = new List<IStockable>();
	
	private static SquareItemType[] guaranteedFirstDayItems;
	
	public static void SaveToXml(XmlWriter writer) {
		if (writer == null) {
			Debug.LogError("Null writer");
			return;
		}
		
		writer.WriteStartElement("stock");
		
		if (stock != null) {
			foreach (IStockable s in stock.Keys) {
				if (s == null) return;
				
				writer.WriteStartElement("stockitem");
				
				writer.WriteStartAttribute("name");
				writer.WriteValue(s.FullName);
				writer.WriteEndAttribute();
				
				writer.WriteStartAttribute("owned");
				writer.WriteValue(stock[s].owned);
				writer.WriteEndAttribute();
				
				writer.WriteStartAttribute("available");
				writer.WriteValue(stock[s].available);
				writer.WriteEndAttribute();
				
				writer.WriteEndElement();
			}
		}
		
		writer.WriteEndElement();
	}
	
	public static void LoadFromXml(XmlReader reader) {
		if (reader == null || stock == null) {
			Debug.LogError("Null Error");
			return;
		}
		
		// The reader must be positioned on the stock element; it reads until that element's end
		// tag and consumes it.
		if (reader.LocalName == "stock") {
			while (reader.Read()) {
				if (reader.LocalName == "stockitem") {
					string name = reader.GetAttribute("name");
					int owned = int.Parse(reader.GetAttribute("owned"));
					int available = int.Parse(reader.GetAttribute("available"));
					SquareItemType res = Grid.GetSquareItemTypeFromName(name);
					
					// The named type must already be registered, because the dictionary indexer
					// throws for an unknown key.
					stock[res].owned = owned;
					stock[res].available = available;
				} else if (reader.LocalName == "stock" && reader.NodeType == XmlNodeType.EndElement) {
					reader.ReadEndElement();
					break;
				} else {
					Debug.LogError("Unexpected XML State near Stock.");
				}
			}
		}
	}
	
	/// <summary>
	/// Must run before UpdateAvailability, which reads both values.
	/// </summary>
	public static void InitializeStatics(int itemsPerDay, SquareItemType[] guaranteedFirstDayItems) {
		Stock.itemsPerDay = itemsPerDay;
		Stock.guaranteedFirstDayItems = guaranteedFirstDayItems;
	}
	
	public static List<IStockable> GetStockablesByType(StockCategory cat) {
		if (stock == null) {
			stock = new Dictionary<IStockable, StockCount>();
		}
		
		List<IStockable> res = new List<IStockable>();
		foreach (IStockable s in stock.Keys) {
			if (s == null) continue;			
			if (s.Category == cat) {
				res.Add(s);
			}
		}
		return res;
	}
	
	public static void InitializeStockable(IStockable s) {
		if (s == null) return;
		
		if (stock == null) {
			stock = new Dictionary<IStockable, StockCount>();
		}
		
		// A stockable registered twice keeps its first count and gains no further picking entries.
		if (!stock.ContainsKey(s)) {
			for (int i = 0; i < s.Availability; i++) {
				pickingList.Add(s);
			}
			stock[s] = new StockCount();
			stock[s].owned = s.StartAmount;
		}
	}
	
	public static void ClearStock() {
		if (stock != null) {
			stock.Clear();
		}
		pickingList.Clear();
	}
	
	public static void UpdateAvailability() {
		if (stock == null) return;
		
		foreach (IStockable s in stock.Keys) {
			if (s == null) continue;
			// Counts are zeroed first, so each day's availability replaces the previous day's
			// instead of adding to it.
			stock[s].available = 0;
		}
		
		// On day 1 each listed type gets one extra unit, so a type listed twice gets two.
		if (TimeManager.instance && TimeManager.instance.day == 1 && guaranteedFirstDayItems != null) {
			foreach (SquareItemType itemType in guaranteedFirstDayItems) {
				if (itemType != null) {
					stock[itemType].available++;
				}
			}
		}
		
		// Draws can repeat: with itemsPerDay 5, one item can end up with available 3 and others
		// with 0.
		for (int i = 0; i < itemsPerDay; i++) {
			stock[Randomx.Element<IStockable>(pickingList)].available++;
		}
	}
}

public class StockCount {
	public int owned;
	public int available;
}
