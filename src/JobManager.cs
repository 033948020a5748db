/*
 * Keeps the single job manager that feeds funeral jobs into a queue, scores them when they end,
 * and moves the player through reputation levels and boss jobs. New jobs come from GenerateJob,
 * GenerateSpecificJob or the early-job list. AddJob parks a job in waitingJob, and Update moves it
 * into jobQueue on the next frame. FinishJob and IncrementDay then take jobs out again and change
 * reputation. Reputation runs from 0 to 1 and is cut into one band per JobTypeDef entry;
 * IncreaseLevel steps the level once reputation is pinned at a band edge. SaveToXml and
 * LoadFromXml must read and write the same fixed element order, and every static member goes
 * through the instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.Globalization;

/// <summary>
/// Scene component holding the job queue, reputation, level, boss and early-job progress; its
/// static API works only after Awake has set instance.
/// </summary>
[AddComponentMenu("Managers/Job Manager")]
public class JobManager : MonoBehaviour, ICursorOccluding {
    public Job waitingJob;

    // The Job Manager needs to be informed of the boss' success/failure, because of things
    public int bossJobIndex = -1;
    /// <summary>
    /// Days until the next boss is made available; IncrementDay lowers it each day, and it is reset
    /// to waitForBossDays whenever bossJobIndex moves forward.
    /// </summary>
    private int daysLeftUntilBoss;
    /// <summary>
    /// Set by IncreaseLevel when the current boss is already Unlocked or Buried; NotifyBossComplete
    /// clears it and only then moves to the next boss.
    /// </summary>
    public bool waitingBoss;
    public int waitForBossDays = 3;

    /// <summary>
    /// Index into earlyJobs of the next scripted job; EarlyJobsDone is true once it reaches
    /// earlyJobs.Length.
    /// </summary>
    private int currentEarlyJob = 0;
    /// <summary>
    /// True while a queued early job is waiting to finish; AddJob sets it and NotifyDoneEarlyJob
    /// clears it.
    /// </summary>
    private bool isEarlyJob = false;

    public EarlyJob[] earlyJobs;

    /// <summary>
    /// Overall progress from 0 to 1, with band width 1 / jobTypeDef.Length; with 4 types, level 1
    /// keeps reputation between 0.25 and 0.5.
    /// </summary>
    public float reputation = 0F;
    /// <summary>
    /// Displayed bar fill within the current band (0 to 1), eased toward RepWithinRange in Update.
    /// </summary>
    public float repLength = 0F;
    public int level = 0;
    private int graveyardPopulation;
    public static JobManager instance;
    public bool debug;
    public List<Job> jobQueue;
    public int jobListWidth = 310;
	public TextAsset jobNamesSource;
	public string[] jobNames;
    public JobTypeDef[] jobTypeDef;

    public BossJob[] bossJobs;

    // Preferences count more for lower levels
    [DontLocalize]
    // 8/5/13 - Localization - Editor only variable
    // 8/20/13 - Re-Localization - Added back
    public SquareItemType[] preferencePossibilities;
    /// <summary>
    /// Maps a job type (0 to 3) to the items its clients may like or dislike; filled in Start and
    /// drawn from in GenerateJobInternal.
    /// </summary>
    private Dictionary<int, List<SquareItemType>> preferenceDictionary = new Dictionary<int, List<SquareItemType>>();

    /// <summary>
    /// Cursor into the shuffled jobNames used by GenerateSpecificJobInternal; it wraps at the end
    /// of the list.
    /// </summary>
    private int nextNameIndex;

    void Awake() {
	    //12/5/13 - Asset Centralization - split job names into separate text file
	    jobNames = jobNamesSource.text.Split('\n');
	    jobNames = Randomx.ShuffleStringArray(jobNames);
        jobQueue = new List<Job>();
        // The first JobManager to wake becomes the shared instance; later ones only log and are
        // never used by the static methods.
        if (!instance) {
            instance = this;
        } else {
            Debug.Log("Two instances of JobManager: one on " + name);
        }
        Debug.Log("Level Updater");
        LevelUpdater[] updaters = (LevelUpdater[]) FindObjectsOfType(typeof(LevelUpdater));
        LevelUpdater.InitializeStatics(updaters);
    }

    void Start() {
        InterfaceStates.RegisterCursorOcclusion(this);
        // Buckets exist only for keys 0 to 3, so a Wealth outside that range, or a job type above
        // 3, has no list.
        preferenceDictionary[0] = new List<SquareItemType>();
        preferenceDictionary[1] = new List<SquareItemType>();
        preferenceDictionary[2] = new List<SquareItemType>();
        preferenceDictionary[3] = new List<SquareItemType>();
        {
            foreach (SquareItemType sit in preferencePossibilities) {
                if (!sit) {
                    // A null entry is skipped; the entries after it are still added.
                    continue;
                }
                // Negative wealth means the preference is always available, but more likely at lower levels
                if (sit.Wealth <= -1) {
                    // firstLevel = -1 - Wealth: Wealth -1 gives 0, so the item joins all four
                    // buckets; -2 gives levels 1 to 3; -4 gives only level 3; -5 or lower gives 4
                    // and adds it nowhere.
                    int firstLevel = (3 - (4 + sit.Wealth));
                    for (int i = firstLevel; i < 4; i++) {
                        preferenceDictionary[i].Add(sit);
                    }
                } else {
                    try {
                        // Wealth 4 or more has no bucket, so the lookup throws; the catch logs it
                        // and skips only that item.
                        preferenceDictionary[sit.Wealth].Add(sit);
                    } catch (Exception e) {
                        Debug.Log(sit.FullName + " " + e);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Writes the manager state as flat elements in a fixed order that LoadFromXml reads back step
    /// by step, so both methods must change together.
    /// </summary>
    public static void SaveToXml(XmlWriter writer) {
        if (!instance) {
            Debug.LogError("No instance");
            return;
        }
        writer.WriteStartElement("level");
        {
            writer.WriteValue(instance.level);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("reputation");
        {
            // Stored as an invariant-culture string so the decimal separator does not depend on
            // locale; LoadFromXml parses it the same way.
            writer.WriteValue(instance.reputation.ToString(CultureInfo.InvariantCulture));
        }
        writer.WriteEndElement();

        writer.WriteStartElement("population");
        {
            writer.WriteValue(instance.graveyardPopulation);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("bossJobIndex");
        {
            writer.WriteValue(instance.bossJobIndex);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("waitingBoss");
        {
            writer.WriteValue(instance.waitingBoss);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("daysLeftUntilBoss");
        {
            writer.WriteValue(instance.daysLeftUntilBoss);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("currentEarlyJob");
        {
            writer.WriteValue(instance.currentEarlyJob);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("isEarlyJob");
        {
            writer.WriteValue(instance.isEarlyJob);
        }
        writer.WriteEndElement();

        writer.WriteStartElement("jobqueue");
        {
            if (instance.jobQueue == null) {
                Debug.LogError("Attempted to save null job queue");
                return;
            }
            // Each Job writes its own element, which Job.LoadFromXml reads back.
            foreach (Job job in instance.jobQueue) {
                if (job == null) {
                    Debug.LogError("Attempted to save null job");
                    return;
                }
                job.SaveToXml(writer);
            }
        }
        writer.WriteEndElement(); // jobqueue

        writer.WriteStartElement("bossJobs");
        {
            if (instance.bossJobs == null) {
                Debug.LogError("Bossjobs [] is null");
                return;
            }
            for (int i = 0; i < instance.bossJobs.Length; i++) {
                BossJob bossJob = GetBossJob(i);
                if (bossJob == null) {
                    Debug.LogError("boss job " + i + " was null");
                    return;
                }
                // Written with attributes only and no content, so each bossJob comes out as an
                // empty element, which the loader's loop depends on.
                writer.WriteStartElement("bossJob");
                {
                    writer.WriteStartAttribute("index");
                    writer.WriteValue(i);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("daysLeft");
                    writer.WriteValue(bossJob.daysLeft);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("state");
                    // The enum name is stored, and Enum.Parse turns it back into a BossState on
                    // load.
                    writer.WriteValue(bossJob.state.ToString());
                    writer.WriteEndAttribute();
                }
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement(); // bossJobs
    }
    /// <summary>
    /// The reader must sit on the level start element. For each simple element, ReadStartElement
    /// moves onto the text, Value is parsed, Read steps to the end tag and ReadEndElement consumes
    /// it.
    /// </summary>
    public static void LoadFromXml(XmlReader reader) {
        if (!instance) {
            Debug.LogError("No instance");
            return;
        }
        reader.ReadStartElement("level");
        {
            instance.level = int.Parse(reader.Value);
            reader.Read();
        }
        reader.ReadEndElement();

        reader.ReadStartElement("reputation");
        {
            // Goes through InstantSetRep so repLength snaps to the loaded value instead of easing
            // from the old one.
            InstantSetRep(float.Parse(reader.Value, CultureInfo.InvariantCulture));
            reader.Read();
        }
        reader.ReadEndElement();

        reader.ReadStartElement("population");
        {
            GraveyardPopulation = int.Parse(reader.Value);
            reader.Read();
        }
        reader.ReadEndElement();

        reader.ReadStartElement("bossJobIndex");
        {
            instance.bossJobIndex = int.Parse(reader.Value);
            reader.Read();
        }
        reader.ReadEndElement();

        reader.ReadStartElement("waitingBoss");
        {
            instance.waitingBoss = bool.Parse(reader.Value);
            reader.Read();
        }
        reader.ReadEndElement();

        reader.ReadStartElement("daysLeftUntilBoss");
        {
            instance.daysLeftUntilBoss = int.Parse(reader.Value);
            reader.Read();
        }
        reader.ReadEndElement();

        reader.ReadStartElement("currentEarlyJob");
        {
            instance.currentEarlyJob = int.Parse(reader.Value);
            reader.Read();
        }
        reader.ReadEndElement();

        reader.ReadStartElement("isEarlyJob");
        {
            instance.isEarlyJob = bool.Parse(reader.Value);
            reader.Read();
        }
        reader.ReadEndElement();

        // The preceding ReadEndElement leaves the reader on the next sibling, so this checks that
        // it is jobqueue.
        if (reader.LocalName == "jobqueue") {
            if (instance.jobQueue == null) {
                Debug.LogError("null jobqueue");
                return;
            }
            // Loading replaces the queue rather than adding to it.
            instance.jobQueue.Clear();
            bool isEmpty = reader.IsEmptyElement;
            // An empty <jobqueue/> has no end tag, so a single Read passes it and the loop is
            // skipped.
            if (isEmpty) {
                reader.Read();
            }
            while (!isEmpty && reader.Read()) {
                if (reader.LocalName == "job") {
                    Job job = new Job();
                    job.LoadFromXml(reader);
                    instance.jobQueue.Add(job);
                } else if (reader.LocalName == "jobqueue" && reader.NodeType == XmlNodeType.EndElement) {
                    // Consumes </jobqueue>, which leaves the reader on bossJobs for the next
                    // block.
                    reader.ReadEndElement();
                    break;
                } else {
                    Debug.LogError("Not supposed to reach this " + reader.LocalName + " " + reader.NodeType);
                    break;
                }
            }
        } else {
            Debug.LogError("Unexpected Xml State near jobqueue: token " + reader.LocalName);
        }

        if (reader.LocalName == "bossJobs") {
            bool isEmpty = reader.IsEmptyElement;
            if (isEmpty) {
                reader.Read();
            }
            while (!isEmpty && reader.Read()) {
                if (reader.LocalName == "bossJob") {
                    // Attributes are read without moving the reader; the next Read in the loop
                    // goes straight to the following bossJob, because these elements are empty.
                    int index = int.Parse(reader.GetAttribute("index"));
                    int daysLeft = int.Parse(reader.GetAttribute("daysLeft"));
                    BossState state = (BossState) Enum.Parse(typeof(BossState), reader.GetAttribute("state"));
                    // An index outside bossJobs gives null, so that entry is ignored and the other
                    // bosses still load.
                    BossJob bossjob = GetBossJob(index);
                    if (bossjob != null) {
                        bossjob.LoadState(state);
                        bossjob.daysLeft = daysLeft;
                    }
                } else if (reader.LocalName == "bossJobs" && reader.NodeType == XmlNodeType.EndElement) {
                    reader.ReadEndElement();
                    break;
                } else {
                    Debug.LogError("Not supposed to reach this " + reader.LocalName + " " + reader.NodeType);
                    break;
                }
            }
        } else {
            Debug.LogError("Unexpected Xml State near bossJobs: token " + reader.LocalName);
        }
    }

    public Texture2D checkMark;
    public Texture2D redX;
    public JobReportItem noGraveReport;
    public JobReportItem notReachableReport;
    public JobReportItem tooCheapReport;
    public JobReportItem pathReport;
    public JobReportItem unconnectedPathReport;
    public JobReportItem spaceReport;
    public JobReportItem zombiesReport;
    public JobReportItem normalReport;
    public JobReportItem perfectGraveReport;
    /// <summary>
    /// Static entry points that pass through to the instance.
    /// </summary>
    public static Job GenerateJob() {
        return instance.GenerateJobInternal();
    }
    public static Job GenerateSpecificJob(int wealth, SquareItemType[] likes, SquareItemType[] dislikes) {
        return instance.GenerateSpecificJobInternal(wealth, likes, dislikes);
    }
    /// <summary>
    /// Sets reputation and the displayed bar together, so the bar does not animate.
    /// </summary>
    public static void InstantSetRep(float rep) {
        instance.reputation = rep;
        instance.repLength = RepWithinRange();
    }

    /// <summary>
    /// True when reputation sits on the edge of a level the player has not bought; FinishJob then
    /// hides the "+" reputation text.
    /// </summary>
    public static bool ReputationIsLocked() {
        for (int i = 0; i < instance.jobTypeDef.Length; i++) {
            if (ReadyToBuyLevel(i)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// With 4 types, level 2 needs reputation of at least 0.5.
    /// </summary>
    public static bool HasMedal(int level) {
        return instance.reputation >= 1F / instance.jobTypeDef.Length * level;
    }
    public static float RepWithinRange() {
        // With 4 types, level 1 and reputation 0.375: (0.375 - 0.25) * 4 = 0.5, so the bar is half
        // full.
        return (instance.reputation - ((float) instance.level / instance.jobTypeDef.Length)) * instance.jobTypeDef.Length;
    }
    public static bool ReadyToBuyLevel(int level) {
        // UpdateReputation pins reputation exactly to the next band edge, so Approximately can
        // match here; the level check stops the current level from counting.
        return Mathf.Approximately(instance.reputation, 1.0F / instance.jobTypeDef.Length * level) && instance.level != level;
    }
    public static int GetLevel() {
        return instance.level;
    }
    /// <summary>
    /// Does nothing unless reputation is pinned at the next level's edge. After the level rises, it
    /// either moves to the next boss or, if the current boss is already Unlocked or Buried, waits
    /// for NotifyBossComplete.
    /// </summary>
    public static void IncreaseLevel() {
        if (ReadyToBuyLevel(instance.level + 1)) {
            instance.level++;
            BossJob currentBoss = CurrentBossJob();
            if (instance.bossJobs == null) {
                return;
            }
            // No boss yet (index -1) or a boss not yet resolved counts as a reason to move on.
            if (currentBoss == null ||
                (currentBoss.state != BossState.Unlocked && currentBoss.state != BossState.Buried)) {
                if (instance.bossJobIndex < instance.bossJobs.Length - 1) {
                    // Move on to next boss
                    instance.bossJobIndex++;
                    instance.daysLeftUntilBoss = instance.waitForBossDays;
                    if (instance.bossJobIndex > 0) {
                        // Fail the last boss
                        if (instance.bossJobs[instance.bossJobIndex-1].state <= BossState.Unlocked) {
                            instance.bossJobs[instance.bossJobIndex - 1].state = BossState.Failed;
                        }
                    }
                }
            } else {
                // Prepare for boss confrontation
                instance.waitingBoss = true;
            }
            // Each level gained reveals two more prizes and lets one be taken.
            ProgressRewardManager.RevealNextPrizes(2);
            ProgressRewardManager.AllowOnePrize();
        }
    }
    /// <summary>
    /// Works out the change from the job's type definition, adds 0.01 for each type the job sits
    /// above the player's level, and scales it by the difficulty multiplier. The result is then
    /// clamped to the current level's band.
    /// </summary>
    public static void UpdateReputation(Job j, bool success) {
        if (j == null) {
            return;
        }
        float repDelta = 0;
        if (success) {
            repDelta = j.GetTypeDef().reputationUp;
        } else {
            repDelta = j.GetTypeDef().reputationDown;
        }
        int levelDiff = (j.type - GetLevel());
        // Example: a type 2 job at level 1 that succeeds with reputationUp 0.02 gives 0.03; a type
        // 0 job that fails at level 1 with reputationDown -0.02 gives -0.03.
        repDelta += levelDiff * 0.01f;

        if (success) {
            repDelta = repDelta * Difficulty.Get().repUpMultiplier;
        } else {
            repDelta = repDelta * Difficulty.Get().repDownMultiplier;
        }
        // Should have been clamped by the GUI last
        if (instance.reputation < 1) {
            instance.reputation += repDelta;
        }
        int startLevel = GetLevel();
        float levelDelta = 1F / instance.jobTypeDef.Length;
        // Any overshoot also ends up at the upper edge through the Clamp. Reputation therefore
        // cannot pass the next level until IncreaseLevel runs, and it cannot fall below the floor
        // of the current level.
        if (ReadyToBuyLevel(startLevel + 1)) {
            instance.reputation = (startLevel + 1) * levelDelta;
        } else {
            // With 4 types at level 1, reputation is kept between 0.25 and 0.5.
            instance.reputation = Mathf.Clamp(instance.reputation, startLevel * levelDelta, (startLevel + 1) * levelDelta);
        }

    }
    void Update() {
        // Holds one pending job, so a second AddJob before this frame replaces the first; moving
        // it here keeps jobQueue from changing outside Update.
        if (waitingJob != null) {
            jobQueue.Add(waitingJob);
            HelpScreen.Touch();
            waitingJob = null;
        }
        // Debug shortcut: Y grants the reputation of one generated successful job when debug and
        // cheats are both on.
        if (debug && Input.GetKeyDown(KeyCode.Y) && Player.cheatsEnabled) {
            UpdateReputation(GenerateJobInternal(), true);
        }
        // The reputation bar follows the reputation within the level.
        repLength = Mathf.Lerp(repLength, RepWithinRange(), Time.deltaTime * 4);
    }
    public static void AddJob(Job j) {
        if (j == null) {
            return;
        }
        instance.waitingJob = j;
        if (!EarlyJobsDone()) {
            // Marks the incoming job as the active early job, which CurrentEarlyJob then finds at
            // the front of the queue.
            instance.isEarlyJob = true;
        }

    }
    /// <summary>
    /// Builds a job with set preferences; null likes or dislikes return null. Names are taken in
    /// shuffled order and wrap around.
    /// </summary>
    Job GenerateSpecificJobInternal(int wealth, SquareItemType[] likes, SquareItemType[] dislikes) {
        if (likes == null || dislikes == null) {
            return null;
        }
        Job j = new Job();
        j.name = jobNames[nextNameIndex++];
        nextNameIndex %= jobNames.Length;
        j.daysLeft = 2;
        j.type = wealth;
        j.likes = likes;
        j.dislikes = dislikes;
        
        return j;

    }
    [ContextMenu("GenerateJob")]
    Job GenerateJobInternal() {

        Job j = new Job();
        j.name = jobNames[Randomx.Index(jobNames.Length - 1)];
        j.daysLeft = 2;

        if (reputation <= 1) {
            // Example with 4 types: reputation 0.3 perturbed to 0.6 gives type 2, since 0.6 <
            // 0.75; any negative value gives type 0.
            float workingRep = reputation + Randomx.NormalDistribution() * 0.23f;
            for (int i = 0; i < jobTypeDef.Length; i++) {
                if (workingRep < (i+1) * (1f / jobTypeDef.Length)) { 
                    j.type = i;
                    break;
                }
            }
            // A perturbed value above 1 matches no band, so it is forced to the top type.
            if (workingRep > 1.0f) {
                j.type = jobTypeDef.Length - 1;
            }
        }
        List<SquareItemType> likes = new List<SquareItemType>();
        List<SquareItemType> dislikes = new List<SquareItemType>();
        bool neededLike = true;
        // Three draws; repeats are dropped, so a job can end up with fewer than three preferences.
        for (int draw = 0; draw < 3; draw++) {
            SquareItemType entry = preferenceDictionary[j.type][Randomx.Index(preferenceDictionary[j.type].Count)];
            if (!likes.Contains(entry) && !dislikes.Contains(entry)) {
                // && binds before ||, so each new item is a like with 50% chance, and on the third
                // draw it is forced to be a like if none has been picked yet.
                if (UnityEngine.Random.value < 0.5 || draw == 2 && neededLike != false) {
                    likes.Add(entry);
                    neededLike = false;
                } else {
                    dislikes.Add(entry);
                }
            }
        }
        j.likes = likes.ToArray();
        j.dislikes = dislikes.ToArray();

        return j;
    }

    public static void RemoveJob(Job j) {
        if (j == null) {
            return;
        }
        instance.jobQueue.Remove(j);
    }
    /// <summary>
    /// Remove the job from the jobqueue.
    /// Update the stats, negatively perhaps.
    /// </summary>
    /// <param name="job"></param>
    public static void FinishJob(Job job) {
        if (job == null) {
            return;
        }
        // Any finished job counts as the active early job being done, because CurrentEarlyJob just
        // returns the front of the queue.
        if (CurrentEarlyJob() != null) {
            NotifyDoneEarlyJob();
        }
        if (job.valuableEnough && job.reachable && job.grave != null) {
            UpdateReputation(job, true);
            RemoveJob(job);
            // The clamped score is stored before Finish and then added to the tip to give the
            // payout.
            job.scoreAtFuneral = job.ClampFuneralScore();
            job.Finish();
            int cash = job.scoreAtFuneral + job.tip;
            Player.AddMoney(cash, true, false);
            if (instance) {
                string upNumberText = "$" 
                    + GraveyardGUI.Cash(cash) 
                    + (ReputationIsLocked() ? "" : ("\n" + Localization.Translate(instance.reputationString) + " +"));
                Color green = new Color(0.1f, 0.6f, 0.1f, 1.0f);
                UpNumber.Create(upNumberText, green, Player.transform.position);
            }
            return;
        } else {
            UpdateReputation(job, false);
            RemoveJob(job);
            job.Finish();
            if (instance) {
                UpNumber.Create("$0\n" + Localization.Translate(instance.reputationString) + " -", Color.red, Player.transform.position);
            }
            // Puts the grave back in an unassigned state and removes its coffin, so the plot can
            // be used again.
            if (job.grave != null) {
                job.grave.job = null;
                job.grave.headStone.collectible = true;
                job.grave.assigned = false;
                job.grave.finished = false;
                Destroy(job.grave.coffin.gameObject);
                job.grave.happiness = 1.0f;
            }
        }
    }
    /// <summary>
    /// Advances one day: the boss countdowns first, then every queued job.
    /// </summary>
    public static void IncrementDay() {
        if (instance.bossJobIndex != -1) {
            // There are still bosses yet to catch
            BossJob boss = GetBossJob(instance.bossJobIndex);
            if (boss == null) {
                return;
            }
            // Fail the boss
            if (boss.daysLeft <= 0 && boss.state != BossState.Unlocked && boss.state != BossState.Buried && boss.state != BossState.Complete) {
                boss.Fail();
            } else if (boss.state != BossState.Hidden) {
                boss.daysLeft -= 1;
            }
            instance.daysLeftUntilBoss -= 1;
            // CurrentBossJob is the same boss here, because the index has not changed.
            if (instance.daysLeftUntilBoss <= 0 && boss.state == BossState.Hidden) {
                CurrentBossJob().MakeAvailable();
            }
        }
        List<Job> jobsToFinish = new List<Job>();
        foreach (Job job in instance.jobQueue) {
            if (job == null) {
                continue;
            }
            // A job with no grave and no days left goes to the funeral scheduler and is removed.
            // Jobs that have a grave keep counting down.
            if (job.grave == null && job.daysLeft == 0) {
                // Fail the job, but react to the funeral item.
                FuneralScheduler.ScheduleFuneral(job);
                jobsToFinish.Add(job);
            } else {
                job.daysLeft -= 1;
            }
        }
        // Removal is done after the loop, because changing jobQueue while iterating it would
        // throw.
        foreach (Job job in jobsToFinish) {
            RemoveJob(job);
        }
    }
    public static BossJob CurrentBossJob() {
        // Index -1 means no boss has started; it returns null, as does any index past the end.
        if (instance.bossJobIndex < 0 || instance.bossJobIndex >= instance.bossJobs.Length) {
            return null;
        }
        return instance.bossJobs[instance.bossJobIndex];
    }
    public static BossJob GetBossJob(int index) {
        if (index < 0 || index >= instance.bossJobs.Length) {
            return null;
        }
        return instance.bossJobs[index];
    }
    /// Called from BossJob, so that someone can proceed with a waiting boss
    public static void NotifyBossComplete() {
        // Does nothing unless IncreaseLevel is waiting on this boss. The index stays on the last
        // boss once it is reached.
        if (instance.waitingBoss) {
            instance.waitingBoss = false;
            if (instance.bossJobIndex < instance.bossJobs.Length - 1) {
                instance.bossJobIndex++;
                instance.daysLeftUntilBoss = instance.waitForBossDays;
            }
        }
    }
    public static bool EarlyJobsDone() {
        return instance.currentEarlyJob >= instance.earlyJobs.Length;
    }
    public static Job GenerateNextEarlyJob() {
        // Reads earlyJobs[currentEarlyJob] without a bounds check, so callers must check
        // EarlyJobsDone first.
        return GenerateSpecificJob(
            instance.earlyJobs[instance.currentEarlyJob].wealth,
            instance.earlyJobs[instance.currentEarlyJob].likes,
            instance.earlyJobs[instance.currentEarlyJob].dislikes
            );
    }
    public static void NotifyDoneEarlyJob() {
        instance.currentEarlyJob++;
        instance.isEarlyJob = false;
    }
    public static Job CurrentEarlyJob() {
        if (EarlyJobsDone() || !instance.isEarlyJob) {
            return null;
        }
        // Assumes the early job is at the front of the queue.
        if (instance.jobQueue.Count > 0) {
            return instance.jobQueue[0];
        }
        return null;
    }
    /// <summary>
    /// Jumps the early-job index to 3 and clears the active flag, without finishing any queued job.
    /// </summary>
    public static void MoveToLastEarlyJob() {
        instance.isEarlyJob = false;
        instance.currentEarlyJob = 3;
    }
    public static int GraveyardPopulation {
        get {
            return instance.graveyardPopulation;
        }
        set {
            instance.graveyardPopulation = value;
        }
    }
    public static void IncrementPopulation() {
        instance.graveyardPopulation++;
    }

    public string reputationString = "Reputation";
    // Displayed string on Job panel
    public string daysLeftString = "Days Left: {0}";
    public string dueTomorrowString = "Due Tomorrow";
    public string dueTodayString = "Due Today!";

    public int jobBossBoxHeight = 140;
    /// <summary>
    /// Draws the job column at the right edge of the screen: a boss box when shown, then one box
    /// per job, coloured by how its grave's score compares with the type's price range. Hovering a
    /// row shows that job's likes and dislikes.
    /// </summary>
    void OnGUI() {
        if (!InterfaceStates.AllowedAction(InterfaceAction.SHOWGAMEGUI)) {
            return;
        }
        bool bossJobActive = false;

        GUI.skin = GraveyardGUI.skin;
        GUI.depth = -10;

        Rect area = new Rect(Screen.width - jobListWidth - 10, 10, jobListWidth, Screen.height - 20);
        GUILayout.BeginArea(area);
        int counter = 0;

        // Show bossjob
        if (bossJobIndex != -1) {
            BossJob boss = GetBossJob(bossJobIndex);
            if (boss == null) {
                return;
            }
            if (boss.showInJobQueue) {
                bossJobActive = true;
                // The boss box height must match jobBossBoxHeight, because the hover rows below
                // are offset by that value.
                GUILayout.BeginVertical("JobBox_Special");
                {
                    GUILayout.BeginHorizontal();
                    {
                        GUILayout.FlexibleSpace();
                        GUI.contentColor = Color.black;
                        GUILayout.Label(Localization.Translate(boss.name), "Header");
                        GUILayout.FlexibleSpace();
                    }
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    {
                        GUILayout.FlexibleSpace();
                        if (boss.state == BossState.Buried) {
                            GUILayout.Label(new GUIContent(), "GoToGate");
                        } else if (boss.state == BossState.Unlocked) {
                            GUILayout.Label(new GUIContent(), "Reserved");
                        } else {
                            GUILayout.Label(string.Format(Localization.Translate(daysLeftString), boss.daysLeft));
                        }
                        GUILayout.FlexibleSpace();
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    {
                        GUILayout.FlexibleSpace();
                        bool defeated = false;
                        // Unlocked (lithodes paid) and every later state show the filled lithode icon.
                        if (GetBossJob(bossJobIndex).state >= BossState.Unlocked) {
                            defeated = true;
                        }

                        GUILayout.Label("", !defeated ? "lithodeSmallSlot" : "lithodeSmall");
                        GUILayout.Label("x " + GetBossJob(bossJobIndex).requiredLithodes);
                        GUILayout.FlexibleSpace();
                    }
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();
            }
        }
        GUI.contentColor = Color.white;
        foreach (Job job in jobQueue) {
            if (job == null) {
                continue;
            }
            string color = "Box";
            if (job.grave != null) {
                int score = Value.ScoreGrave(job.grave, job);
                bool upperPriceGood = score <= jobTypeDef[job.type].upperPrice;
                bool lowerPriceGood = score >= jobTypeDef[job.type].lowerPrice;
                // A score below lowerPrice is Red, above upperPrice is Yellow, and within the
                // range is Green; a job without a grave keeps the plain Box style.
                color = "JobBox_" + (!lowerPriceGood ? "Red" : (!upperPriceGood ? "Yellow" : "Green"));
            }
            GUILayout.BeginVertical(color);
            {
                GUILayout.BeginHorizontal();
                {
                    GUILayout.FlexibleSpace();
                    GUILayout.Label(job.name, "Header");
                    GUILayout.FlexibleSpace();
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    GUILayout.FlexibleSpace();
                    GUILayout.Label("$" + GraveyardGUI.Cash(jobTypeDef[job.type].lowerPrice) + " - $" + GraveyardGUI.Cash(jobTypeDef[job.type].upperPrice));
                    GUILayout.FlexibleSpace();

                    if (job.grave == null) {
                        if (job.daysLeft == 1) {
                            GUILayout.Label(Localization.Translate(dueTomorrowString));
                        } else if (job.daysLeft == 0) {
                            GUILayout.Label(Localization.Translate(dueTodayString));
                        } else {
                            GUILayout.Label(string.Format(Localization.Translate(daysLeftString), job.daysLeft));
                        }
                    } else if (job.state == JobState.Buried) {
                        GUILayout.Label(new GUIContent(), "GoToGate");
                    } else {
                        GUILayout.Label(new GUIContent(), "Reserved");
                    }

                    GUILayout.FlexibleSpace();
                }
                GUILayout.EndHorizontal();

                Rect rowRect = new Rect(0, 0, jobListWidth, 80);
                // The row position is rebuilt by hand because GUILayout gives no rects: 100 pixels
                // per row plus the boss box height. Layout changes must keep these numbers in
                // step.
                IntVector2 location = new IntVector2(Screen.width - jobListWidth - 10, 10 + 100 * counter + (!bossJobActive ? 0 : jobBossBoxHeight));
                if (GraveyardGUI.MouseOver(rowRect, location)) {
                    if (Tutorials.instance) {
                        Tutorials.Action(Tutorials.instance.mouseOverJobPaneIndex);
                    }
                    GraveyardGUI.EverythingElse(false);
                    GraveyardGUI.IconLikesList(job.likes, true, false, job);
                    GraveyardGUI.IconLikesList(job.dislikes, false, false, job);
                }

            }
            GUILayout.EndVertical();
            counter++;
        }
        GUILayout.EndArea();
    }
    /// <summary>
    /// Checks the mouse through GraveyardGUI.MouseOver, not the passed position. Each queued job
    /// gets a 250 by 80 rect, spaced 100 pixels apart from the top.
    /// </summary>
    public bool OccludesPosition(Vector2 position) {
        for (int i = 0; i < jobQueue.Count; i++) {
            Rect rowRect = new Rect(0, 0, 250, 80);
            IntVector2 location = new IntVector2(Screen.width - jobListWidth - 10, 10 + 100 * i);
            if (GraveyardGUI.MouseOver(rowRect, location)) {
                return true;
            }
        }
        return false;
    }
}
[Serializable]
// Title and value pairs to display with background color
public class JobReportItem : INamed {
    public string shortName;
    public string fullName;
    public string description;
    public Texture2D icon;
    // 5/12/13 Mouseover tooltips

    public string ShortName {
        get {
            return shortName;
        }
    }
    public string FullName {
        get {
            return fullName;
        }
    }
    public Texture2D Icon {
        get {
            return icon;
        }
    }
    public string Description {
        get {
            return description;
        }
    }
}
[Serializable]
public class JobTypeDef {
    public float reputationUp = 0.02f;
    public float reputationDown = -0.02f;
    public string typeName;
    public int lowerPrice;
    public int upperPrice;

    public JobTypeDef() { }
}
