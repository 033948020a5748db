/*
 * Picks a weighted random digging reward and shows its prefab above the player for two seconds
 * while the interface is in an animating state. It then applies the reward's effect, which is
 * chosen by the reward's name: cash with matching coin particles, or an old boot placed in the
 * player's hand.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Scripts/DiggingRewards")]
public class DiggingRewards : MonoBehaviour
{
	public DiggingReward[] diggingRewards;

	public ParticleEmitter coinParticles;

	public SquareItemType oldboot;
	
	public IEnumerator Reward()
	{
		DiggingReward reward = PickReward();
		GameObject visual = Instantiate(reward.visualPrefab, Player.transform.position + new Vector3(0,2,0), Quaternion.identity) as GameObject;
		visual.transform.parent = Player.transform;
		InterfaceStates.SetAndPush(InterfaceState.ANIMATING);
		yield return new WaitForSeconds(2);
		InterfaceStates.Pop();
		
		Destroy(visual);
		
		RewardEffect(reward);
	}

	void RewardEffect(DiggingReward diggingReward)
	{
		if (!Player.tools || !coinParticles)
			return;

		// A name that matches no case gives nothing.
		switch (diggingReward.name)
		{
		case "money3":
			Tutorials.ShowTip("digCash");
			Player.AddMoney(3);
			coinParticles.Emit(3);
			break;
		case "money10":
			Tutorials.ShowTip("digCash");
			Player.AddMoney(10);
			coinParticles.Emit(10);
			break;
		case "money15":
			Tutorials.ShowTip("digCash");
			Player.AddMoney(15);
			coinParticles.Emit(15);
			break;
		case "oldboot":
			Tutorials.ShowTip("boot");
			Player.tools.SwitchTool("Hand");
			Player.SetHolding(oldboot.CreateInstance(Vector3.zero, Quaternion.identity));
			break;
		}
	}
	
	DiggingReward PickReward()
	{
		float rand = Random.value;
		float prob = 0;

		// Adds up each reward's chance until the total passes the random value between 0 and 1.
		// For example, chances 0.5 and 0.3 give the first reward below 0.5 and the second from 0.5
		// up to 0.8. A value above the sum falls back to the first entry.
		for (int i = 0; i < diggingRewards.Length; ++i)
		{
			prob += diggingRewards[i].percentageChance;
			
			if (rand < prob)
				return diggingRewards[i];
		}
		
		return diggingRewards[0];
	}
}

[System.Serializable]
public class DiggingReward
{
	[DontLocalize]
	public string name;
	public float percentageChance;
	public GameObject visualPrefab;
	public AudioClip sound;
}
