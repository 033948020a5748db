using UnityEngine;

/// <summary>
/// The special item on a boss structure's soulstream square: using it while that structure's boss
/// can unlock spends the lithodes and unlocks the boss.
/// </summary>
[AddComponentMenu("Bosses/Lithode Spot")]
public class LithodeSpot : MonoBehaviour
{
	private void OnSpecial()
	{
		BossJob boss = JobManager.CurrentBossJob();
		SquareItem item = (SquareItem)GetComponent(typeof(SquareItem));
		if (boss != null && boss.structure && item.square.location.Equals(boss.structure.soulstreamSquare)
			&& boss.CanUnlock() && Tutorials.CanUseLithodeSpot())
		{
			boss.Unlock();
		}
	}
}
