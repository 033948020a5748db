/*
 * Stages one funeral as a coroutine on its own game object: mourners walk from the car's spawn
 * square to reachable squares beside the grave, stand, trigger the burial and the lithode reward,
 * then walk back before the car spawns its NPC. Mourners report each arrival through
 * GotToDestination, counted in arrived; finalDestination switches their arrival from pausing to
 * self-destruction. TimeManager registration lets Cleanup stop it early, and InitializeStatics
 * must supply prefabs and timings first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Funerals/Funeral")]
public class Funeral : MonoBehaviour,ICleanup{
	protected static Funeralgoer[] funeralgoerPrefabs;
	protected static Funeralgoer priest;
	
	/// <summary>
	/// Shared by all funerals and not reset by InitializeStatics, so only the second funeral ever
	/// shows the cash tip.
	/// </summary>
	private static int funeralCount;
	
	/// <summary>
	/// Includes the priest; both arrival loops wait until arrived reaches this value.
	/// </summary>
	protected  int funeralgoerCount = 5;
	public Job job;
	
	public static float arriveSpacing = .1f;
	public static float leaveSpacing = .1f;
	public static float funeralDuration = 3.0f;
	
	protected static int firstFuneralTutorialIndex;
	protected static bool firstFuneralTutorialDone;
	protected static Soulstream particleEffect;
	
	public static void InitializeStatics(Funeralgoer[] funeralgoerPrefabs, 
		Funeralgoer priest, 
		float arriveSpacing, 
		float leaveSpacing, 
		float funeralDuration, 
		Soulstream particleEffect,
		int firstFuneralTutorialIndex){
		Funeral.funeralgoerPrefabs = funeralgoerPrefabs;
		Funeral.priest = priest;
		Funeral.arriveSpacing = arriveSpacing;
		Funeral.leaveSpacing = leaveSpacing;
		Funeral.funeralDuration = funeralDuration;
		Funeral.particleEffect = particleEffect;
		Funeral.firstFuneralTutorialIndex = firstFuneralTutorialIndex;
	}
	

	
	public static Funeral DoFuneral(CarController car, Job job){
		GameObject o = new GameObject("Funeral");
		
		Funeral f = (Funeral)o.AddComponent(typeof(Funeral));
		f.car = car;
		f.job = job;
		
		f.StartFuneral();
		return f;
	}
	
	public void StartFuneral(){
		TimeManager.RegisterCleanup(this);
		StartCoroutine( MainLoop());
	}
	
	protected CarController car;
	
	protected virtual IEnumerator MainLoop(){
		if(!car || job == null){
			yield break;
		}

		funeralgoers = new List<Funeralgoer>();
		safeSquares = ValidSquares(job.grave, car.spawnLocation);
		// An unreachable grave ends the funeral at once: the family's visitor comes out to refuse
		// the pay.
		if(safeSquares == null || safeSquares.Count == 0){
			job.reachable = false;
			car.SpawnNPC();
			TimeManager.DeregisterCleanup(this);
			yield break;
		}
		

		
		for(int i=0; i<funeralgoerCount; i++){
			//spawn 
			int r = Randomx.Index(funeralgoerPrefabs.Length);
			// Mourner 0 is always the priest.
			Funeralgoer f = (Funeralgoer)Instantiate (i==0?priest:funeralgoerPrefabs[r], Grid.GetSquare(car.spawnLocation).transform.position + funeralgoerPrefabs[r].spawnHeight*Vector3.up,Quaternion.identity);
			funeralgoers.Add (f);
			f.funeral = this;
			//go
			f.GoTo(safeSquares[i%safeSquares.Count].transform.position,job.grave.graveSquares[i%job.grave.graveSquares.Length].transform.position);
			yield return StartCoroutine( WaitForSecondsSkippable(arriveSpacing));
		}
		
		while(arrived < funeralgoerCount){
			yield return 0;
		}
		
		// The standing time is split around the burial; a funeralDuration of 3 gives 2.25 s before
		// it and 0.75 s before the lithodes appear.
		yield return StartCoroutine( WaitForSecondsSkippable(funeralDuration*.75f));
		
		job.Burial();

		//hook for tutorials
		HelpScreen.Touch();
		Tutorials.Action(firstFuneralTutorialIndex);

		
		//lithode rewards stuff
		Vector3 pos = (job.grave.graveSquares[0].transform.position + job.grave.graveSquares[1].transform.position)*.5f;
		Instantiate(particleEffect,pos+particleEffect.transform.position.y*Vector3.up,Quaternion.identity);
		yield return StartCoroutine( WaitForSecondsSkippable(funeralDuration*.25f));
		
		Transform litho = Instantiate(LithodeRewards.instance.lithodeEffect,pos+particleEffect.transform.position.y*Vector3.up,Quaternion.identity) as Transform;
		LithodeParticleAttractor attractor = litho.GetComponentInChildren(typeof(LithodeParticleAttractor)) as LithodeParticleAttractor;
		// One particle is emitted per lithode earned for this job.
		attractor.particleEmitter.Emit(LithodeRewards.LithodesForBurial(this.job));
		
		// From here on, mourners destroy themselves on reaching the car, and arrived restarts at
		// zero to count those exits.
		finalDestination = true;
		arrived = 0;
		foreach(Funeralgoer f in funeralgoers){
			f.GoTo(Grid.GetSquare(car.spawnLocation).transform.position);
			yield return StartCoroutine( WaitForSecondsSkippable(leaveSpacing));
		}
		
		while(arrived < funeralgoerCount){
			yield return 0;
		}

		funeralCount++;
		if(funeralCount == 2){
			Tutorials.ShowTip("gogetcash");
		}
		
		car.SpawnNPC();
		
		TimeManager.DeregisterCleanup(this);

	}
	protected int arrived;
	
	protected List<Funeralgoer> funeralgoers;
	
	public bool GotToDestination(){
		arrived++;
		return finalDestination;
	}
	
	public void SawZombie(){
		if(job != null){
			job.sawZombie = true;
		}
	}
	
	/// <summary>
	/// Removes any remaining mourners and halts the loop; a funeral stopped this way never reaches
	/// SpawnNPC.
	/// </summary>
	public void Cleanup(){
		if(funeralgoers != null){
			foreach(Funeralgoer f in funeralgoers){
				if(f != null){
					Destroy(f.gameObject);
				}
			}
		}
		
		StopAllCoroutines();
		TimeManager.DeregisterCleanup(this);
		if(funeralgoers == null){
			return;
		}
	}
	
	public void CleanupForLoad(){
		Cleanup();
	}
	
	protected List<Square> safeSquares;
	protected bool finalDestination;
	
	/// <summary>
	/// Scans the 3x3 block around each grave square; two adjacent grave squares give at most 12
	/// candidates, with duplicates skipped through Contains.
	/// </summary>
	public static List<Square> ValidSquares(Grave graveToCheck, IntVector2 start){
		List<Square> result = new List<Square>();
		
		if(graveToCheck == null){
			return result;
		}
		
		foreach(Square s in graveToCheck.graveSquares){
			Vector3 pos = s.transform.position;
			for(int x = -1; x <= 1; x++){
				for(int z = -1; z <= 1; z++){
					Square square = Grid.WorldToGridSquare(pos + new Vector3(x,0,z));
					if(square && square.Passable && !result.Contains (square)){
						bool valid = false;
						Grid.GetPath(Grid.GetSquare(start), square,0,out valid);
						if(valid){
							result.Add (square);
						}
					}
				}
				
			}
		}
		return result;
	}
	
	/// <summary>
	/// Waits length seconds of unpaused time by pushing the deadline back on each paused frame; a 3
	/// s wait with 1 s of pause ends about 4 s after it starts.
	/// </summary>
	public IEnumerator WaitForSecondsSkippable(float length){
		float waitTime = Time.time + length;
		while(Time.time < waitTime){
			if(TimeManager.Paused){
				waitTime += Time.deltaTime;
			}
			yield return 1;
		}
	}
}
