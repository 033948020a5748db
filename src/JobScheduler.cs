/*
 * Registers one timed event per entry in jobTimes with TimeManager, and when each fires, sends
 * away the car already on the lot road and may spawn a new customer car carrying a freshly
 * generated job along carPath. The same trigger may also spawn a boss car or the endgame visitor
 * along bossCarPath. The last registered time uses id -1, which spawns nothing and only clears
 * both roads. Two static flags record whether each road holds a car, and Awake resets them.
 */
using UnityEngine;

// Sends messages to cars that they're ready to go off the lot.
[AddComponentMenu("Tests/JobScheduler")]
public class JobScheduler : MonoBehaviour, IEvent
{
	/// <summary>
	/// Shared by every instance and set true when a job car spawns. Because static fields outlive a
	/// single scene, Awake resets it.
	/// </summary>
	static public
	bool roadInUse;

	/// <summary>
	/// Set when a boss or endgame car spawns; within Trigger it is cleared only by the closing -1
	/// event.
	/// </summary>
	static public
	bool bossRoadInUse;

	public
	CarPath carPath;

	public
	CarPath bossCarPath;

	/// <summary>
	/// During tutorials the first entry is always used; otherwise one is picked at random.
	/// </summary>
	[DontLocalize]
	public
	SquareItemType[] jobNPCs;

	[DontLocalize]
	public
	SquareItemType bossJobNPC;

	[DontLocalize]
	public
	SquareItemType endGameNPC;

	public
	Vector2 jobNPCLocation;

	public
	Vector2 bossJobNPCLocation;

	private
	CarController curCar;

  private
  CarController bossCar;

	/// <summary>
	/// Each entry becomes a TimeManager event whose id is its index, except the last, which gets
	/// -1.
	/// </summary>
	public
	float[] jobTimes;

	/// <summary>
	/// Event id (index into jobTimes) that, in the day-one tutorial, yields a job built from
	/// firstDayLikes and firstDayDislikes.
	/// </summary>
	public
	int firstDayFirstJob;

	[DontLocalize]
	public
	SquareItemType[] firstDayLikes;

	[DontLocalize]
	public
	SquareItemType[] firstDayDislikes;

	public
	int firstDaySecondJob = 7;

	[DontLocalize]
	public
	SquareItemType[] firstDaySecondLikes;

	[DontLocalize]
	public
	SquareItemType[] firstDaySecondDislikes;

	public
	void Awake()
	{
		 bossRoadInUse = false;
		 roadInUse = false;
	}

	protected
	void Start()
	{
		for (int i = 0; i < jobTimes.Length; i++)
		{
			// Example: with four times the ids are 0, 1, 2 and -1.
			TimeManager.RegisterEvent(jobTimes[i], i != jobTimes.Length-1 ? i : -1, this);
		}
	}

	public
	void Trigger(int id)
	{
		// In the day-one tutorial, only the two tutorial job ids and the closing -1 get past here.
		// Other ids return before touching either road.
		if (TimeManager.instance.day == 1 && Tutorials.instance && Tutorials.instance.ShowTutorials() && id != -1 && id != firstDayFirstJob && id != firstDaySecondJob)
			return;

		if (roadInUse)
		{

			// If the car reference is gone, only the flag is cleared, so a stale flag cannot block
			// later spawns.
			if(curCar != null)
				curCar.ForceLeave();
			else
				roadInUse = false;
		}

		// The closing event of the day sends the boss car away and frees its road.
		if (id == -1 && bossRoadInUse) {
			if(bossCar != null)
				bossCar.ForceLeave();
			bossRoadInUse = false;
		}

    if (id >= 0) {
      Job job = null;
      // Early jobs come one at a time: a new one is generated only when no early job is current.
      if (!JobManager.EarlyJobsDone ()) {
        if (TimeManager.instance.day == 1 && Tutorials.instance && Tutorials.instance.ShowTutorials()) {
          if (id == firstDayFirstJob)
            job = JobManager.GenerateSpecificJob (0, firstDayLikes, firstDayDislikes);
          else if (id == firstDaySecondJob)
            job = JobManager.GenerateSpecificJob (0, firstDaySecondLikes, firstDaySecondDislikes);
          else
            return;
        }
        else if (JobManager.CurrentEarlyJob () == null)
          job = JobManager.GenerateNextEarlyJob ();
      }
      else if (JobManager.instance && JobManager.instance.jobQueue != null && JobManager.instance.jobQueue.Count < 3)
        job = JobManager.GenerateJob ();

      if (job != null) {
        CarController car = Car.RandomCar (job.type);
        curCar = Car.SpawnCar (car, carPath, jobNPCs [Tutorials.instance && Tutorials.instance.ShowTutorials () ? 0 : Randomx.Index (jobNPCs)], (IntVector2)jobNPCLocation);
        curCar.job = job;

        roadInUse = true;
      }

      BossJob bossJob = JobManager.CurrentBossJob ();
      // The boss check runs whether or not a job car spawned above, and needs an available boss
      // job and a free boss road.
      if (bossJob != null && bossJob.state == BossState.Available && !bossRoadInUse) {
        bossCar = Car.SpawnCar (bossJob.carType, bossCarPath, bossJobNPC, (IntVector2)bossJobNPCLocation);
        bossRoadInUse = true;
      }

      // The endgame visitor reuses the current boss's car type, or a super rich visitor's car when
      // no boss is current.
      if (JobManager.instance.reputation == 1f && DayEndScreen.LastGiftBought && !bossRoadInUse && !EndgameManager.AbleToOfferEndgame()) {
        bossCar = Car.SpawnCar (bossJob != null ? bossJob.carType : Car.RandomCar (3), bossCarPath, endGameNPC, (IntVector2)bossJobNPCLocation);
        bossRoadInUse = true;
      }
    }
  }
}

/// <summary>
/// Plain serializable data so Unity can show and edit it in the inspector.
/// </summary>
[System.Serializable]
public
class EarlyJob
{
	public
	int wealth;

	public
	SquareItemType[] likes;

	public
	SquareItemType[] dislikes;
}
