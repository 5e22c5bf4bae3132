/*
 * Drives a boar's walking, reactions to hits, death and contact attacks on its GameObject. An
 * outside owner injects the player, spawn script and container, advances the Time counter and
 * starts MoveToTarget. MoveToTarget walks the boar toward a point while turning it a little each
 * frame. Whenever Time reaches a scheduled value, it hands off to a random short behaviour (idle,
 * search, eat, sleep, chrom), which holds the boar still by setting speed to zero.
 * KillBirdWithForce either switches the boar into a run, sometimes a charge past the player, or
 * kills it. Speed, flagRun and the collider shape are shared by whichever coroutines are running.
 */
using UnityEngine;
using System.Collections;

public class BoarMoveScript : MonoBehaviour,IAnimalMove
{
    string name = "boar";
    GameObject player;
    bool idle = true;
    bool paused;
    bool flying;
    bool landing;
    bool onGround = true;
    bool perched;
    bool dead;
    float originalAnimSpeed  = 1;
    AudioSource song;

    BoxCollider beastCollider;

    /// <summary>
    /// Copies of the box collider's current shape. Sleep swaps them for a low, wide box; StartRun
    /// and the end of Sleep restore the standing box.
    /// </summary>
    Vector3 bColCenter;
    Vector3 bColSize;

    SphereCollider solidCollider;

    Animator anim;
    
    Vector3 originalVelocity = Vector3.zero;
    
    bool flagManage = true;

    float stopStart = 1.5f;

    float distanceToTarget;
    /// <summary>
    /// Units per second passed to MoveTowards. Behaviour coroutines set it to zero; otherwise it is
    /// speedWalk, speedRun or speedRunRotate. Comparisons with the two run speeds decide whether
    /// the run animation is re-triggered and whether a killed boar is shoved forward.
    /// </summary>
    float speed = 1.5f;
    float rotationSpeed = 100.0f;

    int dieTriggerHash;  
    int dieTriggerHash1;  
    int dieTriggerHash2;  
    int idleTriggerHash1;
    int idleTriggerHash2;
    int runBoolHash;  
    int runStartTriggerHash;
    int eatTriggerHash;
    int eatTriggerHash2;
    int sleepStartBoolHash;
    int chromTriggerlHash;
    int searchTriggerHash;
    int attackTriggerHash;
    int hitTriggerHash;
    float forceRun;
    /// <summary>
    /// Set by StartRun and cleared by RestoreState. While true, MoveToTarget keeps run speeds and
    /// schedules no behaviours.
    /// </summary>
    bool flagRun = false;

    float mag;
    float angleToTarget;

    Ray ray;//луч
    RaycastHit hit;//столкновение на которое указывает луч
    Vector3 dir;

    float heightPlayer = 1.0f;
    ISpawnScript spawnScript;
	IBeastContainer container;
    Vector3 lastTarget = new Vector3();

    float speedWalk = 1.5f;
    float speedRun = 12.0f;
    float speedRunRotate = 7.0f;

    /// <summary>
    /// Counter written only through the Time property. MoveToTarget compares it with timeStart to
    /// decide when to start a behaviour.
    /// </summary>
    long time;
    long timeStart;

	float animationSpeedFast = 0.5f;
	float animationSpeedNormal = 1.0f;
	float animationSpeedRun = 1.0f;

    /// <summary>
    /// When set, MoveToTarget re-aims every frame at a point beyond the player instead of its
    /// original target.
    /// </summary>
    bool isAttackPersonage;

