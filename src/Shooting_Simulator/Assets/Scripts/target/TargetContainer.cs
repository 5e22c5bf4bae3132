/*
 * Keeps the spawn and respawn state of one target: a private copy of candidate spawn points, the
 * point chosen for the next appearance, death and respawn times, and the move script that animates
 * the prefab. The order of calls is SetPrefab, then assigning MoveScript, then MoveToFinish to
 * show the target at the chosen point. Dead or FinishMove then pick a fresh random point from the
 * copy, so each reappearance can use a different spot.
 */
using System;
using System.Collections;
using UnityEngine;

public class TargetContainer
{

    private Vector3 position;

    private bool isDead;

    private long timeDeath;
    private long timeResp;

    private long timeStartMoving;

    private ArrayList positions;
    private GameObject prefab;

    private bool isMove;

    private MoveTargetScript moveScript;

    /// <summary>
    /// The vectors are copied into a new list, so later changes to the caller's list do not affect
    /// this target; the integer Random.Range excludes its upper bound, so indices 0 to 3 are drawn
    /// and at least four positions are required.
    /// </summary>
    public TargetContainer(ArrayList positions)
    {
        this.positions = new ArrayList();
        foreach (Vector3 vector in positions)
        {
            this.positions.Add(vector);
        }
        position = (Vector3)this.positions[UnityEngine.Random.Range(0, 4)];
        this.TimeResp = 20;
        this.IsDead = false;
    }

    /// <summary>
    /// Registers this container with the MoveTargetScript on the prefab; it does not fill
    /// moveScript, so MoveScript must be assigned separately before MoveToFinish.
    /// </summary>
    public void SetPrefab(GameObject prefab)
    {
        this.prefab = prefab;
        (prefab.GetComponent(typeof(MoveTargetScript)) as MoveTargetScript).SetContainer(this);
    }

    public GameObject GetPrefab()
    {
        return this.prefab;
    }

    public MoveTargetScript GetMovingScript()
    {
        return moveScript;
    }

    public MoveTargetScript MoveScript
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

    public Vector3 StartPosition()
    {
        return this.position;
    }
    /// <summary>
    /// Places the prefab at the point chosen earlier and clears the dead flag before the script
    /// starts moving it.
    /// </summary>
    public void MoveToFinish()
    {
        this.isDead = false;
        prefab.transform.position = this.position;
        moveScript.SendMessage("StartMove");
        this.isMove = true;
    }

    public void FinishMove()
    {
        // Draws the spawn point for the next appearance now, using the same four-index rule as the
        // constructor.
        position = (Vector3)positions[UnityEngine.Random.Range(0, 4)];
        this.isMove = false;
    }

    public long TimeStartMoving
    {
        get
        {
            return this.timeStartMoving;
        }
        set
        {
            this.timeStartMoving = value;
        }
    }

    public void Dead(long time)
    {
        IsDead = true;
        this.timeDeath = time;
        FinishMove();
    }
}
