/*
 * Holds the state of one fox for its spawner and links it to the fox's GameObject and
 * FoxMoveScript. Start and finish points are drawn at random from a shared list of positions.
 * MoveToFinish starts a leg on the move script by message, and the move script calls MovingFinish
 * on arrival, which makes the finish the new start and draws the next finish. Death subtracts
 * damage and marks the fox dead at zero or below, and SetPrefab and MoveScript must both be set
 * before movement, since neither sets the other.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animal state container
/// </summary>
public class FoxContainer : IBeastContainer, IAnimalContainer
{
    /// <summary>
    /// animal start position
    /// </summary>
    private Vector3 startPosition;

    /// <summary>
    /// animal finish position
    /// </summary>
    private Vector3 finishPosition;

    /// <summary>
    /// animal container status
    /// </summary>
    private bool isAlive;

    /// <summary>
    /// start time
    /// </summary>
    private long timeStartMoving;

    /// <summary>
    /// death time
    /// </summary>
    private long timeDeath;

    /// <summary>
    /// wait time
    /// </summary>
    private int timeWaitMoving;

    /// <summary>
    /// animal time
    /// </summary>
    private int timeSpawn;

    /// <summary>
    /// move status
    /// </summary>
    public bool isMove;

    //point
    private System.Collections.ArrayList position1;
    private System.Collections.ArrayList position2;
    private System.Collections.ArrayList position3;
    private System.Collections.ArrayList position4;
    private System.Collections.ArrayList position5;
    private System.Collections.ArrayList position6;
    private int spawnpoint;
    private GameObject prefab;
    private FoxMoveScript moveScript;
    /// <summary>
    /// Shared list of spawn positions; entries must be boxed Vector3 values.
    /// </summary>
    private System.Collections.ArrayList position;

    /// <summary>
    /// Set when the fox is sent at the hunter, cleared when a leg ends.
    /// </summary>
    public bool isSeeHunter;
    public const int maxHitPoint = 100;
    private bool isAttackPersonage;

    private int hitPoint;

    /// <summary>
    /// Picks a random start and a different random finish from point, so point needs at least two
    /// distinct positions.
    /// </summary>
    public FoxContainer(bool isAlive, long timeStartMoving, long timeDeath, int timeWaitMoving, int timeSpawn, System.Collections.ArrayList point)
    {
        Debug.Log("Boar alive  " + isAlive);
        this.isAlive = isAlive;
        this.timeStartMoving = timeStartMoving;
        this.timeDeath = timeDeath;
        this.timeWaitMoving = timeWaitMoving;
        this.timeSpawn = timeSpawn;
        this.position = point;
        GetStartPosition();
        GetFinishPosition();
        spawnpoint = UnityEngine.Random.Range(0, 5);
        // New foxes start at 80 hit points, below maxHitPoint.
        HitPoint = 80;
       
    }

    /// <summary>
    /// Also gives the prefab's FoxMoveScript this container, which it needs for hit points and for
    /// reporting the end of a leg.
    /// </summary>
    public void SetPrefab(GameObject prefab)
    {
        this.prefab = prefab;
        (prefab.GetComponent(typeof(FoxMoveScript)) as FoxMoveScript).SetContainer(this);
    }

    public GameObject GetPrefab()
    {
        return prefab;
    }

    public FoxMoveScript GetMovingScript()
    {
        return moveScript;
    }

    public Vector3 StartPosition { get => startPosition; set => startPosition = value; }
    public Vector3 FinishPosition { get => finishPosition; set => finishPosition = value; }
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
    public long TimeStartMoving { get => timeStartMoving; set => timeStartMoving = value; }
    public long TimeDeath { get => timeDeath; set => timeDeath = value; }
    public int TimeWaitMoving { get => timeWaitMoving; set => timeWaitMoving = value; }
    public int TimeSpawn { get => timeSpawn; set => timeSpawn = value; }
    public FoxMoveScript MoveScript { get => moveScript; set => moveScript = value; }
    public int HitPoint { get => hitPoint; set => hitPoint = value; }
    public bool IsAttackPersonage { get => isAttackPersonage; set => isAttackPersonage = value; }

    /// <summary>
    /// Stops any coroutines on the move script, then starts MoveToTarget by name, which reaches the
    /// private method.
    /// </summary>
    public void MoveToFinish()
    {
        moveScript.SendMessage("AbortFlyToTarget");
        moveScript.SendMessage("MoveToTarget", finishPosition);
        isMove = true;
    }

    /// <summary>
    /// Like MoveToFinish but toward any point, and it marks the fox as having seen the hunter.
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
        // Integer Random.Range excludes the upper bound, so any index of position can come up.
        startPosition = (Vector3)position[UnityEngine.Random.Range(0, position.Count)];
    }

    /// <summary>
    /// Redraws until the finish differs from the start, so it only ends if some point differs from
    /// startPosition.
    /// </summary>
    public void GetFinishPosition()
    {
        do
        {
            finishPosition = (Vector3)position[UnityEngine.Random.Range(0, position.Count)];

        } while (finishPosition == startPosition);
    }

    /// <summary>
    /// Called by FoxMoveScript when a leg ends: the reached point becomes the start and the clock
    /// value the new start time.
    /// </summary>
    public void MovingFinish(long time)
    {
        isSeeHunter = false;
        startPosition = finishPosition;
        GetFinishPosition();
        isMove = false;
        timeStartMoving = time;
    }
    /// <summary>
    /// Example: 80 hit points and a hit of 50 leave 30 and the fox flees; a second such hit leaves
    /// -20 and records the death.
    /// </summary>
    public void Death(long time, int energy)
    {
        HitPoint -= energy;
        if (HitPoint <= 0)
        {
            timeDeath = time;
            isAlive = false;
            Debug.Log("IS ALIVE " + isAlive);
            isMove = false;
        }
    }

    public void Death(long time)
    {
    }
    /// <summary>
    /// Wraps a list of boxed Vector3 points; GetItem unboxes by index.
    /// </summary>
    public class PointSpawn
    {
        private System.Collections.ArrayList points;

        public PointSpawn()
        {
            points = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Replaces the list reference rather than copying entries.
        /// </summary>
        public void SetValue(System.Collections.ArrayList points)
        {
            this.points = points;
        }

        public Vector3 GetItem(int index)
        {
            return (Vector3)points[index];
        }
    }
}
