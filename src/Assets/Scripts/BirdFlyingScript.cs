/*
 * Flies a bird under physics force to a target and either lands it there or, when the target is
 * the container's StartPosition, flies it off and hides it. Every completed flight calls
 * MovingFinish with the Time value, and every hit calls Death with its energy. The container must
 * be a GooseContainer, since leaving, hits and energy cast to it. A surviving hit only raises the
 * flying force. A killing hit stops flight, tells the spawner and drops the body under gravity
 * until it touches Terrain.
 */
using System.Collections;
using UnityEngine;

public class BirdFlyingScript : MonoBehaviour, IAnimalMove
{
    private static readonly string[] animalNames = { "hareLow(Clone)", "duck(Clone)", "boar(Clone)", "goose(Clone)", "Fox_low(Clone)", "Calf_low(Clone)", "pigeon(Clone)", "woodcock 1(Clone)" };

    /// <summary>
    /// The default name, replaced by setName.
    /// </summary>
    private string name = "goose";
    private Animator anim;
    private Rigidbody body;
    private int flyingStart;
    private int flyDie;
    private int hitGround;
    private int landing;
    private ISpawnScript spawnScript;
    private IAnimalContainer container;
    private long time;
    private bool dead;
    private bool perched;
    private float distanceToTarget;
    private float flyingForce = 250f;
    private float flyingForceFear = 400f;
    private float distanceLanding = 3f;
    private float distanceLeave = 10f;
    private float speedLanding = 3f;

    void OnEnable()
    {
        anim = gameObject.GetComponent<Animator>();
        body = gameObject.GetComponent<Rigidbody>();
        flyingStart = Animator.StringToHash("flyingStart");
        flyDie = Animator.StringToHash("flyDie");
        hitGround = Animator.StringToHash("hitGround");
        landing = Animator.StringToHash("landing");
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

    public void SetContainer(IAnimalContainer script)
    {
        container = script;
    }

    public void setName(string name)
    {
        this.name = name;
    }

    IEnumerator FlyToTargetGoose(Vector3 target)
    {
        // A flight counts as leaving only when the target equals StartPosition under Vector3 ==,
        // which in Unity allows a tiny tolerance.
        bool leave = target == ((GooseContainer)container).StartPosition;
        distanceToTarget = Vector3.Distance(transform.position, target);
        // A bird already perched within 3 m of a new landing spot stays put, and no MovingFinish
        // is sent.
        if (perched && !leave && distanceToTarget < distanceLanding)
        {
            yield break;
        }

        perched = false;
        anim.SetTrigger(flyingStart);
        anim.applyRootMotion = false;
        anim.speed = Random.Range(2f, 2.5f);
        body.useGravity = false;
        // With no gravity, only the force below moves the body, slowed by drag.
        body.isKinematic = false;
        body.drag = 0.5f;
        Quaternion startingRotation = transform.rotation;
        float t = 0;
        // Powered flight ends 10 m out when leaving and 3 m out when landing.
        while (distanceToTarget >= (leave ? distanceLeave : distanceLanding))
        {
            // t grows by 0.5 per second, so it takes 2 s to turn fully from the starting heading
            // to the current direction of the target. After that the bird tracks the target
            // directly.
            transform.rotation = Quaternion.Slerp(startingRotation, Quaternion.LookRotation((target - transform.position).normalized), t);
            t = Mathf.Min(t + UnityEngine.Time.deltaTime * 0.5f, 1f);
            // The force is scaled by frame time: 250 times 0.02 gives 5 per frame at 50 fps.
            body.AddForce(transform.forward * flyingForce * UnityEngine.Time.deltaTime);
            distanceToTarget = Vector3.Distance(transform.position, target);
            yield return 0;
        }

        if (leave)
        {
            container.MovingFinish(time);
            // A leaving bird is reported and then deactivated.
            gameObject.SetActive(false);
            yield break;
        }

        // The last stretch ignores physics and glides at 3 m/s straight to the exact spot: about 1
        // s from 3 m away. MoveTowards lands exactly on the target, which ends the loop.
        body.velocity = Vector3.zero;
        anim.speed = 1f;
        anim.SetTrigger(landing);
        while (transform.position != target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, speedLanding * UnityEngine.Time.deltaTime);
            yield return 0;
        }
        // perched is set before MovingFinish, so the next flight to a nearby spot is skipped.
        perched = true;
        container.MovingFinish(time);
    }

    public void AbortFlyToTarget()
    {
        // This stops the flight without MovingFinish and leaves perched as it was.
        StopAllCoroutines();
    }

    public void KillBirdWithForce(object[] args)
    {
        // args[1] must be a boxed int or the cast throws.
        int energy = (int)args[1];
        container.Death(time, energy);

        if (((GooseContainer)container).HitPoint > 0)
        {
            // flyingForce is read every frame, so the current flight and all later ones use 400
            // from the next frame on.
            flyingForce = flyingForceFear;
        }
        else
        {
            dead = true;
            perched = false;
            StopAllCoroutines();
            spawnScript.Death();
            anim.speed = 1f;
            anim.SetTrigger(flyDie);
            body.isKinematic = false;
            // Gravity is switched on and the bird is made non-kinematic, so it falls from where it
            // was hit.
            body.useGravity = true;
            Debug.Log(name + " dead, energy " + energy);
        }
    }

    public bool isDead()
    {
        return dead;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (System.Array.IndexOf(animalNames, collision.transform.gameObject.name) >= 0)
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>(), true);
        }
        else if (collision.transform.gameObject.name == "Terrain" && dead)
        {
            anim.SetBool(hitGround, true);
            body.velocity = Vector3.zero;
            body.isKinematic = true;
        }
    }

    public string getName()
    {
        return name;
    }

    public int getEnergy()
    {
        return ((GooseContainer)container).HitPoint;
    }
}
