/*
 * Runs the boss form of a funeral. The factory builds a host object and starts it. The overridden
 * coroutine walks the mourners from the car to squares around the boss structure, calls the burial
 * and plays the soulstream effect, then sends the mourners back. It reuses the base class's
 * counters, mourner list and timing statics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Funerals/BossFuneral")]
public class BossFuneral : Funeral{
	BossJob bossJob;

	/// <summary>
	/// Needs its own factory because the base one adds a plain Funeral; bossJob is set before
	/// StartFuneral because MainLoop reads it straight away.
	/// </summary>
	public static Funeral DoFuneral(CarController car, BossJob job){
		GameObject o = new GameObject("Funeral");
		
		BossFuneral f = (BossFuneral)o.AddComponent(typeof(BossFuneral));
		f.car = car;
		f.bossJob = job;
		
		f.StartFuneral();
		return f;
	}
	
	protected override IEnumerator MainLoop(){
		if(bossJob == null){
			yield break;
		}

		funeralgoers = new List<Funeralgoer>();
		safeSquares = ValidSquares(bossJob.structure,car.spawnLocation);
		if(safeSquares.Count==0){
			Debug.LogError("Found no safe Squares in  funeral");
			yield break;
		}		
		
		for(int i=0; i<funeralgoerCount; i++){
			//spawn 
			int r = Randomx.Index(funeralgoerPrefabs.Length);
			Funeralgoer f = (Funeralgoer)Instantiate (i==0?priest:funeralgoerPrefabs[r], Grid.GetSquare(car.spawnLocation).transform.position + funeralgoerPrefabs[r].spawnHeight*Vector3.up,Quaternion.identity);
			funeralgoers.Add (f);
			f.funeral = this;
			//go
			f.GoTo(safeSquares[i%safeSquares.Count].transform.position,Grid.GetSquare(bossJob.structure.soulstreamSquare).transform.position);
			yield return StartCoroutine( WaitForSecondsSkippable(arriveSpacing));
		}
		
		while(arrived < funeralgoerCount){
			yield return 0;
		}
		
		yield return StartCoroutine( WaitForSecondsSkippable(funeralDuration));
		
		bossJob.Burial();
		//burial particle stuff
		Vector3 pos = Grid.GetSquare(bossJob.structure.soulstreamSquare).transform.position;
		Instantiate(particleEffect,pos+particleEffect.transform.position.y*Vector3.up,Quaternion.identity);
		
		finalDestination = true;
		arrived = 0;
		foreach(Funeralgoer f in funeralgoers){
			f.GoTo(Grid.GetSquare(car.spawnLocation).transform.position);
			yield return StartCoroutine( WaitForSecondsSkippable(leaveSpacing));
		}
		
		while(arrived < funeralgoerCount){
			yield return 0;
		}
		
		car.SpawnNPC();
		
		TimeManager.DeregisterCleanup(this);
	}
	
	/// <summary>
	/// Hides the base search rather than overriding it, since static methods cannot be virtual; it
	/// returns an empty list for a missing or destroyed structure.
	/// </summary>
	new public static List<Square> ValidSquares(BossStructure structure, IntVector2 start){
		List<Square> result = new List<Square>();
		
		if(!structure){
			return result;
		}
		
		foreach(Square s in Grid.FlattenSquareArray(structure.funeralSquares.GetSquaresFromSelection())){
			// Keeps a square only if it is passable, not yet listed and reachable from start
			// according to GetPath's valid flag.
			if(s.Passable && !result.Contains (s)){
				bool valid = false;
				Grid.GetPath(Grid.GetSquare(start), s,0,out valid);
				if(valid){
					result.Add (s);
				}
			}
		}
		return result;
	}
}