    void OnEnable()
    {
        beastCollider = gameObject.GetComponent<BoxCollider>();
        bColCenter = beastCollider.center;
        bColSize = beastCollider.size;

        solidCollider = gameObject.GetComponent<SphereCollider>();

        anim = gameObject.GetComponent<Animator>();

		idleTriggerHash1 = Animator.StringToHash("idle1");
		idleTriggerHash2 = Animator.StringToHash("idle2");
		runBoolHash = Animator.StringToHash("run");
		runStartTriggerHash = Animator.StringToHash("run_start");
		eatTriggerHash = Animator.StringToHash("eat1");
		eatTriggerHash2 = Animator.StringToHash("eat2");
		sleepStartBoolHash = Animator.StringToHash("sleep");
		dieTriggerHash = Animator.StringToHash("die");
		dieTriggerHash1 = Animator.StringToHash("die1");
		dieTriggerHash2 = Animator.StringToHash("die2");
		chromTriggerlHash = Animator.StringToHash("chrom");
		searchTriggerHash = Animator.StringToHash("search");
		attackTriggerHash = Animator.StringToHash("attack");
		hitTriggerHash = Animator.StringToHash("hit");

        forceRun = 200;

        song = GetComponent<AudioSource>();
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
    public void SetPlayer(GameObject player) 
    {
        this.player = player;
    }
    IEnumerator MoveToTarget(Vector3 target)
    {
        // The first behaviour is scheduled 6 to 11 ticks ahead, because the integer overload of
        // Random.Range excludes its upper bound.
        timeStart = time;
        timeStart += UnityEngine.Random.Range(6, 12);

        anim.SetBool(sleepStartBoolHash, false);
        dead = false;

        // Only a boar with HitPoint above 1 is reset to a slow walk with zero velocity. A wounded
        // one keeps its current run speed and animation.
        if(((BoarContainer)container).HitPoint > 1)
        {
            flagManage = true;

            anim.SetBool(runBoolHash, false);

            speed = speedWalk;
			anim.speed = animationSpeedFast;

            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().drag = 0.5f;
        }

        Vector3 vectorDirectionToTarget = (target - transform.position).normalized;
        distanceToTarget = Vector3.Distance(transform.position, target);
        Quaternion finalRotation = Quaternion.identity;
        Quaternion startingRotation = transform.rotation;
        bool flagEnd = false;
        // Unsigned angle between facing and target, converted to radians, so it lies between 0 and
        // π.
        float angle = Vector3.Angle(transform.forward, vectorDirectionToTarget) * Mathf.PI / 180;

        // Rotates the target offset about the vertical axis by angle. After the sign fix below,
        // this puts tmpTarget straight ahead at the target's distance. Example: facing +z with the
        // target at (1,0,0) gives scalp −1, angle +π/2, and an offset of (0,0,1).
        Vector3 _target = target - transform.position;
        float x = _target.x * Mathf.Cos(angle) - _target.z * Mathf.Sin(angle);
        float z = _target.x * Mathf.Sin(angle) + _target.z * Mathf.Cos(angle);
        Vector3 tmpTarget = new Vector3(x + transform.position.x, target.y, z + transform.position.z);

        bool flagLeft = Vector3.Angle(transform.forward, vectorDirectionToTarget) >= 180;

        Vector3 a = target - transform.position;
        Vector3 b = transform.forward;

        // scalp is the y component of a × b, and its sign tells which side the target is on. For
        // one side angle is negated, so stepping angle toward zero always swings tmpTarget toward
        // the real target.
        float scalp = b.x * a.z - a.x * b.z;
        if (scalp >= 0)
        {
            flagLeft = true;
            angle *= -1;
        }
        else
        {
            flagLeft = false;
        }

        float _angle = -angle;
        // Distance is measured to tmpTarget. The rotation keeps the horizontal length, so this
        // equals the horizontal distance to the real target.
        while (distanceToTarget >= 3) 
        {
            if (!paused) 
            {
                mag = (transform.position - target).magnitude;

                // With speed at zero the boar stays in place until the behaviour coroutine
                // restores speedWalk.
                transform.position = Vector3.MoveTowards(transform.position, tmpTarget, speed * UnityEngine.Time.deltaTime);

                // Running but with a non-run speed, for example after the HitPoint reset above.
                // The run animation and speedRun are re-applied once.
                if (flagRun && speed != speedRun && speed != speedRunRotate)
                {
                    anim.speed = animationSpeedRun;

                    anim.SetTrigger(runStartTriggerHash);
                    anim.SetBool(runBoolHash, true);
                    anim.SetBool(sleepStartBoolHash, false);

                    speed = speedRun;
                }

                if ((transform.rotation != Quaternion.LookRotation(vectorDirectionToTarget)) && speed > 0 && !flagEnd)
                {
                    // While running and more than 0.15 rad (about 8.6°) off course, the boar slows
                    // to speedRunRotate for the turn.
                    if(flagRun && Mathf.Abs(angle) > 0.15f)
                        speed = speedRunRotate;
                    
                    // Turns 0.02 rad per frame toward the target. Example: an initial 0.5 rad
                    // needs 25 frames before flagEnd is set.
                    if(flagLeft)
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

                    Vector3 _target1 = target - transform.position;
                    float x1 = _target1.x * Mathf.Cos(_angle) - _target1.z * Mathf.Sin(_angle);
                    float z1 = _target1.x * Mathf.Sin(_angle) + _target1.z * Mathf.Cos(_angle);
                    Vector3 tmpTarget1 = new Vector3(x1 + transform.position.x, target.y, z1 + transform.position.z);

                    // A Lerp factor of 1 returns the target rotation, so the boar snaps to face
                    // tmpTarget each frame.
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation((tmpTarget - transform.position).normalized), 1.0f);

                    Debug.DrawLine(transform.position, tmpTarget, Color.red);
                    Debug.DrawLine(transform.position, target, Color.green);

                    // Turning stops once angle comes within one step of zero. The 6.28 check also
                    // ends a turn whose angle has grown past a full circle.
                    if(flagLeft)
                    {
                        if(angle > -0.02f)
                        {
                            flagEnd = true;
                        }
                    }
                    else
                    {
                        if(angle < 0.02f || angle > 6.28f)
                        {
                            flagEnd = true;
                        }
                    }

                    

                }
                else
                {
                    // Reached when aligned, stopped (speed zero) or done turning. A running boar
                    // returns to full speedRun here.
                    GetComponent<Rigidbody>().freezeRotation = true;
                    if(flagRun) 
                    {
                        speed = speedRun;
                    }
                }          

                distanceToTarget = Vector3.Distance(transform.position, tmpTarget);

                // Fires only when time equals timeStart exactly. The behaviour's timeout plus
                // another 6 to 11 ticks sets the next slot.
                if (timeStart == time && !flagRun)
                {
                    timeStart += ManageMove();
                    timeStart += UnityEngine.Random.Range(6, 12);
                }

                if(isAttackPersonage)
                {
					// Aims 10 units past the player along the boar-to-player line and 3.5 units
					// lower. It then recomputes angle and side and clears flagEnd, so steering
					// resumes every frame.
					target = player.transform.position - new Vector3(0,3.5f,0)+(player.transform.position - transform.position).normalized*10;
                    vectorDirectionToTarget = (target - transform.position).normalized;
                    angle = Vector3.Angle(transform.forward, vectorDirectionToTarget) * Mathf.PI / 180;
                    flagEnd = false;

                    a = target - transform.position;
                    b = transform.forward;
                    scalp = b.x * a.z - a.x * b.z;
                    if (scalp >= 0)
                    {
                        flagLeft = true;
                        angle *= -1;
                    }
                    else
                    {
                        flagLeft = false;
                    }
                }
            }

            yield return 0;
        }

        // Reports arrival with the current time. It then stops every coroutine on this component,
        // including any behaviour still running.
        flagManage = false;
		container.MovingFinish(time);

        AbortFlyToTarget();
    }
    long ManageMove()
    {
        // Draws 1 to 5, and each value has a case. If the container reports the boar not alive,
        // nothing starts and the default 3 is returned.
        int ran = UnityEngine.Random.Range(1, 6);

        long timeout = 3;
        if (((BoarContainer)container).IsAlive)
        {
            switch (ran)
            {
                case 5:
                    StartCoroutine(Idle());
                    timeout = 3;
                    break;
                case 2:
                    StartCoroutine(Search());
                    timeout = 3;
                    break;
                case 3:
                    StartCoroutine(Eat());
                    timeout = 4;
                    break;
                case 1:
                    StartCoroutine(Sleep());
                    timeout = 24;
                    break;
                case 4:
                    StartCoroutine(Chrom());
                    timeout = 3;
                    break;
            }
        }

        return timeout;
    }

