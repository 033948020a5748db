/*
 * Keeps the list of progress prizes in a singleton and controls when the player may claim one.
 * RevealNextPrizes makes prizes available in list order using a saved cursor. AllowOnePrize plays
 * a sound, sets off fireworks and opens a picker menu that pauses game time. OnGUI draws that menu
 * as a grid, where clicking an available prize activates it and closes the menu. The cursor and
 * each prize's status are written to and restored from XML, matched by name, and every static
 * method goes through the instance stored in Awake.
 */
using UnityEngine;
using System.Xml;

public class ProgressRewardManager : MonoBehaviour
{
	private static
	ProgressRewardManager instance;

	private
	bool showMenu;

	public
	AudioClip newPrizeSound;

	public
	ProgressReward[] progressRewards;

	/// <summary>
	/// Cursor for RevealNextPrizes; it only grows, and values past the array end are ignored by
	/// RevealPrize.
	/// </summary>
	private
	int nextPrizeIndex;

	public
	int width = 700;

	public
	int height = 550;

	/// <summary>
	/// Number of prizes per row in the picker grid.
	/// </summary>
	public
	int columns = 3;
	
	/// <summary>
	/// Writes an element like progressrewards nextPrizeIndex="2" with one reward child per prize
	/// holding name and state. The state is the enum name, so LoadFromXml can parse it back with
	/// Enum.Parse.
	/// </summary>
	public static
	void SaveToXml(XmlWriter writer)
	{
		writer.WriteStartElement("progressrewards");
			writer.WriteStartAttribute("nextPrizeIndex");
				writer.WriteValue(instance.nextPrizeIndex);
			writer.WriteEndAttribute();
			
			foreach(ProgressReward r in instance.progressRewards)
			{
				writer.WriteStartElement("reward");
					writer.WriteStartAttribute("name");
						writer.WriteValue(r.rewardName);
					writer.WriteEndAttribute();
					writer.WriteStartAttribute("state");
						writer.WriteValue(r.GetStatus().ToString());
					writer.WriteEndAttribute();
				writer.WriteEndElement();
			}
			
		writer.WriteEndElement();
	}
	
	public static
	void LoadFromXml(XmlReader reader)
	{
		// Expects the reader to be positioned on the progressrewards start element.
		if(reader.LocalName != "progressrewards")
		{
			Debug.LogError("Bad Xml state near progressrewards");
			return;
		}
		
		instance.nextPrizeIndex = int.Parse(reader.GetAttribute("nextPrizeIndex"));
		
		// Reading stops at the first node not named reward, normally the closing tag, which
		// ReadEndElement then consumes.
		while(reader.Read())
		{
			if(reader.LocalName == "reward")
			{
				string name = reader.GetAttribute("name");
				
				PrizeStatus status = (PrizeStatus) System.Enum.Parse(typeof(PrizeStatus), reader.GetAttribute("state"));
				
				// Matching by name keeps saved states valid if the array is reordered, and names
				// with no match are skipped. SetStatus runs the full transition, so loading an
				// owned prize reapplies its effect.
				foreach(ProgressReward r in instance.progressRewards)
				{
					if(r.rewardName == name)
					{
						r.SetStatus(status);
						break;
					}
				}
			}
			else
				break;
		}
		reader.ReadEndElement();
	}

	public static
	void ResetAvailability(int i)
	{
		// Out-of-range indices or a missing array are silently ignored.
		if(instance.progressRewards == null || i >= instance.progressRewards.Length || i < 0)
		{
			return;
		}

		instance.progressRewards[i].SetStatus( PrizeStatus.AVAILABLE );
	}

	public static
	bool HasReward(int i)
	{
		if(instance.progressRewards == null || i >= instance.progressRewards.Length || i < 0)
		{
			return false;
		}

		return instance.progressRewards[i].GetStatus() == PrizeStatus.OWNED;
	}

	public static
	void RevealNextPrizes(int count)
	{

		// Example: cursor 2 and count 3 reveal prizes 2, 3 and 4, leaving the cursor at 5.
		for(;count > 0;count--)
		{
			RevealPrize(instance.nextPrizeIndex++);
		}
	}

