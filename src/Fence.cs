/*
 * Shows one fence piece per level until the level reaches levelToHide, then hides every piece and
 * turns the blockers off. UpdateWithEffects adds a particle burst first.
 */
using UnityEngine;

public class Fence : LevelUpdater
{
	public int levelToHide;
	public int naturalLevel;
	public GameObject[] levelFences;
	
	public ParticleEmitter emitter;
	
	
	protected override void UpdateWithEffects(int level)
	{
		// The burst fires for any level up to and including levelToHide.
		if(level <= levelToHide && emitter != null)
		{
			emitter.Emit(80);
		}
		
		UpdateInstant(level);
	}
	
	protected override void UpdateInstant(int level)
	{
		if(levelFences == null) return;
		
		for(int i=0; i<levelFences.Length; i++)
		{
			if(levelFences[i] == null) continue;
				
			if(level >= levelToHide)
			{
				levelFences[i].SetActiveRecursively(false);
				
				continue;
			}
			else if(i < level)
			{
				levelFences[i].SetActiveRecursively(false);
				
				continue;
			}
			else if (i == level && naturalLevel <= level)
			{
				levelFences[i].SetActiveRecursively(true);
				
				continue;
			}
			else if (i == naturalLevel && naturalLevel > level)
			{
				levelFences[i].SetActiveRecursively(true);
				
				continue;
			}
			
			levelFences[i].SetActiveRecursively(false);
		}
		
		if(level < levelToHide)
			SwapBlockers(true);
		
		if(level >= levelToHide)
			SwapBlockers(false);
	}
}
