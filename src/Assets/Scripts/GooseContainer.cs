/*
 * Holds one goose's state (start and finish points, alive and flying flags, timing values and hit
 * points) and steers its flight by sending messages to a BirdFlyingScript. FlyToFinish sets isFly,
 * and MovingFinish clears it and schedules the next takeoff. The Death overloads mark the goose
 * dead either at once or once hit points reach zero. flyingScript must be assigned before any fly
 * call.
 */
using Zalsavel;
using System.Collections;
using UnityEngine;

public class GooseContainer : MonoBehaviour, IBirdContainer, IAnimalContainer 
{
    private Vector3 startPosition;
    private Vector3 finishPosition;
    private bool isAlive;
    private long timeStartFlying;
    private long timeDeath;
    private int timeWaitFlying;
    private int timeSpawn;
    private bool isFly;
    private ArrayList position;
    private GameObject prefab;
    private BirdFlyingScript flyingScript;
    private int hitPoint;

    public int HitPoint
    {
        get { return hitPoint; }
        set { hitPoint = value; }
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
        set { isAlive = value; }
    }
    public long TimeStartFlying
    {
        get { return timeStartFlying; }
        set { timeStartFlying = value; }
    }
    public long TimeDeath
    {
        get { return timeDeath; }
        set { timeDeath = value; }
    }
    public int TimeWaitFlying
    {
        get { return timeWaitFlying; }
        set { timeWaitFlying = value; }
    }
    public int TimeSpawn
    {
        get { return timeSpawn; }
        set { timeSpawn = value; }
    }
    public bool IsFly
    {
        get { return isFly; }
        set { isFly = value; }
    }
    public ArrayList Position
    {
        get { return position; }
        set { position = value; }
    }
    public GameObject Prefab
    {
        get { return prefab; }
        // Setting the prefab hands this container to the prefab's BirdFlyingScript; the
        // constructor writes the field directly, so it skips that registration.
        set { prefab = value;
            (prefab.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).SetContainer(this);
        }
    }

    public BirdFlyingScript FlyingScript
    {
        get { return flyingScript; }
        set { flyingScript = value; }
    }

    public GooseContainer() : this(true, null)
    {
    }

    public GooseContainer(bool isAlive, GameObject prefab)
    {
        this.isAlive = isAlive;
        this.prefab = prefab;
        // Starting hit points, which Death(time, energy) subtracts from.
        hitPoint = 40;
    }

    public void FlyToFinish()
    {
        // SendMessage invokes the named method on the components of the flying script's
        // GameObject.
        flyingScript.SendMessage("FlyToTargetGoose", finishPosition);
        isFly = true;
    }

    private void GetStartPosition()
    {

    }

    private void GetFinishPosition()
    {

    }

    public void MovingFinish(long time)
    {
        isFly = false;
        // Random.Range with ints excludes the upper bound, so the next takeoff falls 10 to 29
        // units after time.
        timeStartFlying = time + Random.Range(10, 30);
    }

    public void Death(long time)
    {
        timeDeath = time;
        isAlive = false;
        isFly = false;
    }

    public void AbortFly()
    {
        flyingScript.SendMessage("AbortFlyToTarget");
        // Stops the current flight before sending the goose back to its start point.
        flyingScript.SendMessage("FlyToTargetGoose", startPosition);
    }

    public void FlyToStart()
    {
        flyingScript.SendMessage("FlyToTargetGoose", startPosition);
    }

    public void Death(long time, int energy)
    {
        HitPoint -= energy;
        // Example: 40 hit points minus energy 25 leaves 15, so the goose lives; a second hit of 25
        // gives -10, and it dies.
        if(HitPoint <= 0)
        {
            timeDeath = time;
            isAlive = false;
            isFly = false;
        }
    }
}