    IEnumerator Idle()
    {
		anim.speed = animationSpeedNormal;
        speed = 0;
        // Range(0,100) > 50 holds for 51..99, so the first idle variant plays 49% of the time.
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            anim.SetBool(idleTriggerHash1, true);
            // Each behaviour waits its clip length plus 1.2 s, then restores walking speed and the
            // slower walk animation rate.
            yield return new WaitForSeconds(1.6f + 1.2f);
        }
        else
        {
            anim.SetBool(idleTriggerHash2, true);
            yield return new WaitForSeconds(1.65f + 1.2f);
        }
		anim.speed = animationSpeedFast;
        speed = speedWalk;
    }

    IEnumerator Search()
    {
        speed = 0;
		anim.speed = animationSpeedNormal;

        anim.SetTrigger(searchTriggerHash);
		yield return new WaitForSeconds(1.1f + 1.2f);

        speed = speedWalk;
		anim.speed = animationSpeedFast;
    }

    IEnumerator Eat()
    {
        speed = 0;
		anim.speed = animationSpeedNormal;

        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            anim.SetTrigger(eatTriggerHash);
            yield return new WaitForSeconds(1.8f + 1.2f);
        }
        else
        {
            anim.SetTrigger(eatTriggerHash2);
            yield return new WaitForSeconds(2.8f + 1.2f);
        }

        speed = speedWalk;
		anim.speed = animationSpeedFast;
    }

    IEnumerator Chrom()
    {
        speed = 0;
		anim.speed = animationSpeedNormal;

        anim.SetTrigger(chromTriggerlHash);
		yield return new WaitForSeconds(0.7f + 1.2f);

        speed = speedWalk;
		anim.speed = animationSpeedFast;
    }

    IEnumerator Sleep()
    {
        speed = 0;
		anim.speed = animationSpeedNormal;
        // Lowers and widens the box collider while the boar lies down. The sleep and wake waits
        // total 23.55 s before the standing box is restored.
        bColCenter = new Vector3(0.3f, 0.2f, 0.15f);
        bColSize = new Vector3(0.6f, 0.4f, 1);
        beastCollider.center = bColCenter;
        beastCollider.size = bColSize;


        anim.SetBool(sleepStartBoolHash, true);
		yield return new WaitForSeconds(18.95f + 1.2f);
        anim.SetBool(sleepStartBoolHash, false);
		yield return new WaitForSeconds(2.2f + 1.2f);


        speed = speedWalk;
        bColCenter = new Vector3(0, 0.55f, 0.15f);
        bColSize = new Vector3(0.2f, 1.1f, 1);
        beastCollider.center = bColCenter;
        beastCollider.size = bColSize;
		anim.speed = animationSpeedFast;
    }

    public void Run()
    {
        StartCoroutine(StartRun());
    }

    IEnumerator StartRun()
    {
        // Does nothing if the container reports the boar dead, so a killed boar cannot start
        // running.
        if(((BoarContainer)container).IsAlive)
        {
            if(!song.isPlaying)
            {
                song.Play();
            }

            // Restores the standing collider in case the run interrupts Sleep.
            bColCenter = new Vector3(0, 0.55f, 0.15f);
            bColSize = new Vector3(0.2f, 1.1f, 1);
            beastCollider.center = bColCenter;
            beastCollider.size = bColSize;

            flagManage = false;

			anim.speed = animationSpeedRun;

            anim.SetTrigger(runStartTriggerHash);
            anim.SetBool(runBoolHash, true);

            speed = speedRun;
            flagRun = true;
        }

        yield break;
    }

    public void SetAttackPersonage()
    {
        isAttackPersonage = true;
    }

    public void KillBirdWithForce(object[] args)
    {
        // args must hold a boxed Vector3 at index 0 and a boxed int at index 1, or the casts
        // throw.
        int energy = (int)args[1];
        Vector3 direction = (Vector3)args[0];

        ((IAnimalContainer)container).Death(time, energy);
        // HitPoint is read only after Death has been given the energy, so the same hit decides
        // between wounding and killing.
        if (((BoarContainer)container).HitPoint > 0)
        {
            anim.SetTrigger(hitTriggerHash);

            // Values 31..99 pass, about a 69% chance to stop all coroutines and charge at the
            // player.
            if (UnityEngine.Random.Range(0, 100) > 30)
            {
                AbortFlyToTarget();
				// Started by name. A later AbortFlyToTarget or StopAllCoroutines still stops it.
				StartCoroutine("MoveToTarget", player.transform.position - new Vector3(0,3.5f,0)+(player.transform.position - transform.position).normalized*10);
                isAttackPersonage = true;
            }

            // Runs after the charge has started. flagRun then makes the charge use run speeds.
            Run();
        }
        else
        {
            // Clears every movement and state flag and stops all coroutines so no behaviour
            // resumes after death.
            spawnScript.Death();

            dead = true;

            song.Stop();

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

            // A boar killed at full or turning run speed is pushed forward and tipped by torque
            // instead of dropping in place.
            if (speed == speedRun || speed == speedRunRotate)
            {
                GetComponent<Rigidbody>().AddForce(transform.forward * 1200);
                GetComponent<Rigidbody>().AddTorque(1, 0, 0);
            }

            StartCoroutine(Death());
        }

    }


    IEnumerator Death()
    {
        // Waits a random 0.1 to 0.5 s, then picks one of two death animations with a 49/51 split.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            anim.SetTrigger(dieTriggerHash1);
        }
        else
        {
            anim.SetTrigger(dieTriggerHash2);
        }
        
    }

    void AbortFlyToTarget()
    {
        // Stops every coroutine on this component, including the caller when MoveToTarget itself
        // calls it.
        StopAllCoroutines();
    }

    public bool isDead()
    {
        return dead;
    }

    public void RestoreState()
    {
        AbortFlyToTarget();

        anim.SetTrigger(runStartTriggerHash);
        anim.SetBool(runBoolHash, false);

        flagRun = false;

        song.Stop();

        speed = speedWalk;

        isAttackPersonage = false;

        // Clearing all constraints first makes sure a full freeze set by a collision after death
        // is removed. Only X and Z rotation stay locked.
        transform.GetComponent<Rigidbody>().constraints = 0;
        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Other animals are matched by their clone names, and contact with them is disabled for
        // good so they pass through each other.
        if (collision.transform.gameObject.name == "hareLow(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>());
        }

        if (collision.transform.gameObject.name == "duck(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>());
        }

        if (collision.transform.gameObject.name == "boar(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>());
        }

        if (collision.transform.gameObject.name == "goose(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>());
        }

        if (collision.transform.gameObject.name == "Fox_low(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>());
        }

        if (collision.transform.gameObject.name == "Calf_low(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>());
        }

        if (collision.transform.gameObject.name == "pigeon(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>());
        }

        if (collision.transform.gameObject.name == "woodcock 1(Clone)")
        {
            Physics.IgnoreCollision(transform.GetComponent<Collider>(), collision.transform.GetComponent<Collider>());
        }

        // A living boar stops, plays its attack animation and calls KillPersonage.
        if (collision.transform.gameObject.name == "Capsule" && !dead)
        {
            speed = 0;
            anim.SetTrigger(attackTriggerHash);

            // The yaw is the boar's own heading turned by 180°, so the rotation faces back toward
            // the boar.
            float rot = transform.rotation.eulerAngles.y - 180;
            Vector3 rotationDirection = player.transform.forward;
            Quaternion newRotation = Quaternion.Euler(new Vector3(0, rot, 0));

            ((BoarSpawnScript)spawnScript).KillPersonage(newRotation);
            // Assumes the Capsule object has a CharacterController and a MoveScript. Otherwise
            // these lookups throw.
            collision.transform.gameObject.GetComponent<CharacterController>().height = 3.5f;


            // Fade is called only while the MoveScript does not report IsDead, so repeated
            // contacts do not fade twice.
            if (!((MoveScript)collision.transform.gameObject.GetComponent(typeof(MoveScript))).IsDead)
            {
                ((MoveScript)collision.transform.gameObject.GetComponent(typeof(MoveScript))).Fade();
            }
        }

        // A dead boar touching Capsule has every position and rotation axis frozen, so the carcass
        // cannot be pushed.
        if (collision.transform.gameObject.name == "Capsule" && dead)
        {
            transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
        }
    }

    void OnCollisionStay(Collision collision)
    {
        // Called every physics step while contact lasts, so KillPersonage repeats with a freshly
        // computed facing.
        if (collision.transform.gameObject.name == "Capsule" && !dead)
        {
            float rot = transform.rotation.eulerAngles.y - 180;
            Quaternion newRotation = Quaternion.Euler(new Vector3(0, rot, 0));
            ((BoarSpawnScript)spawnScript).KillPersonage(newRotation);
        }
    }

    public string getName()
    {
        return name;
    }

    /// <summary>
    /// The boar's remaining HitPoint from its container.
    /// </summary>
    public int getEnergy()
    {
        return ((BoarContainer)container).HitPoint;
    }
}
