/*
 * Moves one fox over the ground as a Unity behaviour. A coroutine walks it toward a target along a
 * turning arc and now and then pauses it to search or sleep. It switches the fox to a sprint when
 * it is frightened and plays its death when hit points run out. Its FoxContainer holds hit points
 * and alive state, starts each leg through MoveToTarget and receives MovingFinish when the fox
 * comes within 3 units of its aim point. The time field is a clock set from outside that times the
 * idle actions, and container, spawn script and player must be injected through the setters before
 * any movement or hit.
 */
using System.Collections;
using UnityEngine;

public class FoxMoveScript : MonoBehaviour, IAnimalMove
{
    private string name = "fox";
    private bool idle = true;
    private GameObject player;
    private AudioSource song;
    private Animator anim;
    private bool paused;
    private bool flying;
    private bool landing;
    private bool perched;
    private bool dead;
    private bool onGround = true;
    private BoxCollider beastCollider;
    private Vector3 bColCenter;
    private Vector3 bColSize;
    private SphereCollider solidCollider;
    private float distanceToTarget;
    /// <summary>
    /// Animator parameter IDs, filled in OnEnable so the calls below avoid string lookups.
    /// </summary>
    private int searchTriggerHash;
    private int runTriggerHash;
    private int runStartTriggerHash;
    private int dieTriggerHash;
    private int sleepFlagHash;
    private float forceRun;
    /// <summary>
    /// Set by StartRun and cleared only by RestoreState; while true, MoveToTarget keeps the sprint
    /// speed and skips idle actions.
    /// </summary>
    private bool flagRun;

    private float originalAnimSpeed = 3f;
    private Vector3 originalVelocity = Vector3.zero;

    private float mag, stopStart = 1.5f, angleToTarget;
    private Ray ray;
    private RaycastHit hit;
    private Vector3 dir;
    private ISpawnScript spawnScript;
    private float speed = 1.5f;
    private float rotationSpeed = 100;
    private float heightPlayer = 1f;

    private Vector3 lastTarget = new Vector3();
    private IBeastContainer container;
    /// <summary>
    /// Clock value written through Time; MoveToTarget compares it with timeStart every frame and
    /// hands it to the container when a leg ends.
    /// </summary>
    private long time;
    private bool isAttackPersonage;
    private bool flagManage = true;
    /// <summary>
    /// Clock value at which the next idle action, search or sleep, is due during a walk.
    /// </summary>
    private long timeStart;
    /// <summary>
    /// Speeds in units per second used by MoveTowards: walking, a straight sprint, and a slower
    /// sprint while still turning.
    /// </summary>
    private float speedWalk = 2.5f;
    private float speedRun = 9f;
    private float speedRunRotate = 7f;
    /// <summary>
    /// Animator playback speeds: the walk plays at 0.8, search, sleep and sprint at 1.
    /// </summary>
    private float animationSpeedFast = 0.8f;
    private float animationSpeedNormal = 1f;
    private float animationSpeedRun = 1f;

    private void OnEnable()
    {
        // Caches the box collider and its shape; Sleep and StartRun later switch it between two
        // sizes.
        beastCollider = gameObject.GetComponent<BoxCollider>();
        bColCenter = beastCollider.center;
        bColSize = beastCollider.size;

        solidCollider = gameObject.GetComponent<SphereCollider>();

        anim = gameObject.GetComponent<Animator>();
        searchTriggerHash = Animator.StringToHash("Search");
        runStartTriggerHash = Animator.StringToHash("RunStart");
        runTriggerHash = Animator.StringToHash("run");
        dieTriggerHash = Animator.StringToHash("Dead");
        sleepFlagHash = Animator.StringToHash("sleep");
        forceRun = 100;
        song = GetComponent<AudioSource>();

    }

    /// <summary>
    /// MoveToTarget reads the backing field every frame, so idle timing only advances as this value
    /// is rewritten from outside.
    /// </summary>
    public long Time
    {
        get
        {
            return time;
        }
        set
        {
            time = value;
        }
    }

    public void SetSpawnScript(ISpawnScript script)
    {
        spawnScript = script;
    }

    public void SetContainer(IBeastContainer script)
    {
        container = script;
    }

    public void SetPlayer(GameObject player)
    {
        this.player = player;
    }

