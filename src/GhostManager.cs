/*
 * Spawns ghosts at two configured hours. At the first hour, wimpy ghosts rise over finished graves
 * at random. At the second, one mother ghost appears at its prefab's own position.
 */
using UnityEngine;
using System;

[AddComponentMenu("Game Controllers/Ghost Manager")]
public class GhostManager : MonoBehaviour, IEvent
{
	public GhostMovement wimpyGhostPrefab;
	public GhostMovement motherGhostPrefab;
	public float wimpyGhostTime = 18;
	public float motherGhostTime = 23.9f;

	protected void Start ()
	{
		TimeManager.RegisterEvent(wimpyGhostTime, 0, this);
		TimeManager.RegisterEvent(motherGhostTime, 1, this);
	}
	
	public void Trigger (int id)
	{
		if (id == 0)
		{
			// Wimpy ghost event
			int scale = JobManager.GetLevel() * 8 + 2;
			// For example, level 1 with 20 graves gives 10/20 = 0.5 per grave, so about level*8+2
			// ghosts are expected when every grave is finished.
			float chance = (float)scale / Grave.graves.Count;
			
			foreach (Grave grave in Grave.graves)
			{
				if (grave != null && grave.finished && UnityEngine.Random.value < chance && wimpyGhostPrefab)
				{
					// Spawn a wimpy ghost at this grave
					GhostMovement ghost = (GhostMovement)Instantiate(wimpyGhostPrefab,
						grave.gravePit.position + Vector3.up*1.6f, grave.gravePit.rotation);
					// Stops the new ghost from colliding with the pit it rises from.
					if (ghost.collider && grave.gravePit && grave.gravePit.collider)
						Physics.IgnoreCollision(grave.gravePit.collider, ghost.collider);
				}
			}
		}
		else if (motherGhostPrefab) // id == 1
		{
			// Mother ghost event
			Instantiate(motherGhostPrefab, motherGhostPrefab.transform.position, motherGhostPrefab.transform.rotation);
		}
	}
}
