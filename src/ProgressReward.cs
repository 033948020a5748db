/*
 * Describes one unlockable prize with a three-stage status: hidden, available or owned. SetStatus
 * moves between any two stages by calling Reveal, Activate, Deactivate and UnReveal in the needed
 * order. Activating applies the prize's effect: tractor mode on the power-up tool, one more owned
 * item per magic set entry, or the zombie-gone tool flag. Deactivating clears the tractor and
 * zombie-gone flags. The prize also supplies its own icon for the current stage, plus tooltip text
 * and size.
 */
using UnityEngine;

[System.Serializable]
public class ProgressReward : ITooltipped
{
	public
	string rewardName;

	public
	PrizeType type;

	public
	Texture icon_available;
	
	public
	Texture icon_unavailable;
	
	public
	Texture icon_owned;
	
	public
	string description;

	public
	SquareItemType[] MagicItemSet;

	public
	Tool powerUpTool;
	
	/// <summary>
	/// Private and not serialized by Unity; ProgressRewardManager saves and restores it through XML
	/// under rewardName.
	/// </summary>
	PrizeStatus status;
	
	
	public
	void Reveal()
	{
		// Only promotes a hidden prize, so calling it on an available or owned one leaves that
		// prize unchanged.
		if(status == PrizeStatus.HIDDEN)
			status = PrizeStatus.AVAILABLE;
	}
	
	void UnReveal()
	{
		status = PrizeStatus.HIDDEN;
	}
	
	public
	PrizeStatus GetStatus()
	{
		return status;
	}
	
	public
	Texture Icon()
	{
		switch(status)
		{
		case PrizeStatus.HIDDEN:
			return icon_unavailable;
		case PrizeStatus.AVAILABLE:
			return icon_available;
		default:
			// OWNED falls to the default branch.
			return icon_owned;
		}
	}
	
	public
	void Activate()
	{
		status = PrizeStatus.OWNED;

		EndgameManager.ShowTrophyAtEndgame(rewardName);

		switch(type)
		{
			case PrizeType.POWERUP:
				Debug.Log("Engaging Powerup :"+rewardName);
				powerUpTool.tractorMode = true;
				Tutorials.ShowTip("powerup");
				break;
			case PrizeType.MAGICSET:
				Debug.Log("Giving player magic set :" + rewardName);
				foreach(SquareItemType itemType in MagicItemSet)
				{
					// Stock.stock is keyed by item type; each magic item adds one to that item's
					// owned count.
					StockCount sc = Stock.stock[itemType];
        			++sc.owned;
				}

				Tutorials.ShowTip("magicitem");
				break;
			case PrizeType.ZOMBGON:
				Debug.Log("Giving player zombgon");
				if(Player.tools != null)
				{
					Player.tools.hasZombieGone = true;
				}
				break;
		}
	}
	
	void Deactivate()
	{
		status = PrizeStatus.AVAILABLE;

		EndgameManager.UnShowTrophyAtEndgame(rewardName);

		switch(type)
		{
			case PrizeType.POWERUP:
				Debug.Log("Un-engaging Powerup :"+rewardName);
				powerUpTool.tractorMode = false;
				break;
			case PrizeType.MAGICSET:

				break;
			case PrizeType.ZOMBGON:
				Debug.Log("removing zombgon");
				if(Player.tools != null)
				{
					Player.tools.hasZombieGone = false;
				}
				break;
		}
	}
	
	public
	void SetStatus(PrizeStatus newStatus)
	{
		if(newStatus == status)
			return;
		
		// Branches on the current stage. Hidden to owned reveals first so that Activate starts
		// from available. Owned to hidden deactivates, then hides.
		switch(status)
		{
		case PrizeStatus.HIDDEN:
			if(newStatus == PrizeStatus.OWNED)
			{
				this.Reveal();
				Activate();
			}
			if(newStatus == PrizeStatus.AVAILABLE)
			{
				this.Reveal();			
			}
			break;
		case PrizeStatus.AVAILABLE:
			if(newStatus == PrizeStatus.OWNED)
				Activate();
			if(newStatus == PrizeStatus.HIDDEN)
				UnReveal();
			break;
		case PrizeStatus.OWNED:
			if(newStatus == PrizeStatus.AVAILABLE)
				Deactivate();
			if(newStatus == PrizeStatus.HIDDEN)
			{
				Deactivate();
				UnReveal();
			}
			break;
		}
		
	}
	
	public
	void Tooltip()
	{
		// The text is drawn in a 260 by 150 rectangle inside the 300 by 150 tooltip box that
		// TooltipSize reports.
		Rect r = new Rect (0,0,260,150);
		GUI.Label(r, Localization.Translate( description ) );
	}
	
	public
	Vector2 TooltipSize()
	{
		return new Vector2(300, 150);
	}
	
	public
	int Order
	{
		get{ return 1; }
	}
	
	public
	Color TipColor
	{
		get{ return Color.white; }
	}
}
