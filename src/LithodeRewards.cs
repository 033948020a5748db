/*
 * Computes the lithodes paid for a burial: a per-level base plus a bonus scaled by where the
 * funeral score falls within the job type's price range, using tuning values held on a single
 * instance.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LithodeRewards")]
public class LithodeRewards : MonoBehaviour 
{
	public static LithodeRewards instance;
	
	public int[] lithodesPerGraveForLevel = {15,15,20,20};
	

	public int maxBonus;
	
	public Transform lithodeEffect;
	
	public SquareItemType lithodePickup;

	public static int LithodesForBurial(Job j)
	{
		if(j == null)
		{
			// A null job skips the calculation and returns a fixed 10000.
			return 10000;
		}
		
		
		JobTypeDef def = j.GetTypeDef();
		
		
		
		// Example: maxBonus 10, lowerPrice 100, upperPrice 200, score 150 gives InverseLerp 0.5
		// and a bonus of 5. The int cast truncates, and scores outside the range clamp to 0 or
		// maxBonus.
		int bonus = (int) (instance.maxBonus * Mathf.Clamp01(Mathf.InverseLerp(def.lowerPrice, def.upperPrice, j.scoreAtFuneral)));

		// GetLevel indexes the array, so the level must lie within its length (four entries by
		// default).
		return instance.lithodesPerGraveForLevel[JobManager.GetLevel()] + bonus;
	}
	
	
	void Awake()
	{
		if(!instance)
		{
			instance = this;
		}
		else
		{
			Debug.LogError("Two Instances of Lithode Rewards, one on ",this);
		}
	}
}
