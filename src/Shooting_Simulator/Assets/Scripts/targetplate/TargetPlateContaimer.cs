/*
 * Per-plate state for TargetPlateSpawnScript: the fixed launch position, the prefab and its
 * MoveTargetPlateScript, whether the plate is in flight, and the time of its next launch.
 * MoveToFinish resets the body and relaunches it from the start position. FinishMove and Dead both
 * end the flight and schedule the next launch timeResp later.
 */
using UnityEngine;

public class TargetPlateContaimer
{

    private Vector3 startPosition;

    private long timeResp;

    private long timeStartMoving;

    private GameObject prefab;

    private bool isMove;

    private MoveTargetPlateScript moveScript;

    public TargetPlateContaimer(Vector3 startPosition)
    {
        this.startPosition = startPosition;
        this.timeResp = 5;
    }

    /// <summary>
    /// Only registers this container with the prefab's mover; MoveScript must be assigned
    /// separately before MoveToFinish, which calls it.
    /// </summary>
    public void SetPrefab(GameObject prefab)
    {
        this.prefab = prefab;
        (prefab.GetComponent(typeof(MoveTargetPlateScript)) as MoveTargetPlateScript).SetContainer(this);
    }

    public GameObject GetPrefab()
    {
        return this.prefab;
    }

    public MoveTargetPlateScript GetMovingScript()
    {
        return moveScript;
    }

    public MoveTargetPlateScript MoveScript
    {
        get
        {
            return moveScript;
        }
        set
        {
            this.moveScript = value;
        }
    }

    public bool IsMove
    {
        get
        {
            return this.isMove;
        }
    }

    public long TimeStartMoving
    {
        get
        {
            return timeStartMoving;
        }
        set
        {
            timeStartMoving = value;
        }
    }

    public Vector3 StartPosition
    {
        get
        {
            return startPosition;
        }
    }

    public void MoveToFinish()
    {
        prefab.GetComponent<Rigidbody>().useGravity = true;
        prefab.GetComponent<Rigidbody>().isKinematic = false;
        prefab.GetComponent<Rigidbody>().velocity = Vector3.zero;

        prefab.transform.position = this.startPosition;

        moveScript.StartMove();
        this.isMove = true;
    }

    public void FinishMove(long time)
    {
        // With timeResp 5, a flight ended at time 100 allows the next launch only after 105.
        timeStartMoving = time + timeResp;
        this.isMove = false;
    }

    public void Dead(long time)
    {
        FinishMove(time);
    }
}
