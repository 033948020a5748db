/*
 * Queues funeral jobs and spawns a hearse for a queued job, or for a pending boss funeral, when a
 * hearse path is free. Trigger runs at each configured funeral hour and right after anything is
 * scheduled. Each spawn takes a slot in locationsUsed, and NotifyDone gives that slot back. The
 * first path and location are used while firstInUse is false; otherwise the second is used.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Funerals/FuneralScheduler")]
public class FuneralScheduler : MonoBehaviour, IEvent
{
	public static FuneralScheduler instance;
	
	/// <summary>
	/// Jobs waiting for a free hearse, served in the order they were scheduled.
	/// </summary>
	LinkedList<Job> scheduledFunerals;
	
	public bool bossFuneral;
	
	public CarController hearse;
	public CarPath[] hearsePath;
	public SquareItemType funeralNPC, bossFuneralNPC;
	public Vector2[] funeralNPCLocations;
	
	public float[] funeralTimes;
	
	int locationsUsed;
	bool firstInUse;
	
	protected void Awake()
	{
		scheduledFunerals = new LinkedList<Job>();
	
		if (!instance)
			instance = this;
		else
			Debug.LogError("Two instances of FuneralScheduler", this);
	}

	protected void Start()
	{
		foreach (float t in funeralTimes)
		{
			TimeManager.RegisterEvent(t, 0, this);
		}
	}
	
	public static void ScheduleFuneral(Job job)
	{
		if (!instance)
			return;
		
		instance.scheduledFunerals.AddLast(job);
		instance.Trigger(0);
	}
	
	public static void ScheduleBossFuneral()
	{
		if (!instance)
			return;
		
		instance.bossFuneral = true;
		instance.Trigger(0);
	}
	
	public static void ClearSchedule()
	{
		if (!instance || instance.scheduledFunerals == null)
			return;
		
		instance.scheduledFunerals.Clear();
	}
	
	/// <summary>
	/// Frees every slot at once and leaves the queue as it is.
	/// </summary>
	public static void ResetPaths()
	{
		if (!instance)
			return;
		
		instance.firstInUse = false;
		instance.locationsUsed = 0;
	}
	
	public static void NotifyDone(CarPath path)
	{
		if (!instance)
			return;
		
		// Only a hearse finishing on the first path clears firstInUse, which lets the next spawn
		// take that path again.
		instance.locationsUsed--;
		if (path == instance.hearsePath[0])
			instance.firstInUse = false;
	}
	
	public void Trigger(int id)
	{
		// A boss funeral goes before any queued job. Each call spawns at most one hearse. With two
		// paths and locationsUsed at 2, nothing spawns until NotifyDone frees a slot.
		if (bossFuneral && locationsUsed < hearsePath.Length)
		{
			bossFuneral = false;
			
			CarController hc;
			if (!firstInUse)
			{
				// Spawn from off screen
				IntVector2 spawnPoint = (IntVector2)funeralNPCLocations[0];
				
				if (hearsePath == null)
					return;
				hc = Car.SpawnCar(hearse, hearsePath[0], bossFuneralNPC, spawnPoint);
				firstInUse = true;
			}
			else
			{
				// Spawn from off screen
				IntVector2 spawnPoint = (IntVector2)funeralNPCLocations[1];
				
				hc = Car.SpawnCar(hearse, hearsePath[1], bossFuneralNPC, spawnPoint);
			}
			hc.bossFuneral = true;
			locationsUsed++;
		}
		else if (scheduledFunerals != null
			&& scheduledFunerals.Count > 0 && locationsUsed < hearsePath.Length)
		{
			Job job = scheduledFunerals.First.Value;
			scheduledFunerals.RemoveFirst();
			
			CarController hc;
			if (!firstInUse)
			{
				// Spawn from off screen
				IntVector2 spawnPoint = (IntVector2)funeralNPCLocations[0];
				
				hc = Car.SpawnCar(hearse, hearsePath[0], funeralNPC, spawnPoint);
				firstInUse = true;
			}
			else
			{
				// Spawn from off screen
				IntVector2 spawnPoint = (IntVector2)funeralNPCLocations[1];
				
				hc = Car.SpawnCar(hearse, hearsePath[1], funeralNPC, spawnPoint);
			}
			hc.job = job;
			locationsUsed++;
		}
	}
}
