/*
 * Spawns a delivery van at a daily arrival hour and sends it off at the departure hour, using
 * three TimeManager events. Each event that passes the day check flips the away flag, so spawns
 * and departures alternate. Cleanup resets the flag to away.
 */
using UnityEngine;

[AddComponentMenu("Tests/DeliveryScheduler")]
public class DeliveryScheduler : MonoBehaviour, IEvent, ICleanup
{
	public CarController deliveryVan;
	public CarPath deliveryPath;
	public Vector2 deliveryNPCLocation;
	public SquareItemType deliveryNPC;
	
	public float arrivalHour = 8;
	public float departHour = 17;
	public float firstDayArrivalHour = 999;
	
	bool away = true;
	
	private CarController van;
	
	protected void Start()
	{
		TimeManager.RegisterEvent(arrivalHour, 0, this);
		TimeManager.RegisterEvent(firstDayArrivalHour, 1, this);
		TimeManager.RegisterEvent(departHour, 2, this);
		TimeManager.RegisterCleanup(this);
	}
	
	public void Trigger(int id)
	{
		if (!TimeManager.instance)
			return;
		
		// Id 0 is the usual arrival and is skipped on day 1. Id 1 is the first-day arrival and is
		// skipped from day 2 on.
		if (id == 0 && TimeManager.instance.day == 1
			|| id == 1 && TimeManager.instance.day > 1)
			return;
		
		if (away)
		{
			van = Car.SpawnCar(deliveryVan, deliveryPath, deliveryNPC, (IntVector2)deliveryNPCLocation);
		}
		else
		{
			if (van != null)
				van.ForceLeave();
		}
		
		away = !away;
	}
	
	public void Cleanup()
	{
		away = true;
	}
	
	public void CleanupForLoad()
	{
		Cleanup();
	}
}
