/*
 * Controls a hittable target. StartMove returns it to an upright, solid body with rotation locked.
 * KillBirdWithForce knocks it loose using the hit force and reports Dead to its container, with
 * the last value assigned through Time.
 */
using System;
using UnityEngine;


public class MoveTargetScript : MonoBehaviour, ITarget, IAnimalMove
{

    private bool dead;

    private TargetSpawnScript spawnScript;
    private TargetContainer container;

    private long time;

	private String name = "target";

    public void SetSpawnScript(TargetSpawnScript script)
    {
        this.spawnScript = script;
    }

    public void SetContainer(TargetContainer script)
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

    public void StartMove()
    {
        transform.GetComponent<BoxCollider>().isTrigger = false;
        this.transform.rotation = Quaternion.identity;
        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        dead = false;
    }

    public void KillBirdWithForce(object[] args)
    {
        // args[0] must be a boxed Vector3 and args[1] a boxed int, or the casts throw. The force
        // is divided by 50, so (500, 0, 0) becomes (10, 0, 0).
        int energy = (int)args[1];
        Vector3 vector = ((Vector3)args[0]) / 50.0f;

        // Because the PlayerPrefs key persists, the analytics event is sent only on the first
        // kill.
        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_TARGET))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_TARGET);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_TARGET, 1);
        }

        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

        transform.GetComponent<Rigidbody>().AddForce(vector);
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
