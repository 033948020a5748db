/*
 * Drives a spawned car along its path one node at a time. It stops once, at a node marked to wait,
 * and there either starts a funeral or places its NPC, blocking the path's unpassable grid area.
 * Continue clears that block and lets the car drive on, and passing the last node destroys it. The
 * car registers with TimeManager for cleanup. Cleanup reschedules any unfinished job or boss
 * funeral, sends the NPC away and frees the area.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Car Controller")]
public class CarController : MonoBehaviour, ICleanup
{
    public CarPath carPath;
    /// <summary>
    /// Index into carPath.path of the node being driven toward; once it reaches the path length the
    /// car is destroyed.
    /// </summary>
    public int curNode = 0;
    public float speed = 2;
    public float turningRate = 2;
    /// <summary>
    /// The car stops at a wait node only while this is also true.
    /// </summary>
    public bool wait = true;
    public bool warnPlayer = false;
    public SquareItemType spawningNPC;
    public IntVector2 spawnLocation;
    //when there is a job scheduled
    public Job job;
    public bool bossFuneral = false;
    public Texture2D icon;
    public AudioClip arrivalSound;
    public float volume;
    
    /// <summary>
    /// Starts true, so the car stays still until SetObstructed(false) is called.
    /// </summary>
    private bool obstructed = true;
    public Funeral funeral;
    private bool stopped;
    public PauseCarMove pauseCarMove;
    /// <summary>
    /// Set on the first stop, or early by ForceLeave, so the car stops at most once per trip.
    /// </summary>
    private bool hasStopped;
    
    private CarNPC manWhileOut;
    
    void Start()
    {
        TimeManager.RegisterCleanup(this);
    }

    void Update()
    {
        if (stopped || obstructed || TimeManager.Paused)
        {
            return;
        }
        if (!carPath)
        {
            return;
        }
        //move
        CarNode node = carPath.path[curNode];
        Vector3 toNode = (node.transform.position - transform.position);
        Vector3 dir = toNode.normalized;
        float dist = toNode.magnitude;

        //rotate towards destination
        float angle = Vector3.Angle(transform.forward, toNode);
        // Vector3.Angle is in degrees, so turningRate is degrees per second; with 10 degrees left
        // and a 2 degree step, the Lerp below covers 0.2 of the remaining turn.
        float moveAngle = Time.deltaTime * turningRate;
        //Use Lerp to lessen turnininess
        Quaternion finalRot = Quaternion.LookRotation(toNode);
        // Snap when the remaining angle is no larger than one frame's turn, so the car does not
        // wobble around the target (and a paused frame's zero turn stays a number).
        if (angle <= moveAngle)
        {
            transform.rotation = finalRot;
        }
        else
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, finalRot, moveAngle / angle);    
        }
        
        transform.position += dir * speed * Time.deltaTime;
        
        //if we're there, then go next
        Vector3 newToNode = (node.transform.position - transform.position);
        // A node counts as reached when the car started the frame within 0.1 units of it, or when
        // this frame's step overshot it, which flips the direction to the node against the travel
        // direction.
        if (dist >= 0.1f)
        {
            if (Vector3.Dot(newToNode.normalized,dir) < 0)
            {
                curNode++;
            }
        }
        else
        {
            curNode++;
        }
        // Checks the node just passed; stopping needs both that node's wait flag and the car's
        // own.
        if (curNode > 0 && !hasStopped && carPath.path[curNode - 1].wait && wait)
        {
            if (arrivalSound)
            {
                AudioSource.PlayClipAtPoint(arrivalSound,transform.position,volume);
            }
            stopped = true;
            hasStopped = true;
            if (pauseCarMove != null)
            {
                // While stopped, the pause object is switched off and the collider becomes a
                // trigger; Continue reverses both.
                pauseCarMove.gameObject.active = false;
            }
            if (collider != null)
            {
                collider.isTrigger = true;
            }
            // A job past the New state is a scheduled funeral: if the job accepts arrival at this
            // location the area is blocked and the funeral starts, otherwise the NPC is placed as
            // for a plain visit.
            if (job != null && job.state != JobState.New)
            {
                if (job.FuneralArrival(spawnLocation))
                {
                    carPath.SwapBlockers(true);
                    funeral = Funeral.DoFuneral(this,job);
                }
                else
                {
                    SpawnNPC();
                }
            }
            else if (bossFuneral)
            {
                funeral = BossFuneral.DoFuneral(this,JobManager.CurrentBossJob());
            }
            else
            {
                SpawnNPC();
            }
        }
        //End state
        if (curNode >= carPath.path.Length)
        {
            TimeManager.DeregisterCleanup(this);
            Destroy(gameObject);
        }
    }

    public void SetObstructed(bool mode)
    {
        obstructed = mode;
    }
    
    public void SpawnNPC()
    {
        // With no NPC type set, nothing is placed and the area stays unblocked.
        if (!spawningNPC)
        {
            return;
        }
        SquareItem item = Grid.PlaceItem(spawnLocation, spawningNPC);
        manWhileOut = (CarNPC)item.GetComponent(typeof(CarNPC));
        manWhileOut.car = this;
        manWhileOut.OnArrival();
        carPath.SwapBlockers(true);
    }

    /// <summary>
    /// Runs when TimeManager clears registered objects, and also for loads, so pending funerals are
    /// put back on the schedule instead of being lost with the car.
    /// </summary>
    public void Cleanup()
    {
        if (job != null && job.state != JobState.New)
        {
            FuneralScheduler.ScheduleFuneral(job);    
        }
        if (bossFuneral)
        {
            FuneralScheduler.ScheduleBossFuneral();
        }
        if (manWhileOut != null)
        {
            manWhileOut.Leave();
        }
        Destroy(gameObject);
        TimeManager.DeregisterCleanup(this);
        carPath.SwapBlockers(false);
    }

    public void CleanupForLoad()
    {
        Cleanup();
    }

    public void ForceLeave()
    {
        // A stopped car sends its NPC away and drives on; a moving car is only marked as having
        // stopped, so it will pass its wait node without stopping.
        if(stopped)
        {
            if (manWhileOut != null)
            {
                manWhileOut.Leave();
            }
            Continue();
        }
        else
        {
            hasStopped = true;
            return;
        }
    }

    public void Continue()
    {
        // Dropping the job keeps a later Cleanup from rescheduling a funeral that has already been
        // handled.
        job = null;
        if (pauseCarMove != null)
        {
            pauseCarMove.gameObject.active = true;
        }
        if (collider != null)
        {
            collider.isTrigger = false;
        }
        stopped = false;
        carPath.SwapBlockers(false);
    }
}
