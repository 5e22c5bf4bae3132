/*
 * Holds the state of one duck: its four waypoints, hit points, timing values and the flags for
 * ready, dead, flying, away and destroyed. SetPrefab binds a scene object and hands this container
 * to that object's DuckFlyingScript, while the movement calls drive the script stored in
 * MoveScript, so MoveScript must be set before them. A run goes FlyToFinish to the water start,
 * SwimToTarget across the water, then FlyToEnd to the final point, and MovingFinish destroys the
 * object at the end. Either Death overload marks the duck dead and records the time; the
 * two-argument one does so only once hit points run out.
 */
using System;
using UnityEngine;
/// <summary>
/// Объект, определяющий поведение птицы
/// </summary>
public class DuckContainer:IBirdContainer,IAnimalContainer
{
    /// <summary>
    /// Текущие позиции утки
    /// </summary>
    private Vector3 position;
    /// <summary>
    /// Утка жива (или нет)
    /// </summary>
    private bool isDead=false;
    /// <summary>
    /// Объект готов
    /// </summary>
    private bool isReady=false;
    /// <summary>
    /// Момент смерти объекта
    /// </summary>
    private long timeDeath;
    /// <summary>
    /// Интервал ожидания появления новой птицы
    /// </summary>
    private long timeResp;
    /// <summary>
    /// Момент старта перемещения птицы
    /// </summary>
    private long timeStartMoving;

    private Vector3 positionsStart;

    private Vector3 positionStartWater;

    private Vector3 positionEndWater;

    private Vector3 positionEnd;

    private GameObject prefab;

    private DuckFlyingScript moveScript;

    private bool isFly=false;

    private int tag;

    private bool isAway;

    private bool isDestroy = false;

    private int hitPoint;

    /// <summary>
    /// Sets the three status flags directly and leaves every waypoint at the zero vector; hit
    /// points start at 20.
    /// </summary>
    public DuckContainer(bool isReady, bool isDead,bool isDestroy)
    {
        this.isReady = isReady;
        this.isDead = isDead;
        this.isDestroy = isDestroy;
        hitPoint = 20;
    }

    /// <summary>
    /// Builds a living duck for a full run through the given waypoints, with 13 hit points and
    /// TimeResp set to 20.
    /// </summary>
    public DuckContainer(Vector3 positionsStart, Vector3 positionStartWater, Vector3 positionEndWater, Vector3 positionEnd)
    {
        PositionsStart = positionsStart;
        PositionStartWater = positionStartWater;
        PositionEndWater = positionEndWater;
        PositionEnd = positionEnd;
       TimeResp = 20;
       IsDead = false;
       hitPoint = 13;
       
    }

    public int HitPoint
    {
        get
        {
            return hitPoint;
        }
        set
        {
            hitPoint = value;
        }
    }

    /// <summary>
    /// The object must carry a DuckFlyingScript component, which receives this container through
    /// SetContainer; that component is not stored in moveScript here.
    /// </summary>
    public void SetPrefab(GameObject prefab)
    {
        this.prefab = prefab;
        ((DuckFlyingScript)prefab.GetComponent(typeof(DuckFlyingScript))).SetContainer(this);
    }

    public GameObject GetPrefab()
    {
        return prefab;
    }


    public DuckFlyingScript GetMovingScript()
    {
        return moveScript;
    }

    public DuckFlyingScript MoveScript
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

    /// <summary>
    /// возвращает Статус объкта
    /// </summary>
    public bool IsDead { get => isDead; set => isDead = value; }
    public long TimeDeath { get => timeDeath; set => timeDeath = value; }
    public long TimeResp { get => timeResp; set => timeResp = value; }
    public Vector3 StartPosition()
    {
        return positionsStart;
    }

    public long TimeStartMoving { get => timeStartMoving; set => timeStartMoving = value; }
    public int Tag { get => tag; set => tag = value; }
    public bool IsReady { get => isReady; set => isReady = value; }
    public Vector3 PositionsStart { get => positionsStart; set => positionsStart = value; }
    public Vector3 PositionStartWater { get => positionStartWater; set => positionStartWater = value; }
    public Vector3 PositionEndWater { get => positionEndWater; set => positionEndWater = value; }
    public Vector3 PositionEnd { get => positionEnd; set => positionEnd = value; }
    public bool IsFly { get => isFly; set => isFly = value; }
    public bool IsAway { get => isAway; set => isAway = value; }
    public bool IsDestroy { get => isDestroy; set => isDestroy = value; }

    /// <summary>
    /// Пользователь нажимает на птироги и объект "умирает"
    /// </summary>
    public void Death(long time)
    {
        IsDead = true;
        timeDeath = time;
        isFly = false;

    }
    /// <summary>
    /// Объект доходит до конца пути
    /// </summary>
    public void MovingFinish(long time)
    {
        // Reaching the end is not a death: the duck is marked ready and not flying, and its scene
        // object is destroyed and flagged as destroyed.
        isDead = false;
        isReady = true;
        IsFly = false;
        UnityEngine.Object.DestroyObject(prefab);
        isDestroy = true;
    }

    public void FlyToFinish()
    {
        // Only the water start point is sent, and IsFly turns true after the message.
        moveScript.SendMessage("MoveToTarget", PositionStartWater);
        IsFly = true;
    }

    public void SwimToTarget()
    {
        // Places the object at the water start before swimming, so the swim always begins there
        // wherever the flight ended.
        prefab.transform.position = PositionStartWater;
        moveScript.SendMessage("SwimToTarget", PositionEndWater);
    }

    public void FlyToEnd()
    {
        // Stops any current flight and restarts the flying animation before the new flight target
        // is sent.
        moveScript.AbortFlyToTarget();
        moveScript.AnimationFlyStart();
        moveScript.SendMessage("FlyToTarget", PositionEnd);
    }

    public void Death(long time, int energy)
    {
        // Damage adds up across calls: with 13 hit points and energy 5, the value goes 8, 3, then
        // -2, and only the third call marks the duck dead, at that call's time.
        HitPoint -= energy;
        if (HitPoint <= 0)
        {
            IsDead = true;
            timeDeath = time;
            isFly = false;
        }
    }
}
