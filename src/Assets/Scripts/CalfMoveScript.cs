/*
 * Moves one calf between points, plays its animations and handles hits. A container starts
 * MoveToTarget by name; the coroutine turns the calf in small steps toward the target, walks or
 * runs there and reports arrival through container.MovingFinish. While walking it stops for a
 * search animation at times scheduled on the external clock set through Time. Run switches to
 * running, KillBirdWithForce applies damage and either flees or plays the death, and RestoreState
 * returns the calf to walking after a reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс, определяющий поведение теленка.
/// </summary>
public class CalfMoveScript : MonoBehaviour, IAnimalMove {

    /// <summary>
    /// Returned by getName as the animal's type label.
    /// </summary>
    private string name = "calf";

    private GameObject player;

    /// <summary>
    /// Определяет, стоит ли животное на месте.
    /// </summary>
    private bool idle = true;

    private bool onGround = true;

    private AudioSource song;
    private Animator anim;
    private float originalAnimSpeed = 3;

    /// <summary>
    /// Направление скорости.
    /// </summary>
    private Vector3 originalVelocity = Vector3.zero;

    /// <summary>
    /// Признак паузы.
    /// Если | true |, то прекращаем    
    /// перемещение животного.
    /// </summary>
    private bool paused = false;

    private bool flying = false;

    private bool landing;

    /// <summary>
    /// Коллайдер животного.
    /// </summary>
    private BoxCollider beastCollider;

    /// <summary>
    /// Cached collider center and size; Sleep and StartRun overwrite them together with the
    /// collider itself.
    /// </summary>
    private Vector3 bColCenter;

    private Vector3 bColSize;

    private SphereCollider solidCollider;

    private float stopStart = 1.5f;

    private float speed = 1.5f;

    private float rotationSpeed = 100.0f;

    private float heightPlayer = 1.0f;

    private Vector3 lastTarget = new Vector3();

    /// <summary>
    /// Расстояние до цели
    /// </summary>
    private float distanceToTarget;

    /// <summary>
    /// Из анимации
    /// </summary>
    int searchTriggerHash;

    int runTriggerHash;

    int runStartTriggerHash;

    int dieTriggerHash;

    int sleepFlagHash;

    private float forceRun = 100;

    /// <summary>
    /// Set by StartRun; it makes MoveToTarget use running speed and stops it from scheduling idle
    /// actions.
    /// </summary>
    private bool flagRun = false;

    private float speedWalk = 1.5f;

    private float speedRun = 10f;

    /// <summary>
    /// Running speed used while the calf is still turning by more than 0.15 rad.
    /// </summary>
    private float speedRunRotate = 7f;

    private float animationSpeedFast = 0.8f;

    private float animationSpeedNormal = 1f;

    private float animationSpeedRun = 1.2f;

    private bool flagManage = true;
    
    float mag;

    float angleToTarget;

    Ray ray;

    RaycastHit hit;

    Vector3 dir;
  
    ISpawnScript spawnScript;

    private IBeastContainer container;

    /// <summary>
    /// External clock copied in by the spawn script each tick; MoveToTarget compares timeStart with
    /// it.
    /// </summary>
    private long time;

    /// <summary>
    /// Clock value at which MoveToTarget next starts an idle action.
    /// </summary>
    private long timeStart;

    private bool isAttackPersonage;

/*
 * Создание
 */
	void OnEnable () {

        // Runs each time the object is enabled, so components and animator hashes are cached again
        // after every SetActive(true).
        beastCollider = gameObject.GetComponent<BoxCollider>();
        bColCenter = beastCollider.center;
        bColSize = beastCollider.size;
		solidCollider = gameObject.GetComponent<SphereCollider>();
		anim = gameObject.GetComponent<Animator>();

        searchTriggerHash = Animator.StringToHash("search");
        runStartTriggerHash = Animator.StringToHash("runStart");
        runTriggerHash = Animator.StringToHash("run");
        dieTriggerHash = Animator.StringToHash("die");
        sleepFlagHash = Animator.StringToHash("sleep");
        forceRun = 100;
        song = GetComponent<AudioSource>();
    }

    public long Time
    {
        get { return time; }
        set { time = value; }
    }

    public void SetSpawnScript(ISpawnScript script)
    {
        this.spawnScript = script;
    }

    public void SetContainer(IBeastContainer script)
    {
        this.container = script;
    }

    public void SetPlayer(GameObject player)
    {
        this.player = player;
    }

    /// <summary>
    /// Отвечает за перемещение к цели.
    /// </summary>
    IEnumerator MoveToTarget(Vector3 target)
    {
        // The first idle action is scheduled 20 to 24 clock units ahead; the int Random.Range
        // excludes 25.
        timeStart = time;
        timeStart += Random.Range(20, 25);

        anim.SetBool(sleepFlagHash, false);

        dead = false;
        // A calf with more than 1 hit point is put into walking state; otherwise speed and
        // animation are left as they are.
        if (((CalfContainer)container).HitPoint > 1) 
        {
            flagManage = true;
            anim.SetTrigger(runStartTriggerHash);
            anim.SetBool(runTriggerHash, false);
            speed = speedWalk;
            anim.speed = animationSpeedFast;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().drag = 0.5f;
        }
        Vector3 vectorDirectionToTarget = (target - transform.position).normalized;
        distanceToTarget = Vector3.Distance(transform.position, target);
        #region rotate_fly
        Quaternion finalRotation = Quaternion.identity;
        Quaternion startingRotation = transform.rotation;
        bool flagEnd = false;
        // Turning setup: angle is the unsigned angle between facing and target direction in
        // radians, and tmpTarget is the target offset rotated by it about the vertical axis,
        // giving a steering point the calf walks toward while it turns.
        float angle = Vector3.Angle(transform.forward, vectorDirectionToTarget)*Mathf.Deg2Rad;
        Vector3 _target = target - transform.position;
        float x = (_target.x * Mathf.Cos(angle) - _target.z * Mathf.Sin(angle));
        float z = (_target.x * Mathf.Sin(angle) + _target.z * Mathf.Cos(angle));
        Vector3 tmpTarget = new Vector3(x + transform.position.x, target.y, z + transform.position.z);
        bool flagLeft = Vector3.Angle(transform.forward, vectorDirectionToTarget) >= 180;
        Vector3 perp = target - transform.position;
        Vector3 fwd = transform.forward;
        // The sign of this 2D cross product tells which side the target lies on; for a
        // non-negative value the angle is negated, so both sides then step toward zero below.
        float dir2 = fwd.x * perp.z   - perp.x * fwd.z;
        if (dir2 >= 0)
        {
            flagLeft = true;
            angle *= -1;
        }
        else
        {
            flagLeft = false;
        }
        float _angle = -angle;
        #endregion

        // One step per frame until within 3 units of the steering point; while paused the calf
        // stays where it is.
        while (distanceToTarget >= 3)
        {
            if (!paused)
            {
                mag = (transform.position - target).magnitude;
                transform.position = Vector3.MoveTowards(transform.position, tmpTarget, speed * UnityEngine.Time.deltaTime);
                // Once running is requested, the first frame not already at a run speed switches
                // the animation and the speed.
                if (flagRun && (speed != speedRun && speed != speedRunRotate ))
                {
                    anim.speed = animationSpeedRun;

                    anim.SetTrigger(runStartTriggerHash);
                    anim.SetBool(runTriggerHash, true);
                    anim.SetBool(sleepFlagHash, false);

                    speed = speedRun;
                }
                // Each turning frame moves the angle 0.02 rad toward zero and rebuilds the
                // steering point from what remains; the calf faces it directly, since Lerp with t
                // = 1 returns the end rotation. Example: a target 90 degrees off, about 1.571 rad,
                // takes about 79 frames.
                if (transform.rotation != Quaternion.LookRotation(vectorDirectionToTarget) && speed > 0 && !flagEnd)
                {
                    if (flagRun && Mathf.Abs(angle) > 0.15f)
                    {
                        speed = speedRunRotate;
                    }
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
                    x = (_target.x * Mathf.Cos(angle) - _target.z * Mathf.Sin(angle));
                    z = (_target.x * Mathf.Sin(angle) + _target.z * Mathf.Cos(angle));
                    tmpTarget = new Vector3(x + transform.position.x, target.y, z + transform.position.z);

                    Vector3 _target2 = target - transform.position;
                    float x2 = (_target2.x * Mathf.Cos(_angle) - _target2.z * Mathf.Sin(_angle));
                    float z2 = (_target2.x * Mathf.Sin(_angle) + _target2.z * Mathf.Cos(_angle));
                    Vector3 tmpTarget2 = new Vector3(x2 + transform.position.x, target.y, z2 + transform.position.z);

                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation((tmpTarget - transform.position).normalized), 1);
                    Debug.DrawLine(transform.position, tmpTarget, Color.red);
                    Debug.DrawLine(transform.position, target, Color.green);
                    // Turning ends once the angle reaches zero from either side, or passes 6.28
                    // rad, one full turn.
                    if (flagLeft)
                    {
                        if (angle > -0.02f)
                        {
                            flagEnd = true;
                        }
                    }
                    else
                        if (angle < 0.02f || angle > 6.28f)
                        {
                            flagEnd = true;
                        }
                }
                else
                {
                    // After turning, physics rotation is frozen so collisions do not spin the calf
                    // off its heading.
                    GetComponent<Rigidbody>().freezeRotation = true;
                    if (flagRun)
                    {
                        speed = speedRun;
                    }
                }
                // With the angle near zero the steering point is almost the real target, so this
                // distance measures the approach.
                distanceToTarget = Vector3.Distance(transform.position, tmpTarget);

                // Idle actions fire only on an exact match with the clock and never while running;
                // each one pushes the next back by its wait plus 20 to 24.
                if (timeStart == time && !flagRun)
                {
                    timeStart += ManageMove();
                    timeStart += Random.Range(20, 25);
                }
            }
            yield return 0;
        }
        // On arrival the container picks the next point; AbortFlyToTarget then stops every
        // coroutine on this component, this one included.
        flagManage = false;
        container.MovingFinish(time);
        AbortFlyToTarget();
    }

    /// <summary>
    /// stateInt is overwritten with 2, so a live calf always searches, with a 17-unit wait; a dead
    /// one gets 3 and no action.
    /// </summary>
    private long ManageMove()
    {
        int stateInt = Random.Range(1, 3);
        long timeWait = 3;
        stateInt = 2;
        if (((CalfContainer)container).IsAlive) {
            switch (stateInt)
            {
                case 2:
                    StartCoroutine(Search());
                    timeWait = 17;
                    break;
                case 1:
                    StartCoroutine(Sleep());
                    timeWait = 12;
                    break;
            }
        }
        return timeWait;
    }

    /// <summary>
    /// Holds the calf still for 16.5 seconds of search animation, then resumes walking; if
    /// coroutines are stopped earlier, speed stays 0 until RestoreState.
    /// </summary>
    IEnumerator Search()
    {
        speed = 0;
        anim.speed = animationSpeedNormal;
        anim.SetTrigger(searchTriggerHash);
        yield return new WaitForSeconds(16.5f);
        speed = speedWalk;
        anim.speed = animationSpeedFast;
    }

    /// <summary>
    /// Lowers and flattens the collider to a lying shape for the sleep animation, then restores the
    /// walking shape and speed.
    /// </summary>
    IEnumerator Sleep()
    {
        speed = 0;
        anim.speed = animationSpeedNormal;
        bColCenter = new Vector3(0.3f, 0.2f, 0.15f);
        bColSize = new Vector3(0.6f, 0.4f, 1);
        beastCollider.center = bColCenter;
        beastCollider.size = bColSize;
        anim.SetBool(sleepFlagHash, true);
        yield return new WaitForSeconds(8.15f);
        anim.SetBool(sleepFlagHash, false);
        yield return new WaitForSeconds(1.1f);
        speed = speedWalk;
        bColCenter = new Vector3(0f, 0.25f, 0.1f);
        bColSize = new Vector3(0.2f, 0.42f, 0.6f);
        beastCollider.center = bColCenter;
        beastCollider.size = bColSize;
        anim.speed = animationSpeedFast;
    }

    public void Run()
    {
        // Started by name, so running can begin while a MoveToTarget coroutine keeps moving the
        // calf.
        StartCoroutine("StartRun");
    }

    IEnumerator StartRun()
    {
        // Dead calves ignore the request; a live one gets a taller collider, the run animation and
        // speedRun, and flagRun keeps MoveToTarget at run speed.
        if (((CalfContainer)container).IsAlive)
        {
            bColCenter = new Vector3(0f, 0.33f, 0f);
            bColSize = new Vector3(0.2f, 0.65f, 0.6f);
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

    private bool dead;

    /// <summary>
    /// Обработка попадания в животное.
    /// </summary>
    /// <param name="args"> Точка попадания и энергия выстрела </param>
    public void KillBirdWithForce(object[] args)
    {
        // args must hold the hit point as a Vector3 and the energy as an int, in that order; the
        // casts throw on any other layout.
        int energy = (int)args[1];
        Vector3 point = (Vector3)args[0];

        ((IAnimalContainer)container).Death(this.time, energy);

        // A surviving calf flees. Otherwise the spawn script is told of the death, all coroutines
        // and movement flags are stopped, and a calf hit at a run speed is pushed forward and
        // tipped so it tumbles before the die trigger fires 0.1 to 0.5 seconds later.
        if (((CalfContainer)container).HitPoint > 0)
        {
            Run();
        }
        else
        {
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
            if (speed == speedRun || speed == speedRunRotate)
            {
                GetComponent<Rigidbody>().AddForce(transform.forward * 1200);
                GetComponent<Rigidbody>().AddTorque(1, 0, 0);
            }
            StartCoroutine("Death");

        }
    }

    IEnumerator Death()
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        anim.SetTrigger(dieTriggerHash);
    }

    private bool perched;

    /// <summary>
    /// Метод, отвечающий за остановку перемещения.
    /// Чтобы убрать все корутины из процесса.
    /// </summary>
    private void AbortFlyToTarget()
    {
        // This also cuts Search, Sleep, StartRun and Death off mid-way.
        StopAllCoroutines();
    }

    /// <summary>
    /// Cleared each time MoveToTarget starts and set by a killing hit.
    /// </summary>
    public bool isDead()
    {
        return dead;
    }

    public void RestoreState()
    {   
        // Returns the calf to walking after a reset: coroutines stopped, run request and attack
        // flag cleared, sound stopped, and rotation frozen only on X and Z, which replaces the
        // full freeze set during movement so the calf can turn about the vertical axis again.
        AbortFlyToTarget();

        anim.SetTrigger(runStartTriggerHash);
        anim.SetBool(runTriggerHash, true);
        flagRun = false;
        song.Stop();
        speed = speedWalk;
        isAttackPersonage = false;
        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions with other spawned animals are switched off for this pair of colliders from
        // then on; the names must match exactly, including the (Clone) suffix Unity adds to
        // instantiated objects.
        if (collision.transform.gameObject.name == "hareLow(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }

        if (collision.transform.gameObject.name == "duck(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }

        if (collision.transform.gameObject.name == "boar(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }

        if (collision.transform.gameObject.name == "goose(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }

        if (collision.transform.gameObject.name == "Fox_low(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }

        if (collision.transform.gameObject.name == "Calf_low(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }

        if (collision.transform.gameObject.name == "pigeon(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }

        if (collision.transform.gameObject.name == "woodcock 1(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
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
    /// Reports the container's current hit points.
    /// </summary>
    public int getEnergy()
    {
        return ((CalfContainer)container).HitPoint;
    }
}
