/*
 * Keeps the state of one boar target that runs along a fixed path from a start point to a finish
 * point. MoveToFinish resets the prefab's Rigidbody, places it at the start and sends StartMove
 * with the finish point to the move script. Dead and FinishMove set TimeStartMoving to the given
 * time plus TimeResp, which schedules the next run. SetPrefab and the MoveScript setter must both
 * be called before MoveToFinish.
 */
using UnityEngine;

public class TargetBoarContainer
{

    private Vector3 startPosition;
    private Vector3 finishPosition;

    private bool isDead;

    private long timeDeath;
    private long timeResp;

    private long timeStartMoving;

    private GameObject prefab;

    private bool isMove;

    private MoveTargetBoarScript moveScript;

    /// <summary>
    /// Both endpoints stay fixed unless the StartPosition or FinishPosition setters change them;
    /// TimeResp starts at 30.
    /// </summary>
    public TargetBoarContainer(Vector3 startPosition, Vector3 finishPosition)
    {
        
        this.startPosition = startPosition;
        this.finishPosition = finishPosition;
        this.TimeResp = 30;
        this.IsDead = false;

    }

    /// <summary>
    /// Links the prefab's MoveTargetBoarScript back to this container; moveScript itself is set
    /// only through the MoveScript property.
    /// </summary>
    public void SetPrefab(GameObject prefab)
    {
        this.prefab = prefab;
        (prefab.GetComponent(typeof(MoveTargetBoarScript)) as MoveTargetBoarScript).SetContainer(this);
    }

    public GameObject GetPrefab()
    {
        return this.prefab;
    }

    public MoveTargetBoarScript GetMovingScript()
    {
        return moveScript;
    }

    public MoveTargetBoarScript MoveScript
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

    public bool IsDead
    {
        get
        {
            return this.isDead;
        }
        set
        {
            this.isDead = value;
        }
    }

    public long TimeDeath
    {
        get
        {
            return this.timeDeath;
        }
        set
        {
            this.timeDeath = value;
        }
    }

    public long TimeResp
    {
        get
        {
            return this.timeResp;
        }
        set
        {
            this.timeResp = value;
        }
    }

    public bool IsMove
    {
        get
        {
            return this.isMove;
        }
        set
        {
            this.isMove = value;
        }
    }

    public void MoveToFinish()
    {
		
		// Clears physics left over from the last run, such as velocity after a hit, so the boar
		// starts each run at rest and without gravity before it is moved to the start point.
		prefab.GetComponent<Rigidbody>().useGravity = false;
        prefab.GetComponent<Rigidbody>().isKinematic = false;
        prefab.GetComponent<Rigidbody>().velocity = Vector3.zero;
        prefab.GetComponent<Rigidbody>().drag = 0.5f;
        
        prefab.transform.position = this.startPosition;
        
        this.isDead = false;
        // The finish point travels as the message argument to the script's StartMove.
        moveScript.SendMessage("StartMove", finishPosition);
        this.isMove = true;
    }

    public void FinishMove(long time)
    {
        // The next run start is the given time plus the delay, for example 100 + 30 = 130, in the
        // same units as the time passed in.
        timeStartMoving = time + TimeResp;
        this.isMove = false;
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
        set
        {
            startPosition = value;
        }
    }
    public Vector3 FinishPosition
    {
        get
        {
            return this.finishPosition;
        }
        set
        {
            this.finishPosition = value;
        }
    }


    public void Dead(long time)
    {
        IsDead = true;
        this.timeDeath = time;
        FinishMove(time);
    }
}
