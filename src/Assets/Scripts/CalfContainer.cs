/*
 * Holds the state of one calf for its move script and a spawn script: start and finish points
 * drawn from a shared point list, alive flag, timings and hit points. The link to the move script
 * is two-way but set in two steps: SetPrefab registers this container on the prefab's
 * CalfMoveScript, while the MoveScript property must be assigned before MoveToFinish or
 * GetMovingScript can work. MovingFinish chains walks from point to point, and Death subtracts
 * damage until the calf dies.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Класс, хранящий состояние теленка.
/// </summary>
public class CalfContainer : IBeastContainer, IAnimalContainer
{
    private Vector3 startPosition;

    private Vector3 finishPosition;

    private bool isAlive;

    private long timeStartMoving;

    private long timeDeath;

    private int timeWaitMoving;

    private int timeSpawn;

    public bool isMove;

    private ArrayList position1;

    private ArrayList position2;

    private ArrayList position3;

    private ArrayList position4;

    private ArrayList position5;

    private ArrayList position6;

    private int spawnpoint;

    private GameObject prefab;

    private CalfMoveScript moveScript;

    private ArrayList position;

    public bool isSeeHunter;

    private int hitPoint;

    /// <summary>
    /// Starting hit points, set by the constructor.
    /// </summary>
    public const int maxHitPoint = 200;

    private bool isAttackPersonage;

    /// <summary>
    /// Picks a random start point and a different finish point from the shared list, which must
    /// hold at least two distinct points for GetFinishPosition to return.
    /// </summary>
    public CalfContainer(bool isAlive, long timeStartMoving, long timeDeath, int timeWaitMoving, int timeSpawn, ArrayList point)
    {
        Debug.Log("Boar alive  " + isAlive);
        this.isAlive = isAlive;
        this.timeStartMoving = timeStartMoving;
        this.timeDeath = timeDeath;
        this.timeWaitMoving = timeWaitMoving;
        this.timeSpawn = timeSpawn;

        position = point;
        GetStartPosition();
        GetFinishPosition();
        spawnpoint = Random.Range(0, 5);

        this.HitPoint = maxHitPoint;
    }

    /// <summary>
    /// Also tells the prefab's CalfMoveScript about this container; MoveScript is not set here.
    /// </summary>
    public void SetPrefab(GameObject prefab)
    {
        this.prefab = prefab;
        (prefab.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetContainer(this);
    }

    public GameObject GetPrefab()
    {
        return prefab;
    }

    public CalfMoveScript GetMovingScript()
    {
        return moveScript;
    }

    public Vector3 StartPosition
    {
        get
        {
            return startPosition;
        }
        set
        {
            this.startPosition = value;
        }
    }

    public Vector3 FinishPosition
    {
        get
        {
            return finishPosition;
        }
        set
        {
            this.finishPosition = value;
        }
    }

    public bool IsAlive
    {
        get
        {
            return isAlive;
        }
        set
        {
            Debug.Log("set IS ALIVE " + value);
            isAlive = value;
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

    public long TimeDeath
    {
        get
        {
            return timeDeath;
        }
        set
        {
            timeDeath = value;
        }
    }

    public int TimeWaitMoving
    {
        get
        {
            return timeWaitMoving;
        }
        set
        {
            timeWaitMoving = value;
        }
    }

    public int TimeSpawn
    {
        get
        {
            return timeSpawn;
        }
        set
        {
            timeSpawn = value;
        }
    }

    public CalfMoveScript MoveScript
    {
        get
        {
            return moveScript;
        }
        set
        {
            moveScript = value;
        }
    }

    public int HitPoint
    {
        get { return hitPoint; }
        set { hitPoint = value; }
    }

    public bool IsAttackPersonage
    {
        get
        {
            return isAttackPersonage;
        }
        set
        {
            isAttackPersonage = value;
        }
    }

    /// <summary>
    /// Calls the move script's methods by name: first stop its running coroutines, then head for
    /// finishPosition.
    /// </summary>
    public void MoveToFinish()
    {
        moveScript.SendMessage("AbortFlyToTarget");
        moveScript.SendMessage("MoveToTarget", finishPosition);
        isMove = true;
    }

    /// <summary>
    /// Charge variant: isSeeHunter marks the calf as already reacting until MovingFinish clears it
    /// on arrival.
    /// </summary>
    public void MoveToFinish(Vector3 target)
    {
        moveScript.SendMessage("AbortFlyToTarget");
        moveScript.SendMessage("MoveToTarget", target);
        moveScript.SetAttackPersonage();
        isSeeHunter = true;
        isMove = true;
    }

    private void GetStartPosition()
    {
        // The int overload of Random.Range excludes its upper bound, so every index of the list
        // can be picked.
        startPosition = (Vector3)position[Random.Range(0, position.Count)];
    }

     /// <summary>
     /// Redraws until the point differs from the start.
     /// </summary>
     public  void GetFinishPosition()
    {
        do
        {
            finishPosition = (Vector3)position[Random.Range(0, position.Count)];
        } while (finishPosition == startPosition);
    }

    /// <summary>
    /// On arrival the reached point becomes the new start, a new finish is drawn and the arrival
    /// time is recorded.
    /// </summary>
    public void MovingFinish(long time)
    {
        isSeeHunter = false;
        this.startPosition = this.finishPosition;
        GetFinishPosition();
        isMove = false;
        timeStartMoving = time;
    }

    /// <summary>
    /// Example: from 200 hit points a hit of 150 leaves 50 and the calf lives; another of 60 leaves
    /// -10, so the time of death is stored and the calf stops. The field is set directly, so the
    /// IsAlive setter's log line is not written.
    /// </summary>
    public void Death(long time, int energy)
    {
        HitPoint -= energy;
        if (HitPoint <= 0)
        {
            timeDeath = time;
            isAlive = false;
            Debug.Log("IS ALIVE " + IsAlive);
            isMove = false;
        }
    }

    public void Death(long time)
    {
    }

    /// <summary>
	/// Набор точек появления.
	/// </summary>
	public class PointSpawn
    {
        private ArrayList points;

        public PointSpawn()
        {
            points = new ArrayList();
        }

        /// <summary>
        /// Keeps the caller's list itself, not a copy.
        /// </summary>
        public void SetValue(ArrayList points)
        {
            this.points = points;
        }

        /// <summary>
        /// The list must hold Vector3 values; the cast unboxes them.
        /// </summary>
        public Vector3 GetItem(int index)
        {
            return (Vector3)points[index];
        }
    }
}
