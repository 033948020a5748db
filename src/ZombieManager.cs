using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu( "Zombies/Zombie Manager" )]
public class ZombieManager : MonoBehaviour, IEvent, ICleanup {
	static ZombieManager instance;

	public static void ZomBGone()
	{
		if( instance ) {
			instance.StartCoroutine( instance.ZomBGoneLoop() );
		}
	}

	public GameObject zombieExplosion;
	public Zombie[] zombiePrefabs;

	public float[] zombieTimes = new float[] { 10 };
	public float explosionDelay = 1;
	public float explosionVolume= 2;

	private int lastUpdate;

	public int zombgonRewardIndex;

	public AudioClip zombieExplosionSound;

	IEnumerator ZomBGoneLoop()
	{
		yield return new WaitForSeconds( explosionDelay );
		if( Player.audioSource ) {
			Player.audioSource.PlayOneShot( zombieExplosionSound, explosionVolume );
		}
		if( Grave.graves != null ) {
			foreach( Grave grave in Grave.graves ) {
				if( grave == null ) {
					continue;
				}
				if( grave.zombie ) {
					Instantiate( instance.zombieExplosion, grave.zombie.transform.position, Quaternion.identity );
					grave.zombie.Cleanup();
					grave.zombie = null;
					// Graves cleared this way are reset to a happiness of 1 so they do not spawn
					// again on the next check.
					grave.happiness = 1;
				}
			}
		}
	}

	protected void Awake()
	{
		if( instance == null ) {
			instance = this;
		} else {
			Debug.LogError( "ZombieManager already exists!" );
		}
	}

	// delayed start, to make sure TimeManager exists first
	protected IEnumerator Start()
	{
		TimeManager.RegisterCleanup( this );

		while( true ) {
			yield return new WaitForSeconds( 1f );
			Trigger( 1 );
			Trigger( -1 );
		}

		yield break;
	}


	public void Trigger( int id )
	{
		// minute event is -1; cheek it as such
		if( id == -1 ) {
			if( Grave.graves == null ) {
				return;
			}
			foreach( Grave grave in Grave.graves ) {
				if( grave == null ) {
					continue;
				}
				// grave has no happiness, so make sure we have a zombie in it, and if not, make one
				if( grave.happiness == 0 ) {
					if( grave.zombie == null ) {
						SpawnZombie( grave );
					}
				// grave has happiness, and a zombie, so send the zombie home!
				} else {
					if( grave.zombie != null ) {
						grave.zombie.GoHome( grave );
					}
				}
			}
		} else { // it's the hour block
			lastUpdate = (int)TimeManager.TimeOfDay / 3600;
			// decrease happiness by 1 / 24hours / (3600 / timeSpeed)
			ReduceHappiness( ( 1f / 24f ) / ( 3600f / TimeManager.instance.timeSpeed ) );
		}
	}

	// I am a cleanup
	public void Cleanup()
	{
		// Sanity check
		if( !TimeManager.instance ) {
			return;
		}

		// every day, account for the hours left on the clock up to dayStart
		ReduceHappiness( ( 24f + TimeManager.instance.dayStarts - lastUpdate ) / 24f );

		lastUpdate = (int)TimeManager.instance.dayStarts;

		// if they have the reward for the zombgon, update that here
		if( ProgressRewardManager.HasReward( zombgonRewardIndex ) && Player.tools != null ) {
			Player.tools.hasZombieGone = true;
		}
	}

	// OVERRIDE OF INTERFACE FOR LOAD/SAVE

	public void CleanupForLoad()
	{
		Cleanup();
	}

	private void ReduceHappiness( float amount )
	{
		if( Grave.graves == null ) {
			return;
		}
		foreach( Grave grave in Grave.graves ) {
			if( grave == null ) {
				continue;
			}
			// Only graves whose score has dropped below the funeral score lose happiness, and only
			// when tutorials allow zombies; every other grave gains the same amount.
			if( grave.assigned && grave.job.scoreAtFuneral > Value.ScoreGrave( grave, grave.job ) &&
				Tutorials.ZombiesAllowed() ) {
				grave.AdjustHappiness( -amount );
			} else {
				grave.AdjustHappiness( amount );
			}
		}
	}

	private void SpawnZombie( Grave grave )
	{
		if( grave == null ) {
			return;
		}
		Tutorials.ShowTip( "zombie" );
		grave.zombie = Instantiate( zombiePrefabs[Randomx.Index( zombiePrefabs )], grave.gravePit.position
			+ Vector3.up * 1.6f,
			grave.gravePit.rotation ) as Zombie;
		Physics.IgnoreCollision( grave.gravePit.collider, grave.zombie.collider );
	}
}
