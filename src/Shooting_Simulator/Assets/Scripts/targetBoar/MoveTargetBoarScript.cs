/*
 * Moves a boar target. The StartMove coroutine pushes it with physics every frame until it is
 * within one unit of target or is killed, then reports FinishMove to its container.
 * KillBirdWithForce unlocks rotation and turns gravity on so the boar falls, then reports Dead.
 * Both reports carry the last value assigned through Time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveTargetBoarScript : MonoBehaviour, ITarget, IAnimalMove
{

    private bool dead;

    private TargetBoarSpawnScrit spawnScript;
    private TargetBoarContainer container;

    private long time;

    private bool paused;

	private String name = "targetBoar";

    public void SetSpawnScript(TargetBoarSpawnScrit script)
    {
        this.spawnScript = script;
    }

    public void SetContainer(TargetBoarContainer script)
    {
        this.container = script;
    }


    public long Time
    {
        get
        {
            return time;
        }
        set
        {
            this.time = value;
        }
    }

    System.Collections.IEnumerator StartMove(Vector3 target)
    {
        transform.rotation = Quaternion.identity;
        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        dead = false;

        float distanceToTarget = Vector3.Distance(transform.position, target);

        // With a trigger collider and gravity off, the boar is pushed along without colliding or
        // falling.
        transform.GetComponent<BoxCollider>().isTrigger = true;

        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().drag = 0.5f;

        // A kill also ends this loop, so FinishMove is reported after Dead as well. While paused,
        // no force is applied and the distance is not refreshed.
        while (distanceToTarget >= 1.0f && !dead)
        {
            if (!paused)
            {
                // Integer Random.Range excludes its maximum, so the push is 100 to 149 times
                // deltaTime along -forward, against a drag of 0.5.
                transform.GetComponent<Rigidbody>().AddForce(-transform.forward * UnityEngine.Random.Range(100, 150) * UnityEngine.Time.deltaTime);

                distanceToTarget = Vector3.Distance(transform.position, target);
            }
            yield return 0;
        }
        container.FinishMove(time);
        yield return null;
    }

    public void KillBirdWithForce(object[] args)
    {
        int energy = (int)args[1];
        Vector3 vector = ((Vector3)args[0]) / 50.0f;

        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_TARGET_BOAR))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_TARGET_BOAR);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_TARGET_BOAR, 1);
        }

        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        transform.GetComponent<BoxCollider>().isTrigger = false;
        transform.GetComponent<Rigidbody>().useGravity = true;
        transform.GetComponent<BoxCollider>().isTrigger = true;

        container.Dead(time);
        dead = true;
    }

    public bool isDead()
    {
        return dead;
    }

	public string getName() {
		return this.name;
	}

	public int getEnergy() {
		return 0;
	}
}
