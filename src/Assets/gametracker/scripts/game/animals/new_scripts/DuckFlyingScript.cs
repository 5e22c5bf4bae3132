/*
 * Flies a duck down onto water, lets it swim, and then flies it away, as a chain of coroutines
 * that push a Rigidbody forward with small forces each frame instead of setting its position. The
 * container, cast to DuckContainer, sequences the phases. MoveToTarget finishes by calling the
 * container's SwimToTarget, SwimToTarget finishes by calling FlyToEnd, and FlyToTarget hides the
 * object and reports MovingFinish. Every phase reads the externally set Time counter to schedule
 * quacks and water animations, and resets the shared box collider and Rigidbody settings for
 * itself. KillBirdWithForce applies damage through the container and either makes the duck run or
 * stops its coroutines and plays a fall or water death.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class DuckFlyingScript : MonoBehaviour, IAnimalMove
{
    GameObject player;
    AudioSource song;
    /// <summary>
    /// Value of time after which PlaySongPeriod may start the audio; it starts at 0, so the first
    /// check once time is above 0 plays.
    /// </summary>
    long timeSong;

    private String name = "duck";

    bool idle = true;
    bool onGround = true;

    private Animator anim;
    float originalAnimSpeed = 1f;
    Vector3 originalVelocity = Vector3.zero;
    private bool paused;
    bool flagManage = true;

    float stopStart = 1.5f;

    private float speed = 1.5f;
    private float rotationSpeed = 100f;
    private bool flying;
    private bool landing;
    private bool perched;
    private bool dead;

    private BoxCollider beastCollider;
    /// <summary>
    /// Only MoveToTarget, SwimToTarget and FlyToTarget copy these into beastCollider; other methods
    /// that assign them leave the collider's actual center and size unchanged.
    /// </summary>
    private Vector3 bColCenter;
    private Vector3 bColSize;

    private float heightPlayer = 1f;
    private SphereCollider solidCollider;

    private Vector3 lastTarget = new Vector3();
    private float distanceToTarget;
    /// <summary>
    /// Animator trigger and parameter hashes, filled in OnEnable so SetTrigger and SetBool avoid
    /// hashing strings each call.
    /// </summary>
    private int flyingStart;
    private int flyDie;
    private int waterDie;
    private int hitGround;
    private int glideStart;
    private int glideFinish;
    private int waterLanding;
    private int waterDriveStart;
    private int waterDriveFinish;
    private int waterBreathStart;
    private int waterBreathFinish;
    private int waterIdleStart;
    private int waterIdleFinish;
    float speedWalk = 1.5f;
    float speedRun = 12f;
    float speedRunRotate = 7f;
    private int waterTakeOff;

    float animationSpeedFast = 0.5f;
    float animationSpeedNormal = 1f;
    float animationSpeedRun = 1f;
    float forceRun; //force for run

    /// <summary>
    /// Runs on every enable, so a duck that FlyToTarget deactivated and that is later re-enabled
    /// recaches its components and rereads the collider's current center and size.
    /// </summary>
    void OnEnable()
    {
        beastCollider = gameObject.GetComponent<BoxCollider>();
        bColCenter = beastCollider.center;
        bColSize = beastCollider.size;

        anim = gameObject.GetComponent<Animator>();
        flyingStart = Animator.StringToHash("flyingStart");
        flyDie = Animator.StringToHash("flyDie");
        waterDie = Animator.StringToHash("waterDie");
        hitGround = Animator.StringToHash("hitGround");
        glideStart = Animator.StringToHash("glideStart");
        glideFinish = Animator.StringToHash("glideFinish");
        waterLanding = Animator.StringToHash("waterLanding");
        waterDriveStart = Animator.StringToHash("waterDriveStart");
        waterDriveFinish = Animator.StringToHash("waterDriveFinish");
        waterBreathStart = Animator.StringToHash("waterBreathStart");
        waterBreathFinish = Animator.StringToHash("waterBreathFinish");
        waterIdleStart = Animator.StringToHash("waterIdleStart");
        waterIdleFinish = Animator.StringToHash("waterIdleFinish");
        waterTakeOff = Animator.StringToHash("waterTakeOff");

        forceRun = 200f; //force for run

        song = GetComponent<AudioSource>();
    }

    /// <summary>
    /// External clock in whole units; timeStart, timeSong and timeAnim are all compared against it,
    /// and nothing in this class advances it.
    /// </summary>
    public long Time
    {
        get => time;
        set => time = value;
    }

    private float mag;
    private float angleToTarget;
    private Ray ray;
    private RaycastHit hit;
    private Vector3 dir;

    private ISpawnScript spawnScript;
    private IAnimalContainer container;
    /// <summary>
    /// time is the current clock, timeStart is set to time plus 6 to 11 by each movement phase, and
    /// timeAnim is when PlayAnimPeriod next fires a water animation.
    /// </summary>
    long time;
    long timeStart = 0L;
    long timeAnim;
    private bool isAttackPersonage;
    bool isSwim = false;

    public void SetSpawnScript(ISpawnScript script)
    {
        spawnScript = script;
    }

    public void SetContainer(IAnimalContainer script)
    {
        container = script;
    }

    public void SetPlayer(GameObject player)
    {
        this.player = player;
    }
    
     /// <summary>
     /// Flight leg that ends near the landing point. It sets the flight collider, clears all
     /// Rigidbody constraints, turns gravity off and zeroes velocity before the loop, so leftover
     /// physics from an earlier phase does not carry over.
     /// </summary>
     IEnumerator MoveToTarget(Vector3 target)
      {
          bColCenter = new Vector3(0f, 0.15f, 0f);
          bColSize = new Vector3(0.3f, 0.2f, 0.5f);
          beastCollider.center = bColCenter;
          beastCollider.size = bColSize;
          transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
          timeStart = time;
          // Random.Range with ints excludes the maximum, so this adds 6 to 11, never 12.
          timeStart += Random.Range(6, 12);
          anim.SetTrigger(flyingStart);
          dead = false;
          GetComponent<Rigidbody>().useGravity = false;
          GetComponent<Rigidbody>().isKinematic = false;
          GetComponent<Rigidbody>().velocity = Vector3.zero;
          GetComponent<Rigidbody>().drag = 0.5f;
          anim.applyRootMotion = false;
          // Float Random.Range includes both ends, so wing animation runs between 2x and 2.5x
          // speed.
          anim.speed = Random.Range(2f, 2.5f);
          float t = 0;
          Vector3 vectorDirectionToTarget = (target - transform.position).normalized;
          Quaternion finalRotation = Quaternion.identity;
          Quaternion startingRotation = transform.rotation;
          distanceToTarget = Vector3.Distance(transform.position, target);

          Vector3 tempTarget = target;
          t = 0;
          finalRotation = Quaternion.identity;
          startingRotation = transform.rotation;
          distanceToTarget = Vector3.Distance(transform.position, target);
          // The rotation check alone can keep the loop going, but the break below exits as soon as
          // the last measured distance is 2 or less. While paused, distanceToTarget is not
          // refreshed, so the loop only yields.
          while (transform.rotation != finalRotation || distanceToTarget >= 2f)
          {
              if (distanceToTarget <= 2f)
              {
                  Debug.Log("distanceToTarget" + distanceToTarget);
                  break;
              }

              PlaySongPeriod();
                
              if (!paused)
              {
                  distanceToTarget = Vector3.Distance(transform.position, target);
                  vectorDirectionToTarget = (target - transform.position).normalized;
                  // The direction is zero only when the duck sits exactly on the target; a tiny
                  // non-zero vector keeps LookRotation from getting a zero vector.
                  if (vectorDirectionToTarget == Vector3.zero)
                  {
                      vectorDirectionToTarget = new Vector3(0.0001f, 0.00001f, 0.00001f);
                  }

                  finalRotation = Quaternion.LookRotation(vectorDirectionToTarget);

                  // The Slerp starts from the fixed startingRotation rather than the current
                  // rotation, and Slerp clamps t to 1. At 60 fps t gains about 0.0083 per frame,
                  // so after about 120 frames (2 s) the duck faces the target directly every
                  // frame.
                  transform.rotation =
                      Quaternion.Slerp(startingRotation, finalRotation,
                          t); 
                  t += UnityEngine.Time.deltaTime * 0.5f;

                  float flyingForce = 200f; 
                  // Scaling by deltaTime keeps the push per second roughly frame-rate independent;
                  // at 60 fps each call adds about 200 × 0.0167 ≈ 3.3, and the drag of 0.5 set
                  // above keeps speed from growing without limit.
                  GetComponent<Rigidbody>().AddForce(transform.forward * flyingForce * 1f * UnityEngine.Time.deltaTime);
              }

              // Yielding 0 resumes the coroutine on the next frame, the same as yielding null.
              yield return 0;
          }

          // Requires the container to be a DuckContainer; otherwise the as cast yields null and
          // the call throws.
          anim.SetTrigger(waterLanding);
          (container as DuckContainer).SwimToTarget();
      }

    /// <summary>
    /// Swim leg on the water surface. The collider center is lowered to 0.06, and isSwim is set so
    /// that a kill during this phase takes the water branch in Death.
    /// </summary>
    IEnumerator SwimToTarget(Vector3 target)
    {
        bColCenter = new Vector3(0f, 0.06f, 0f);
        bColSize = new Vector3(0.3f, 0.2f, 0.5f);
        beastCollider.center = bColCenter;
        beastCollider.size = bColSize;
        // The first random water animation comes 3 to 6 units after the start; after that
        // PlayAnimPeriod reschedules it.
        timeAnim = time + Random.Range(3, 7);
        isSwim = true;
        timeStart = time;
        timeStart += Random.Range(6, 12);
        dead = false;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().drag = 0.5f;
        anim.applyRootMotion = false;
        anim.speed = Random.Range(1.5f, 2f);
        float t = 0;
        Vector3 vectorDirectionToTarget = (target - transform.position).normalized;
        Quaternion finalRotation = Quaternion.identity;
        Quaternion startingRotation = transform.rotation;
        distanceToTarget = Vector3.Distance(transform.position, target);

        Vector3 tempTarget = target;
        t = 0;
        finalRotation = Quaternion.identity;
        startingRotation = transform.rotation;
        distanceToTarget = Vector3.Distance(transform.position, target);
        // The rotation is set to finalRotation on each unpaused frame, so after such a frame only
        // the distance test matters and the loop ends once the duck is within 1.5.
        while (transform.rotation != finalRotation || distanceToTarget >= 1.5f)
        {
            PlaySongPeriod();
            PlayAnimPeriod();
                
            if (!paused)
            {
                distanceToTarget = Vector3.Distance(transform.position, target);
                vectorDirectionToTarget = (target - transform.position).normalized;
                if (vectorDirectionToTarget == Vector3.zero)
                {
                    vectorDirectionToTarget = new Vector3(0.0001f, 0.00001f, 0.00001f);
                }

                finalRotation = Quaternion.LookRotation(vectorDirectionToTarget);

                // Unlike the flight legs, heading snaps straight to the target with no Slerp, and
                // the force of 10 is far weaker than the 200 to 250 used in the air.
                transform.rotation = finalRotation; 
                t += UnityEngine.Time.deltaTime * 0.5f;

                float forceForSwim = 10f;
                GetComponent<Rigidbody>()
                    .AddForce(transform.forward * forceForSwim * 1f * UnityEngine.Time.deltaTime);
            }
                
            yield return 0;
        }

        anim.SetTrigger(waterTakeOff);

        (container as DuckContainer).FlyToEnd();
    }

    /// <summary>
    /// Departure flight. It leaves the swim state, optionally climbs at a capped angle, then steers
    /// toward the target and hides the duck once within 10 units.
    /// </summary>
    IEnumerator FlyToTarget(Vector3 target)
    {
        bColCenter = new Vector3(0f, 0.15f, 0f);
        bColSize = new Vector3(0.3f, 0.2f, 0.5f);
        beastCollider.center = bColCenter;
        beastCollider.size = bColSize;
        isSwim = false;
        timeStart = time;
        timeStart += Random.Range(6, 12);
        dead = false;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().drag = 0.5f;
        anim.applyRootMotion = false;
        anim.speed = Random.Range(2f, 2.5f);
        float t = 0;
        Vector3 vectorDirectionToTarget = (target - transform.position).normalized;
        Quaternion finalRotation = Quaternion.identity;
        Quaternion startingRotation = transform.rotation;
        distanceToTarget = Vector3.Distance(transform.position, target);

        Vector3 tempTarget = target;
        t = 0;
        // For a normalized vector, y > 0.5 means the target is more than 30 degrees above the
        // horizontal. The duck first heads for a shallower point along its current heading instead
        // of turning up sharply.
        if (vectorDirectionToTarget.y > 0.5f)
        {
            // Example: forward (0,0,1) and a distance of 20 give tempTarget = position +
            // (0,10,20). The offset is not normalized, so this climbs at about 27 degrees.
            tempTarget = transform.position + new Vector3(transform.forward.x, 0.5f, transform.forward.z) * distanceToTarget;
            // The exit test uses the direction to the real target, recomputed at the end of each
            // frame. This loop runs whether or not paused is set.
            while (vectorDirectionToTarget.y > 0.5f)
            {
                PlaySongPeriod();
                vectorDirectionToTarget = (tempTarget - transform.position).normalized;
                finalRotation = Quaternion.LookRotation(vectorDirectionToTarget);

                transform.rotation =
                    Quaternion.Slerp(startingRotation, finalRotation, t); 
                t += UnityEngine.Time.deltaTime * 0.5f;

                GetComponent<Rigidbody>()
                    .AddForce(transform.forward * 250 * 1f * UnityEngine.Time.deltaTime); 

                vectorDirectionToTarget = (target - transform.position).normalized;

                yield return null;
            }
        }

        // t is not reset here, so if the climb loop ran, the Slerp toward the real target starts
        // part of the way through its turn.
        finalRotation = Quaternion.identity;
        startingRotation = transform.rotation;
        distanceToTarget = Vector3.Distance(transform.position, target);
        while (transform.rotation != finalRotation || distanceToTarget >= 10f)
        {
            PlaySongPeriod();
                
            if (!paused)
            {
                distanceToTarget = Vector3.Distance(transform.position, target);
                vectorDirectionToTarget = (target - transform.position).normalized;
                if (vectorDirectionToTarget == Vector3.zero)
                {
                    vectorDirectionToTarget = new Vector3(0.0001f, 0.00001f, 0.00001f);
                }

                finalRotation = Quaternion.LookRotation(vectorDirectionToTarget);

                transform.rotation =
                    Quaternion.Slerp(startingRotation, finalRotation, t); 
                t += UnityEngine.Time.deltaTime * 0.5f;

                float flyingForce = 250f;
                GetComponent<Rigidbody>()
                    .AddForce(transform.forward * flyingForce * 1f * UnityEngine.Time.deltaTime);
            }

            yield return 0;
        }

        // Stops every coroutine on this component before the object is hidden. The container is
        // then told the flight ended at the current time.
        AbortFlyToTarget();

        gameObject.SetActive(false);
        container.MovingFinish(time);

    }

    /// <summary>
    /// timeSong advances from its old value, not from time. Example: timeSong 0 and time 50 plays
    /// on the first call and moves timeSong to, say, 20. Later calls keep passing the check until
    /// it catches up, but they do not restart audio that is still playing.
    /// </summary>
    void PlaySongPeriod()
    {
        if (time > timeSong)
        {
            if (!song.isPlaying)
                song.Play();

            timeSong += Random.Range(10, 30);
        }
    }

    void PlayAnimPeriod()
    {
        if (time > timeAnim)
        {
            // An int range of 1 to 3 returns only 1 or 2, so dive and idle are equally likely; the
            // next one comes 8 to 19 units later.
            switch (Random.Range(1, 3))
            {
                case 1:
                    anim.SetTrigger(waterDriveStart);
                    break;
                case 2:
                    anim.SetTrigger(waterIdleStart);
                    break;
            }

            timeAnim += Random.Range(8, 20);
        }
    }

    /// <summary>
    /// Random.Range(1, 6) returns 1 to 5, so each of the five behaviours has an equal chance. The
    /// return value is a duration in time units: 24 for Sleep, 4 for Eat, 3 otherwise.
    /// </summary>
    private long ManageMove()
    {
        int number = Random.Range(1, 6);
        long timePeriod = 3;
        switch (number)
        {
            case 5:
                StartCoroutine(Idle());
                timePeriod = 3;
                break;
            case 2:
                StartCoroutine(Search());
                timePeriod = 3;
                break;
            case 3:
                StartCoroutine(Eat());
                timePeriod = 4;
                break;
            case 1:
                StartCoroutine(Sleep());
                timePeriod = 24;
                break;
            case 4:
                StartCoroutine(Chrom());
                timePeriod = 3;
                break;
        }

        return timePeriod;
    }

    /// <summary>
    /// Every assignment happens in one frame, so only the last ones take effect: walk speed and
    /// animation speed 0.5.
    /// </summary>
    IEnumerator Idle()
    {
        anim.speed = animationSpeedNormal;
        speed = 0;
        anim.speed = animationSpeedFast;
        speed = speedWalk;

        yield break;
    }

    IEnumerator Search()
    {
        speed = 0;
        anim.speed = animationSpeedNormal;
        yield return new WaitForSeconds(2.3f);
        speed = speedWalk;
        anim.speed = animationSpeedFast;

        yield break;
    }

    IEnumerator Eat()
    {
        speed = 0;
        anim.speed = animationSpeedNormal;
        speed = speedWalk;
        anim.speed = animationSpeedFast;

        yield break;
    }

    /// <summary>
    /// Holds speed at 0 with normal animation speed for 1.9 s, then returns to walk speed and fast
    /// animation speed.
    /// </summary>
    IEnumerator Chrom()
    {
        speed = 0;
        anim.speed = animationSpeedNormal;
        yield return new WaitForSeconds(1.9f);
        speed = speedWalk;
        anim.speed = animationSpeedFast;

        yield break;
    }

    /// <summary>
    /// Pauses for 3.4 s with a larger collider shape stored, then stores a tall narrow shape;
    /// neither is written to beastCollider here.
    /// </summary>
    IEnumerator Sleep()
    {
        speed = 0;
        anim.speed = animationSpeedNormal;
        bColCenter = new Vector3(0.3f, 0.2f, 0.15f);
        bColSize = new Vector3(0.6f, 0.4f, 1f);
            
        yield return new WaitForSeconds(3.4f);
        speed = speedWalk;
        bColCenter = new Vector3(0f, 0.55f, 0.15f);
        bColSize = new Vector3(0.2f, 1.1f, 1f);
        anim.speed = animationSpeedFast;

        yield break;
    }

    public void Run()
    {
        StartCoroutine(StartRun());
    }

    /// <summary>
    /// Does nothing once the container reports the duck dead. Otherwise it plays the call, sets run
    /// speed 12, and sets flagManage false and flagRun true.
    /// </summary>
    IEnumerator StartRun()
    {
        if (!((DuckContainer) container).IsDead)
        {
            if (!song.isPlaying)
                song.Play();
            bColCenter = new Vector3(0f, 0.55f, 0.15f);
            bColSize = new Vector3(0.2f, 1.1f, 1f);
            flagManage = false;

            anim.speed = animationSpeedRun;
            speed = speedRun;
            flagRun = true;
        }
        yield break;
    }

    bool flagRun = false;

    public void SetAttackPersonage()
    {
        isAttackPersonage = true;
    }

    //Second argument is the shot's energy
    public void KillBirdWithForce(object[] args)
    {
        // Unboxing needs exact types: args[0] must hold a Vector3 and args[1] an int, or the cast
        // throws InvalidCastException.
        int energy = (int) args[1];
        Vector3 position = (Vector3) args[0];

        // The container applies the shot's energy first, so HitPoint below already reflects this
        // hit; a survivor runs.
        container.Death(time, energy);
        if (((DuckContainer) container).HitPoint > 0) {
            Run();
        }
        else {
            // Cleared here so that OnTriggerEnter or OnCollisionEnter can set it again when the
            // falling body reaches the terrain or the water.
            anim.SetBool(hitGround, false);
            container.Death(time);
            spawnScript.Death((container as DuckContainer).Tag);
            
            // Repeated hits after death still reach the container and spawn script above, but this
            // guard starts the death sequence only once.
            if (!dead) {
                AbortFlyToTarget();
                StopAllCoroutines();
                anim.applyRootMotion = false;
                song.Stop();

                dead = true;
                onGround = false;
                flying = false;
                landing = false;
                idle = false;
                perched = false;
                StartCoroutine(Death());
            }
        }
    }

    /// <summary>
    /// Waits 0.1 to 0.5 s, then picks the death by the phase the duck was in. A swimming duck is
    /// frozen in place on the water; a flying one gets gravity and falls.
    /// </summary>
    IEnumerator Death()
    {
        
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        if (isSwim)
        {
            anim.SetTrigger(waterDie);
            transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
            // The first assignment replaces every constraint and the OR adds the rotation flags,
            // so position and rotation end up frozen.
            transform.GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezeRotation;
        }
        else
        {
            anim.SetTrigger(flyDie);
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = true;
        }
    }

    public void AbortFlyToTarget()
    {
        StopAllCoroutines();
    }

    public void AnimationFlyStart()
    {
        anim.SetTrigger(flyingStart);
    }

    public bool isDead()
    {
        return dead;
    }

    /// <summary>
    /// Names are compared exactly, so renamed terrain or water objects will not set hitGround.
    /// Water counts only while the duck is alive.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("other - " + other.transform.gameObject.name);
        if (other.transform.gameObject.name == "Terrain")
        {
            anim.SetBool(hitGround, true);
        }

        if (other.transform.gameObject.name == "WaterBasicDaytime" && !dead)
        {
            anim.SetBool(hitGround, true);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Instantiated prefabs carry the "(Clone)" suffix, so these checks match spawned animals;
        // the physics engine then skips contacts between this collider and theirs.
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
        GetComponent<Collider>().isTrigger = false;
        
        Debug.Log("collision- " + collision.transform.gameObject.name);
        if (collision.transform.gameObject.name == "Terrain")
        {
            anim.SetBool(hitGround, true);
        }
        else if (collision.transform.gameObject.name == "WaterBasicDaytime")
        {
            anim.SetBool(hitGround, true);
        }
        else
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
    }

    public String getName()
    {
        return name;
    }

    /// <summary>
    /// Always reports 0 energy for this animal.
    /// </summary>
    public int getEnergy()
    {
        return 0;
    }
}
