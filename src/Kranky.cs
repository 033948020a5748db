/*
 * Drives a wandering creature through a loop of move, idle and dig states. Each state runs as a
 * coroutine, and when it finishes it sets getNewState so that Update picks the next state. After a
 * move that did not end stuck, the creature idles, digs (only past day 4), or moves again. Moving
 * retries random passable squares until a path does not fail, then steers along its waypoints. In
 * LateUpdate the neck bone turns toward a nearby player at a capped rate, except while digging.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Kranky")]
public class Kranky : MonoBehaviour
{
    public float minIdleTime = 1;
    public float maxIdleTime = 2;
    public float waypointDistance = 0.1f;
    public float stuckDistance = 0.1f;
    public float checkStuckTime = 1;
    public MoveController controller;
    public CharacterAnimation characterAnimation;

    protected float pathFinished;
    protected float lastCheckedStuck;
    protected Vector3 lastCheckedPosition;
    protected NPCPath path;
    protected bool gotStuck;

    private int state = STATE_IDLE;
    private bool getNewState = true;
    private const int STATE_MOVE = 0;
    private const int STATE_IDLE = 1;
    private const int STATE_DIG = 2;

    public float digChance;
    public AnimationClip digAnimation;
    public Transform lithodeShard;
    public float[] emitDirtTimes;
    public ParticleEmitter dirtParticles;

    protected Quaternion rotationOffset;
    protected Quaternion oldRotation;
    public float maxLookAngle;
    public float maxLookDistance;
    public float headTurnRate;
    public Transform neckBone;
    private float stateTimeLeft;

    void Start()
    {
        Physics.IgnoreCollision(GetComponent(typeof(CharacterController)) as CharacterController, Player.moveController.controller);

        if (!neckBone)
            return;

        // Offset between the body's forward and the neck's forward at start, re-applied after each
        // LookAt. oldRotation seeds the rate limiting in LateUpdate.
        rotationOffset = Quaternion.FromToRotation(transform.forward, neckBone.forward);
        oldRotation = neckBone.localRotation;
    }

    void Update()
    {
        if (getNewState)
        {
            // A stuck move skips idle and dig and goes straight into another move.
            if (state == STATE_MOVE && !gotStuck)
            {
                // With digChance 0.2, roughly one in five finished moves reaches the dig branch.
                // When day is 4 or less, state stays STATE_MOVE, so another move starts.
                if (Random.value > digChance)
                {
                    state = STATE_IDLE;
                }
                else if (TimeManager.instance.day > 4)
                {
                    state = STATE_DIG;
                    Tutorials.ShowTip("krankyDug");
                }
            }
            else
            {
                gotStuck = false;
                state = STATE_MOVE;
            }

            // Cleared before starting the coroutine so only one state runs at a time; RunState
            // sets it again when done.
            getNewState = false;
            StartCoroutine(RunState(state));
        }

        // Feeds a zero move each frame while idling or digging.
        if (state != STATE_MOVE)
            controller.Move(Vector3.zero);
    }

    void LateUpdate()
    {
        if (state != STATE_DIG)
        {
            if (!Player.transform || !neckBone)
                return;

            Vector3 direction = Player.transform.position - transform.position;
            // Looks only when the player is within maxLookDistance and inside a cone of
            // maxLookAngle degrees around the body's forward.
            if (direction.magnitude < maxLookDistance && Vector3.Angle(direction.normalized, transform.forward) < maxLookAngle)
            {
                neckBone.LookAt(Player.transform.position + new Vector3(0, 2, 0));
                neckBone.localRotation = neckBone.localRotation * rotationOffset;

                Quaternion newRotation = neckBone.localRotation;
                float angle = Quaternion.Angle(oldRotation, newRotation);
                // Caps turning at headTurn degrees per frame. For example, a rate of 180 at 0.02 s
                // gives 3.6, so a 36-degree gap lerps 0.1 of the way.
                float headTurn = Time.deltaTime * headTurnRate;
                if (angle < headTurn)
                {
                    neckBone.localRotation = newRotation;
                }
                else
                {
                    neckBone.localRotation = Quaternion.Lerp(oldRotation, newRotation, headTurn / angle);
                }
            }
            else
            {
                // Out of range, the bone eases from last frame's rotation back toward this frame's
                // animated pose at the same capped rate.
                float angle = Quaternion.Angle(oldRotation, neckBone.localRotation);
                float headTurn = Time.deltaTime * headTurnRate;
                if (angle >= headTurn)
                    neckBone.localRotation = Quaternion.Lerp(oldRotation, neckBone.localRotation, headTurn / angle);
            }
        }

        // Runs even when the dig state skipped head control, so turning resumes from the animated
        // pose.
        if (neckBone)
            oldRotation = neckBone.localRotation;
    }

    /// <summary>
    /// The parameter shadows the state field. It runs the chosen state to completion, then flags
    /// Update to choose again.
    /// </summary>
    private IEnumerator RunState(int state)
    {
        switch (state)
        {
            case STATE_MOVE:
                yield return StartCoroutine(RunMovement());
                break;
            case STATE_IDLE:
                yield return StartCoroutine(RunIdle());
                break;
            case STATE_DIG:
                yield return StartCoroutine(RunDig());
                break;
        }

        getNewState = true;
    }

    private IEnumerator RunMovement()
    {
        Square goal = Grid.GetRandomSquare();
        if (goal && goal.Passable)
        {
            path = GetNewPath(goal);
        }

        // Waits one frame before checking path.Failed.
        yield return 1;

        // Retries with a fresh random square, one per frame, while the goal is impassable or its
        // path failed.
        while (goal && (!goal.Passable || path.Failed))
        {
            goal = Grid.GetRandomSquare();
            if (goal && goal.Passable)
            {
                path = GetNewPath(goal);
            }
            yield return 1;
        }

        yield return new WaitForFixedUpdate();

        //Stuck Timer
        lastCheckedStuck = Time.time;

        while (true)
        {
            while (TimeManager.Paused)
            {
                yield return 0;
            }

            // Every checkStuckTime seconds, moving less than stuckDistance since the last check
            // ends the move with gotStuck set.
            if (Time.time > lastCheckedStuck + checkStuckTime)
            {
                lastCheckedStuck = Time.time;
                if (Vector3.Distance(lastCheckedPosition, transform.position) < stuckDistance)
                {
                    Debug.Log("Stuck!");
                    gotStuck = true;
                    yield break;
                }

                lastCheckedPosition = transform.position;
            }

            // Skips every waypoint already within waypointDistance, measured with height
            // flattened.
            while (path.Finished == false && (Vector3.Distance(transform.position, new Vector3(path.Current().x, transform.position.y, path.Current().z)) < waypointDistance))
                path.Advance();
            if (path.Finished == false)
            {
                Vector3 waypoint = path.Current();
                waypoint.y = transform.position.y;
                Vector3 dir = waypoint - transform.position;
                // Passes a unit direction; speed is left to the controller.
                controller.Move(dir.normalized);
            }

            if (path.Finished)
                yield break;

            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator RunIdle()
    {
        // Idle length is picked between minIdleTime and maxIdleTime.
        yield return new WaitForSeconds(Mathf.Lerp(minIdleTime, maxIdleTime, Random.value));
    }

    private IEnumerator RunDig()
    {
        // Not awaited, so the dirt bursts run alongside the dig animation.
        StartCoroutine(DirtParticles());
        yield return StartCoroutine(characterAnimation.Play(digAnimation));
    }

    private IEnumerator DirtParticles()
    {
        if (!dirtParticles || !lithodeShard)
            yield break;

        // Entries are gaps between bursts, not absolute times: {0.5, 0.3} emits at 0.5 s and 0.8
        // s.
        foreach (float time in emitDirtTimes)
        {
            yield return new WaitForSeconds(time);

            dirtParticles.Emit(5);
        }

        // The shard spawns at the grid square under the creature after the last burst.
        Square digSquare = Grid.WorldToGridSquare(transform.position);
        Instantiate(lithodeShard, digSquare.transform.position, transform.rotation);
    }

    private NPCPath GetNewPath(Square goal)
    {
        // A null goal yields NPCPath.empty.
        if (!goal)
            return NPCPath.empty;

        return new NPCPath(transform.position, goal.transform.position, 0);
    }
}
