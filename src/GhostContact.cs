/*
 * When the player enters this trigger, it stops the ghost, fails the move, shows a tip and ends
 * the day.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("Enemies/Ghost Contact")]
public class GhostContact : MonoBehaviour {
	public GhostMovement ghost;
	
	
	protected void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == Player.gameObject)
		{
			StartCoroutine(CaughtByGhost());
		}
	}
	
	
	IEnumerator CaughtByGhost()
	{
		if(ghost == null)
			yield break;
		
		ghost.enabled = false;
		
		MoveControllerPathfinder.FailTheMove();
		
		Tutorials.ShowTip("ghost");
		
		
		// Yields frame by frame while time is paused, so the bell's removal and the forced day end
		// come only after the pause.
		while(TimeManager.Paused)
		{
			yield return 1;
		}
		
		
		if(ghost.GetComponent(typeof(GhostBell)) != null)
			Object.Destroy(ghost.GetComponent(typeof(GhostBell)), 3);
		
		TimeManager.ForcedDayEnd();
	}
}
