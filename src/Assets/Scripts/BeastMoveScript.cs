/*
 * Moves a beast over the ground toward a target point in a coroutine, walking or running, and
 * reports hits to its container, which keeps the hit points. A hit that leaves HitPoint above zero
 * makes the beast run; otherwise it dies and tells its spawner. The Time value is passed back with
 * MovingFinish and Death. The container must be a HareContainer that also implements
 * IAnimalContainer, since the hit and energy code casts to both.
 */
using System.Collections;
using UnityEngine;

public class BeastMoveScript : MonoBehaviour, IAnimalMove
{
    /// <summary>
    /// Unity appends "(Clone)" to instantiated objects. These are the spawned animals whose
    /// collisions are ignored.
    /// </summary>
    private static readonly string[] animalNames = { "hareLow(Clone)", "duck(Clone)", "boar(Clone)", "goose(Clone)", "Fox_low(Clone)", "Calf_low(Clone)", "pigeon(Clone)", "woodcock 1(Clone)" };

    /// <summary>
    /// getName returns this fixed value, not the object's name.
    /// </summary>
    private string name = "hare";
    private Animator anim;
    private Rigidbody body;
    private int runStartTriggerHash;
    private int runTriggerHash;
    private int dieTriggerHash;
    private ISpawnScript spawnScript;
    private IBeastContainer container;
    private long time;
    private bool dead;
    private bool flagRun;
    private float distanceToTarget;
    private float speedWalk = 2f;
    private float speedRun = 12f;
    private float rotationSpeed = 5f;
    private float animationSpeedNormal = 1f;
    private float animationSpeedRun = 1.5f;

    private void OnEnable()
    {
        anim = gameObject.GetComponent<Animator>();
        body = gameObject.GetComponent<Rigidbody>();
        // The hashes are computed once, so triggers are not looked up by string on every call.
        runStartTriggerHash = Animator.StringToHash("runStart");
        runTriggerHash = Animator.StringToHash("run");
        dieTriggerHash = Animator.StringToHash("die");
    }

    public long Time
    {
        get { return time; }
        set { time = value; }
    }

    public void SetSpawnScript(ISpawnScript script)
    {
        spawnScript = script;
    }

    public void SetContainer(IBeastContainer script)
    {
        container = script;
    }

    private IEnumerator MoveToTarget(Vector3 target)
    {
        // A dead beast that is sent moving again is revived and starts at walking pace.
        if (dead)
        {
            dead = false;
            flagRun = false;
        }
        anim.speed = flagRun ? animationSpeedRun : animationSpeedNormal;
        anim.SetTrigger(runStartTriggerHash);
        anim.SetBool(runTriggerHash, flagRun);
        // Velocity is zeroed and rotation frozen so physics does not push or spin the body while
        // the transform is moved directly.
        body.velocity = Vector3.zero;
        body.freezeRotation = true;

        distanceToTarget = Vector3.Distance(transform.position, target);
        // Each frame the beast steps at most speed times deltaTime: at 50 fps that is 0.04 m
        // walking or 0.24 m running. It finishes within 0.1 m of the target.
        while (distanceToTarget > 0.1f)
        {
            Vector3 direction = new Vector3(target.x - transform.position.x, 0, target.z - transform.position.z);
            if (direction != Vector3.zero)
            {
                // A factor of 5 times deltaTime turns about a tenth of the remaining angle per
                // frame at 50 fps. The direction is flattened, so only the yaw changes.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), rotationSpeed * UnityEngine.Time.deltaTime);
            }
            // flagRun is read every frame, so Run during a walk switches to 12 m/s at once.
            transform.position = Vector3.MoveTowards(transform.position, target, (flagRun ? speedRun : speedWalk) * UnityEngine.Time.deltaTime);
            distanceToTarget = Vector3.Distance(transform.position, target);
            yield return 0;
        }
        // This is reached only when the move completes. A death stops the coroutine first, so
        // MovingFinish never comes for that move.
        container.MovingFinish(time);
    }

    public void Run()
    {
        if (!dead)
        {
            flagRun = true;
            anim.speed = animationSpeedRun;
            anim.SetTrigger(runStartTriggerHash);
            anim.SetBool(runTriggerHash, true);
        }
    }

    public void KillBirdWithForce(object[] args)
    {
        // args[1] must be a boxed int or the cast throws; args[0] is not read.
        int energy = (int)args[1];
        ((IAnimalContainer)container).Death(time, energy);

        // HitPoint is read after Death, so the container's updated count decides: any value above
        // zero makes the beast run, and zero or less kills it.
        if (((HareContainer)container).HitPoint > 0)
        {
            Run();
        }
        else
        {
            dead = true;
            StopAllCoroutines();
            spawnScript.Death();
            anim.speed = animationSpeedNormal;
            anim.SetBool(runTriggerHash, false);
            anim.SetTrigger(dieTriggerHash);
            Debug.Log("hare dead, energy " + energy);
        }
    }

    public bool isDead()
    {
        return dead;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Matched by name, the two colliders ignore each other for good, so animals pass through
        // one another.
        if (System.Array.IndexOf(animalNames, collision.transform.gameObject.name) >= 0)
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
    }

    public string getName()
    {
        return name;
    }

    public int getEnergy()
    {
        return ((HareContainer)container).HitPoint;
    }
}
