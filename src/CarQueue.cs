using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every spawned car waits at its spawn point, with its PauseCarMove switched off, until its way
/// in is clear: no car released before it on the same path, and none within clearDistance of it,
/// is still driving in to its stop. Cars at their stop or on their way out hold back nothing; once
/// released, PauseCarMove keeps the cars apart.
/// </summary>
[AddComponentMenu("Scripts/Car Queue")]
public class CarQueue : MonoBehaviour
{
	public float clearDistance = 3;

	private List<CarController> waiting = new List<CarController>();
	private List<CarController> drivingIn = new List<CarController>();

	public void AddCar(CarController car)
	{
		if (!car)
		{
			return;
		}
		// Switched off so that it cannot let the car go before the queue does.
		if (car.pauseCarMove != null)
		{
			car.pauseCarMove.gameObject.active = false;
		}
		waiting.Add(car);
	}

	void Update()
	{
		for (int i = drivingIn.Count - 1; i >= 0; i--)
		{
			if (!drivingIn[i] || !DrivingIn(drivingIn[i]))
			{
				drivingIn.RemoveAt(i);
			}
		}

		// Cars on one path go in the order they came; a held car holds back the later ones.
		List<CarPath> heldPaths = new List<CarPath>();
		for (int i = 0; i < waiting.Count; i++)
		{
			CarController car = waiting[i];
			if (!car)
			{
				waiting.RemoveAt(i);
				i--;
				continue;
			}
			if (heldPaths.Contains(car.carPath) || !WayInClear(car))
			{
				heldPaths.Add(car.carPath);
				continue;
			}
			waiting.RemoveAt(i);
			i--;
			drivingIn.Add(car);
			if (car.pauseCarMove != null)
			{
				car.pauseCarMove.gameObject.active = true;
			}
			car.SetObstructed(false);
		}
	}

	bool WayInClear(CarController car)
	{
		foreach (CarController other in drivingIn)
		{
			if (other.carPath == car.carPath
				|| (other.transform.position - car.transform.position).magnitude < clearDistance)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True until the car passes the node where it stops (the path's first waiting node, or its
	/// last node when it has none).
	/// </summary>
	static bool DrivingIn(CarController car)
	{
		CarNode[] path = car.carPath.path;
		int stop = path.Length - 1;
		for (int i = 0; i < path.Length; i++)
		{
			if (path[i].wait)
			{
				stop = i;
				break;
			}
		}
		return car.curNode <= stop;
	}
}
