/*
 * Controls a plate target launched by physics. StartMove sets it upright with rotation locked and
 * throws it. KillBirdWithForce lets it tumble under gravity. Touching an object named "Terrain"
 * reports FinishMove to the container. Dead and FinishMove both carry the last value assigned
 * through Time.
 */
using System;
using UnityEngine;


public class MoveTargetPlateScript : MonoBehaviour, ITarget, IAnimalMove
{

    private bool dead;

    private TargetPlateSpawnScript spawnScript;
    private TargetPlateContaimer container;

    private long time;

    private bool paused;

	private String name = "plate";

    public void SetSpawnScript(TargetPlateSpawnScript script)
    {
        this.spawnScript = script;
    }

    public void SetContainer(TargetPlateContaimer script)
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

        Debug.Log("rotation" + this.transform.rotation);
        this.transform.rotation = Quaternion.identity;
        Debug.Log("rotation2" + this.transform.rotation);
        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        dead = false;
        Debug.DrawRay(this.transform.up + this.transform.forward - this.transform.right,
        (this.transform.up + this.transform.forward - this.transform.right) * 100, Color.red, 4);
        // Because rotation was just reset, up + forward - right is (-1, 1, 1), so the launch force
        // is (-20, 20, 20); the red debug ray shows this direction for 4 seconds.
        transform.GetComponent<Rigidbody>().AddForce((this.transform.up + this.transform.forward - this.transform.right) * 20);
    }

    public void KillBirdWithForce(object[] args)
    {
        int energy = (int)args[1];
        // The hit force is divided by 50 here and by 70 in AddForce, 3500 in total, so (3500, 0,
        // 0) becomes (1, 0, 0). The fixed torque makes the plate spin.
        Vector3 vector = ((Vector3)args[0]) / 50.0f;

        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_PLATE))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_PLATE);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_PLATE, 1);
        }

        transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        transform.GetComponent<Rigidbody>().useGravity = true;
        transform.GetComponent<Rigidbody>().AddForce(vector / 70.0f);
        transform.GetComponent<Rigidbody>().AddTorque(20.0f, 10.0f, 16.0f);

        container.Dead(time);
        dead = true;
    }

    public bool isDead()
    {
        return dead;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The name match is exact. A solid landing also deactivates the plate, while a trigger
        // contact only reports FinishMove.
        if (collision.gameObject.name.Equals("Terrain"))
        {
            transform.gameObject.SetActive(false);
            container.FinishMove(time);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Equals("Terrain"))
        {
            container.FinishMove(time);

        }
    }

	public string getName() {
		return this.name;
	}

	public int getEnergy() {
		return 0;
	}
}
