using UnityEngine;

/// <summary>
/// Bingo the delivery man, whom the van leaves at the gate for the day: talking to him opens the shop.
/// </summary>
[AddComponentMenu("Scripts/Delivery NPC")]
public class DeliveryNPC : CarNPC
{
	/// <summary>
	/// Set by StaticInitializer (deliverymanTutorialIndex); during the tutorial the shop opens only at that step.
	/// </summary>
	public static int tutorialIndex;

	private void OnSpecial()
	{
		if (Tutorials.instance && !Tutorials.Action(tutorialIndex))
		{
			return;
		}
		BuyMenu.instance.OpenMenu();
	}
}
