/*
 * Holds one boss job's data and moves it through its states, keeping showInJobQueue, the
 * structure's look and funeral scheduling in step with each state. LoadState rebuilds these side
 * effects from a saved state with no particles. Accept, Unlock, Burial, Complete and Fail each
 * apply one step as play goes on.
 */
using UnityEngine;
using System;

[Serializable]
public class BossJob
{

	public string name;

	public string introductionText;
	public string eulogy;
	public Texture2D icon;

	public int daysLeft;

	public int requiredLithodes;

	public bool showInJobQueue;

	public BossStructure structure;

	public CarController carType;

	public BossState state;

	public void LoadState( BossState state )
	{
		this.state = state;
		if( state == BossState.Accepted || state == BossState.Unlocked || state == BossState.Buried )
		{
			showInJobQueue = true;
		}
		else
		{
			showInJobQueue = false;
		}

		if( state == BossState.Unlocked || state == BossState.Buried || state == BossState.Complete )
		{
			structure.SetInstantly( true );
		}
		else
		{
			structure.SetInstantly( false );
		}

		if( state == BossState.Unlocked || state == BossState.Buried )
		{
			FuneralScheduler.ScheduleBossFuneral();
		}
	}

	public bool CanUnlock()
	{
		// Unlocking needs an accepted job and enough lithodes. Unlock then spends them, so 12 held
		// against 10 required leaves 2.
		if( state == BossState.Accepted && Player.lithodes >= requiredLithodes )
		{
			return true;
		}

		return false;
	}

	public void MakeAvailable()
	{
		state = BossState.Available;

		showInJobQueue = false;
	}

	public void Accept()
	{
		state = BossState.Accepted;

		showInJobQueue = true;
	}

	public void Unlock()
	{
		state = BossState.Unlocked;
		showInJobQueue = true;

		Player.lithodes -= requiredLithodes;

		if( structure )
		{
			structure.SetNiceWithParticles();
		}

		FuneralScheduler.ScheduleBossFuneral();
	}

	public void Burial()
	{
		state = BossState.Buried;

		JobManager.IncrementPopulation();

		showInJobQueue = true;
	}

	public void Complete()
	{
		state = BossState.Complete;

		JobManager.NotifyBossComplete();

		showInJobQueue = false;
	}
	
	public void Fail()
	{
		state = BossState.Failed;

		showInJobQueue = false;
	}

}