	public static
	void RevealPrize(int i)
	{
		if(instance.progressRewards == null || i >= instance.progressRewards.Length || i < 0)
		{
			return;
		}
		instance.progressRewards[i].Reveal();
	}

	public static
	void AllowOnePrize()
	{
		AudioSource.PlayClipAtPoint(instance.newPrizeSound, Vector3.zero);
		instance.OpenMenu();
		Fireworks.CreateShow(30);
	}
	
	void Awake()
	{
		if(!instance)
		{
			instance = this;

		}
		else
		{
			Debug.Log("Multiple instances of Reward Manager. One of them is on : " + name, this);
		}
	}
	
	
	void OpenMenu()
	{
		// Opens only when the interface allows it and the menu is not already open. CloseMenu pops
		// the state and unpauses, so the two must stay paired.
		if(InterfaceStates.AllowedAction(InterfaceAction.MENUOPEN) && !showMenu)
		{
			showMenu = true;
			InterfaceStates.SetAndPush(InterfaceState.MENU);
			TimeManager.Pause();
		}
	}


	void CloseMenu()
	{
		if(showMenu)
		{
			showMenu = false;
			InterfaceStates.Pop();
			TimeManager.UnPause();
		}
	}

	/// <summary>
	/// True if any non-null prize is available to pick.
	/// </summary>
	bool thereIsAPrizeToPick()
	{
		if(progressRewards == null)
		{
			return false;
		}
		foreach(ProgressReward r in progressRewards)
		{
			if(r == null)
				continue;
			if(r.GetStatus() == PrizeStatus.AVAILABLE)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Rotates the array right by one: [A, B, C] becomes [C, A, B].
	/// </summary>
	[ContextMenu("Fix Array")]
	public
	void FixArray()
	{
		ProgressReward first = progressRewards[progressRewards.Length - 1];


		for(int i = progressRewards.Length - 2; i >= 0 ; i--)
		{
			progressRewards[i + 1] = progressRewards[i];
		}
		
		progressRewards[0] = first;
	}
	
	
	void OnGUI()
	{
		if( !showMenu )
			return;
		
		// If nothing is pickable, the menu closes itself instead of drawing.
		if(!thereIsAPrizeToPick())
		{
			Debug.Log("Reward menu was open but there were no available choices.");
			CloseMenu();
			return;
		}
		
		// Centres the picker box on the screen.
		Rect r = new Rect( (Screen.width - width) /2, (Screen.height - height) / 2, width, height);
		
		GUILayout.BeginArea(r, "", GraveyardGUI.skin.GetStyle("PrizeBoxStyle"));
		
		GUILayout.BeginHorizontal();
		
		if( progressRewards == null)
		{
			return;
		}
		
		for(int i = 0; i < progressRewards.Length; ++i)
		{
			if(progressRewards[i] == null)
				return;
			
			
			
			PrizeStatus status = progressRewards[i].GetStatus();
			
			switch(status)
			{
			case PrizeStatus.HIDDEN:
			case PrizeStatus.OWNED:
				GUILayout.Label(progressRewards[i].Icon(), GraveyardGUI.skin.GetStyle("PrizeOptionBoxStyle"));
				break;
			case PrizeStatus.AVAILABLE:
				if(GUILayout.Button(progressRewards[i].Icon(), GraveyardGUI.skin.GetStyle("PrizeOptionBoxStyle")))
				{
					progressRewards[i].Activate();
					CloseMenu();
				}

				Rect lr = GUILayoutUtility.GetLastRect();
				// The area's top-left corner, which GraveyardGUI.MouseOver combines with the last
				// rect from inside the area.
				IntVector2 pos = new IntVector2((Screen.width - width) /2, (Screen.height - height) / 2);
					if(GraveyardGUI.MouseOver(lr,pos))
					{
						Tooltips.Set(progressRewards[i]);
					}
					else
					{
						Tooltips.Unset(progressRewards[i]);
					}
				
				break;
			}
			// Starts a new row after every columns-th prize, except after the last one. With 3
			// columns, rows break after indices 2, 5 and so on.
			if( i % columns == columns - 1 && i != progressRewards.Length - 1 )
			{
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
			}
			
		}
		
		GUILayout.EndHorizontal();

		
		GUILayout.EndArea();
	}
}
