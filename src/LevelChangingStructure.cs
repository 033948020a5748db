/*
 * Switches from a starting object to a changed one once the level reaches levelToChange, and can
 * lift the blockers through SwapBlockers. Below that level the starting object comes back. The
 * effects path emits 80 particles and then makes the same instant switch, so both paths end in the
 * same state.
 */
using UnityEngine;

public class LevelChangingStructure : LevelUpdater
{
	public int levelToChange;
	public bool swapUnpassableAtChange;
	public GameObject startingObject;
	public GameObject changedObject;
	public ParticleEmitter emitter;

	protected override void UpdateWithEffects( int level )
	{
		if( emitter!=null)
		{
			emitter.Emit( 80 );
		}

		UpdateInstant( level );
	}

	protected override void UpdateInstant( int level )
	{
		if( level >= levelToChange )
		{
			if( startingObject )
			{
				startingObject.active = false;
			}
			if( changedObject )
			{
				changedObject.active = true;
			}

			if( swapUnpassableAtChange )
			{
				SwapBlockers(false);
			}
		}
		else
		{
			if( startingObject )
			{
				startingObject.active = true;
			}
			if( changedObject )
			{
				changedObject.active = false;
			}
			
			if( swapUnpassableAtChange )
			{
				SwapBlockers(true);
			}
		}
	}
}
