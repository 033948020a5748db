/*
 * A named, tooltipped item with cost, owned and available counts, category, wealth and Buy.
 */
using UnityEngine;

public interface IStockable : INamed, ITooltipped
{
	int Cost			{ get; }
	int Owned			{ get; }
	int Available		{ get; }
	int StartAmount		{ get; }
	int Availability	{ get; }

	StockCategory Category{ get; }
	
	int Wealth			{ get; }

	void Buy();
}
