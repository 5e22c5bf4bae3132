/*
 * Holds one boar's state (route points, timing values, hit points, alive and moving flags) and
 * drives its BoarMoveScript by messages. The constructor picks a random start point and a
 * different random finish point from the given list. MoveToFinish sends the walk order, and
 * MovingFinish makes the reached finish the new start and picks the next finish, so the boar moves
 * from point to point. Death subtracts damage and, once hit points reach zero or below, records
 * the time and marks the boar dead and stopped.
 */
using System;
using System.Collections;
using UnityEngine;

public class BoarContainer: IBeastContainer, IAnimalContainer
{
    /// <summary>
    /// Wraps a list of points whose items are read back by casting to Vector3, so every stored item
    /// must be a Vector3.
    /// </summary>
    public class PointSpawn
    {
        private ArrayList points;
        public PointSpawn(){
            points = new ArrayList();
        }

        public void SetValue(ArrayList points){
            this.points = points;
        }
        public Vector3 GetItem(int index){
            return (Vector3)points[index];
        }
    }
    private Vector3 startPosition;
    private Vector3 finishPosition;

    private bool isAlive;

    private long timeStartMoving;
    private long timeDeath;

    private int timeWaitMoving;
    private int timeSpawn;

    public  bool isMove;
    private ArrayList position1;
    private ArrayList position2;
    private ArrayList position3;
    private ArrayList position4;
    private ArrayList position5;
    private ArrayList position6;

    private int spawnpoint;

    private GameObject prefab;
    private BoarMoveScript moveScript;

    private ArrayList position;

    public bool isSeeHunter;
    private bool isAttackPersonage;

    public int hitPoint;

    /// <summary>
    /// The point list must hold at least two distinct positions, or the loop in GetFinishPosition
    /// never ends.
    /// </summary>
    public BoarContainer(bool isAlive, long timeStartMoving, long timeDeath, int timeWaitMoving, int timeSpawn, ArrayList point, int HP)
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

        // The integer overload of Random.Range excludes its upper bound, so this is 0 to 4.
        spawnpoint = UnityEngine.Random.Range(0, 5);

        HitPoint = HP;


    }

    public void SetPrefab(GameObject prefab)
    {
        this.prefab = prefab;
        (prefab.GetComponent(typeof(BoarMoveScript)) as BoarMoveScript).SetContainer(this);
    }

    public GameObject GetPrefab()
    {
        return prefab;
    }

    public BoarMoveScript GetMovingScript()
    {
        return moveScript;
    }

    public Vector3 StartPosition
    {
        get { return startPosition; }
        set { startPosition = value; }
    }


    public Vector3 FinishPosition
    {
        get { return finishPosition; }
        set { finishPosition = value; }
    }


    public bool IsAlive
    {
        get { return isAlive; }
        set { 
            Debug.Log("set IS ALIVE "+ value);
            isAlive = value; 
        }
    }

    public long TimeStartMoving
    {
        get { return timeStartMoving; }
        set { timeStartMoving = value; }
    }

    public long TimeDeath
    {
        get { return timeDeath; }
        set { timeDeath = value; }
    }

    public int TimeWaitMoving
    {
        get { return timeWaitMoving; }
        set { timeWaitMoving = value; }
    }

    public int TimeSpawn
    {
        get { return timeSpawn; }
        set { timeSpawn = value; }
    }

    public BoarMoveScript MoveScript
    {
        get { return moveScript; }
        set { moveScript = value; }
    }


    public int HitPoint
    {
        get { return hitPoint; }
        set { hitPoint = value; }
    }

    public bool IsAttackPersonage
    {
        get { return isAttackPersonage; }
        set { isAttackPersonage = value; }
    }

    public void MoveToFinish()
    {
        // Any current flight is aborted before the new target is sent.
        moveScript.SendMessage("AbortFlyToTarget");
        moveScript.SendMessage("MoveToTarget", finishPosition);
        isMove = true;
    }

    public void MoveToFinish(Vector3 target)
    {
        moveScript.SendMessage("AbortFlyToTarget");
        moveScript.SendMessage("MoveToTarget", target);
        moveScript.SetAttackPersonage();
        isSeeHunter = true;
        isMove = true;
    }

    void GetStartPosition()
    {
        // The upper bound is exclusive, so the index is always a valid list position.
        startPosition = (Vector3)position[UnityEngine.Random.Range(0, position.Count)];
    }

    public void GetFinishPosition()
    {
        do
        {
            finishPosition = (Vector3)position[UnityEngine.Random.Range(0, position.Count)];
           
        }
        while (finishPosition == startPosition);
    }

    public void MovingFinish(long time)
    {
        isSeeHunter = false;
        // The reached finish becomes the new start, so the next finish is chosen to differ from
        // it.
        startPosition = finishPosition;
        GetFinishPosition();
        isMove = false;

        timeStartMoving = time;
    }

    public void Death(long time, int energy)
    {

        // For example, 10 hit points and energy 4 leaves 6 and the boar lives; a further 7 leaves
        // -1 and it dies. Later hits keep the value at or below zero and record the new time
        // again.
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
}