    /// <summary>
    /// Coroutine for one leg. Instead of turning on the spot it steers at a moving aim point,
    /// tmpTarget: the offset to the target rotated about the vertical axis by angle. That point
    /// starts along the current heading and is swept 0.02 rad per frame onto the real target.
    /// </summary>
    private IEnumerator MoveToTarget(Vector3 target)
    {
        // Schedules the first idle action 20 to 24 clock units ahead; the integer Random.Range
        // excludes its upper bound.
        timeStart = time;
        timeStart += UnityEngine.Random.Range(20, 25);
        anim.SetBool(sleepFlagHash, false);
        dead = false;
        // The cast needs a FoxContainer. Above 1 hit point the fox is reset to a calm walk with
        // its physics velocity cleared; otherwise speed and animation keep their current values.
        if (((FoxContainer)container).HitPoint > 1)
        {
            flagManage = true;
            anim.SetTrigger(runStartTriggerHash);
            anim.SetBool(runTriggerHash, false);
            speed = speedWalk;
            anim.speed = animationSpeedFast;
            this.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
           this.GetComponent<Rigidbody>().drag = 0.5f;
        }

        Vector3 vectorDirectionToTarget = (target - transform.position).normalized;

        distanceToTarget = Vector3.Distance(transform.position, target);
        Quaternion finalRotation = Quaternion.identity;
        Quaternion startingRotation = transform.rotation;
        float angle;
        bool flagEnd = false;

        // Unsigned angle between heading and target direction in radians, so 0 to π.
        angle = Vector3.Angle(this.transform.forward, vectorDirectionToTarget) * Mathf.PI / 180;

        Vector3 _target = target - transform.position;
        // Rotates the offset to the target about Y by angle; the aim point keeps the target's
        // height.
        float x = _target.x * Mathf.Cos(angle) - _target.z * Mathf.Sin(angle);
        float z = _target.x * Mathf.Sin(angle) + _target.z * Mathf.Cos(angle);
        Vector3 tmpTarget = new Vector3(x + transform.position.x, target.y, z + transform.position.z);

        bool flagLeft = Vector3.Angle(this.transform.forward, vectorDirectionToTarget) >= 180;

        Vector3 diff = target - this.transform.position;//target in local space
        Vector3 normForward = this.transform.forward;
        // This is the Y part of the cross product with its sign flipped, and it is non-negative
        // when the target is left or straight ahead. Example: heading (0,0,1) and offset (-1,0,0)
        // give cl = 1, so flagLeft is true and angle is -π/2, and rotating the offset yields
        // (0,0,1), straight ahead. With offset (1,0,0), cl = -1, angle stays π/2 and the result is
        // again (0,0,1).
        float cl = normForward.x * diff.z - diff.x * normForward.z;
        if (cl >= 0)
        {
            flagLeft = true;
            angle *= -1;
        }
        else {
            flagLeft = false;
        }
        float _angle = -angle;
        // Only the first test uses the distance to the real target; inside the loop it is the
        // distance to the aim point.
        while (distanceToTarget >= 3)
        {
            // While paused the fox holds still but the coroutine keeps yielding.
            if (!paused)
            {
                mag = (transform.position - target).magnitude;
                transform.position = Vector3.MoveTowards(transform.position, tmpTarget, speed * UnityEngine.Time.deltaTime);

                // On the first frame after StartRun, switches animation and speed to the sprint;
                // the speed check stops this block from running again.
                if (flagRun && speed != speedRun && speed != speedRunRotate)
                {
                    anim.speed = animationSpeedRun;
                    anim.SetTrigger(runStartTriggerHash);
                    anim.SetBool(runTriggerHash, true);
                    anim.SetBool(sleepFlagHash, false);
                    speed = speedRun;
                }
                // Turning phase, compared against the direction taken at the start of the leg.
                // With speed 0 during Search or Sleep it falls to the else branch, so the aim
                // point stops sweeping.
                if ((transform.rotation != Quaternion.LookRotation(vectorDirectionToTarget)) && speed > 0 && !flagEnd)
                {
                    // A sprinting fox slows to speedRunRotate while more than 0.15 rad, about
                    // 8.6°, of turn remains.
                    if (flagRun && Mathf.Abs(angle) > 0.15f)
                    {
                        speed = speedRunRotate;
                    }

                    // Moves angle toward zero by 0.02 rad per frame; a quarter turn of π/2 takes
                    // about 79 frames.
                    if (flagLeft)
                    {
                        angle += 0.02f;
                    }
                    else
                    {
                        angle -= 0.02f;
                    }

                    _angle += 0.02f;

                    _target = target - transform.position;

                    x = _target.x * Mathf.Cos(angle) - _target.z * Mathf.Sin(angle);
                    z = _target.x * Mathf.Sin(angle) + _target.z * Mathf.Cos(angle);

                    tmpTarget = new Vector3(x + transform.position.x, target.y, z + transform.position.z);

                    Vector3 tmpVector = target - transform.position;
                    float xT = tmpVector.x * Mathf.Cos(_angle) - tmpVector.z * Mathf.Sin(_angle);
                    float zT = tmpVector.x * Mathf.Sin(_angle) + tmpVector.z * Mathf.Cos(_angle);
                    Vector3 tmpT = new Vector3(xT + transform.position.x, target.y, zT + transform.position.z);

                    // Lerp with t = 1 returns the look rotation itself, so the fox faces the aim
                    // point at once each frame.
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation((
                        (tmpTarget) - transform.position).normalized), 1f);
                    Debug.DrawLine(this.transform.position, tmpTarget, Color.red);
                    Debug.DrawLine(this.transform.position, target, Color.green);
                    // Turning ends once angle is within 0.02 of zero, or past 2π on the right
                    // side. After that tmpTarget is no longer updated and stays near the target,
                    // and the fox heads straight for it.
                    if (flagLeft)
                    {
                        if (angle > -0.02f)
                        {
                            flagEnd = true;
                        }
                    }
                    else
                    {
                        if (angle < 0.02f || angle > 6.28f)
                        {
                            flagEnd = true;
                        }
                    }

                }
                else
                {
                    // Straight phase: rotation is locked on the rigidbody, and a sprint that
                    // slowed for the turn returns to full speed.
                    this.GetComponent<Rigidbody>().freezeRotation = true;
                    if (flagRun)
                    {
                        speed = speedRun;
                    }
                }
                distanceToTarget = Vector3.Distance(transform.position, tmpTarget);
                // Idle actions happen only while walking, on a frame where the clock equals
                // timeStart. The next one is set after the action's length plus 20 to 24 units.
                if (timeStart == time && !flagRun)
                {
                    timeStart += ManageMove();
                    timeStart += UnityEngine.Random.Range(20, 25);
                }
            }
            yield return 0;
        }
        // The container picks a new finish and records the time; StopAllCoroutines then also ends
        // this coroutine and any running Search or Sleep.
        flagManage = false;
        container.MovingFinish(time);
        AbortFlyToTarget();
    }

    /// <summary>
    /// Starts a random idle action and returns its length in clock units. Random.Range(1, 3) yields
    /// 1 or 2, so a living fox sleeps (12) or searches (10), and a dead one gets 3 with no action.
    /// </summary>
    private long ManageMove()
    {
        int rand = UnityEngine.Random.Range(1, 3);
        long shift = 3;
        if (((FoxContainer)container).IsAlive)
        {
            switch (rand)
            {
                case 2:

                    StartCoroutine(Search());
                    shift = 10;
                    break;
                case 1:
                    StartCoroutine(Sleep());
                    shift = 12;
                    break;
            }
        }
        return shift;
    }

    /// <summary>
    /// Plays the search animation, halts the fox after 2.3 s for 8.1 s, then resumes the walk;
    /// MoveToTarget keeps looping meanwhile and moves by zero.
    /// </summary>
    private IEnumerator Search()
    {
        
        anim.speed = animationSpeedNormal;
        anim.SetTrigger(searchTriggerHash);
        yield return new WaitForSeconds(2.3f);
        speed = 0f;
        yield return new WaitForSeconds(8.1f);
        speed = speedWalk;
        anim.speed = animationSpeedFast;
    }

    /// <summary>
    /// Holds the fox for 11.25 s in total: the box collider takes a second shape during the 8.15 s
    /// sleep and 3.1 s of waking, then the first shape and walk speed return.
    /// </summary>
    private IEnumerator Sleep()
    {
        speed = 0f;
        anim.speed = animationSpeedNormal;
        bColCenter = new Vector3(0.3f, 0.2f, 0.15f);
        bColSize = new Vector3(0.6f, 0.4f, 1f);
        beastCollider.center = bColCenter;
        beastCollider.size = bColSize;
        anim.SetBool(sleepFlagHash, true);
        yield return new WaitForSeconds(8.15f);
        anim.SetBool(sleepFlagHash, false);
        yield return new WaitForSeconds(3.1f);
        speed = speedWalk;
        bColCenter = new Vector3(0f, 0.25f, 0.1f);
        bColSize  = new Vector3(0.2f, 0.42f, 0.6f);
        beastCollider.center = bColCenter;
        beastCollider.size = bColSize;
        anim.speed = animationSpeedFast;
    }

    public void Run()
    {
        StartCoroutine(StartRun());
    }

    /// <summary>
    /// Makes a living fox flee: the collider gets its standing shape in case it was asleep, sprint
    /// animation and speed start, and flagRun keeps MoveToTarget sprinting.
    /// </summary>
    private IEnumerator StartRun()
    {
        if (((FoxContainer)container).IsAlive)
        {
            bColCenter = new Vector3(0f, 0.25f, 0.1f);
            bColSize  = new Vector3(0.2f, 0.42f, 0.6f);
            beastCollider.center = bColCenter;
            beastCollider.size = bColSize;
            flagManage = false;
            anim.speed = animationSpeedRun;
            anim.SetTrigger(runStartTriggerHash);
            anim.SetBool(runTriggerHash, true);
            speed = speedRun;
            flagRun = true;
        }
        yield break;
    }

    public void SetAttackPersonage()
    {
    }


    /// <summary>
    /// Applies a hit: args[1] must be a boxed int with the damage and args[0] a Vector3. The
    /// container subtracts the damage first; a fox with hit points left flees through Run,
    /// otherwise it dies.
    /// </summary>
    public void KillBirdWithForce(object[] args)
    {
        int energy = (int)args[1];
        Vector3 pos = (Vector3)args[0];
        ((IAnimalContainer)container).Death(time, energy);

        if (((FoxContainer)container).HitPoint > 0)
        {
            Run();
        }
        else
        {
            // The spawn script is told first, and every coroutine is stopped before Death starts,
            // so Death is the only one left running.
            spawnScript.Death();
            dead = true;
            anim.applyRootMotion = false;
            dead = true;
            onGround = false;
            flying = false;
            landing = false;
            idle = false;
            perched = false;
            AbortFlyToTarget();
            StopAllCoroutines();
            anim.speed = animationSpeedNormal;
            // A fox hit at sprint speed is pushed forward with a force of 1200 along its heading
            // and given a small tumble.
            if (speed == speedRun || speed == speedRunRotate)
            {
                GetComponent<Rigidbody>().AddForce(transform.forward * 1200);
                GetComponent<Rigidbody>().AddTorque(1, 0, 0);
            }
            StartCoroutine(Death());

        }
    }

    /// <summary>
    /// Waits a random 0.1 to 0.5 s before the death animation.
    /// </summary>
    private IEnumerator Death()
    {

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        anim.SetTrigger(dieTriggerHash);
    }


    /// <summary>
    /// Stops every coroutine on this behaviour: walks, idle actions and a pending death animation.
    /// </summary>
    private void AbortFlyToTarget()
    {
        StopAllCoroutines();
    }

    public bool isDead()
    {
        return dead;
    }

    /// <summary>
    /// Resets the fox for a new round: stops coroutines, clears flagRun and sets walk speed, while
    /// dead is only cleared later by MoveToTarget. The last constraint assignment replaces any full
    /// rotation lock from walking, leaving only turning about Y free.
    /// </summary>
    public void RestoreState()
    {
        AbortFlyToTarget();
        anim.SetTrigger(runStartTriggerHash);
        anim.SetBool(runTriggerHash, true);
        flagRun = false;
        song.Stop();
        speed = speedWalk;
        isAttackPersonage = false;
        this.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        this.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }

    /// <summary>
    /// Ignores physics contact with other spawned animals, matched by instance name; once set, the
    /// pair stays ignored for later contacts.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.gameObject.name == "hareLow(Clone)")
        {
            Physics.IgnoreCollision(this.transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
        if (collision.transform.gameObject.name == "duck(Clone)")
        {
            Physics.IgnoreCollision(this.transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
        if (collision.transform.gameObject.name == "boar(Clone)")
        {
            Physics.IgnoreCollision(this.transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
        if (collision.transform.gameObject.name == "goose(Clone)")
        {
            Physics.IgnoreCollision(this.transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
        if (collision.transform.gameObject.name == "Fox_low(Clone)")
        {
            Physics.IgnoreCollision(this.transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
        if (collision.transform.gameObject.name == "Calf_low(Clone)")
        {
            Physics.IgnoreCollision(this.transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
        if (collision.transform.gameObject.name == "pigeon(Clone)")
        {
            Physics.IgnoreCollision(this.transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
        if (collision.transform.gameObject.name == "woodcock 1(Clone)")
        {
            Physics.IgnoreCollision(this.transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
    }

    private void OnCollisionStay(Collision collision)
    {
    }

    public string getName()
    {
        return name;
    }

    /// <summary>
    /// Reads hit points from the container, so it needs a FoxContainer.
    /// </summary>
    public int getEnergy() {
        return ((FoxContainer)container).HitPoint;
    }
}
