/*
 * Holds the movement and health state of one hare and links it to the BeastMoveScript on its
 * prefab. The hare walks between random points from the supplied list. Each finished leg makes the
 * old target the new start and picks a fresh target. Death is either immediate or after hit points
 * are used up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HareContainer : IBeastContainer, IAnimalContainer
{
  private Vector3 startPosition;
  private Vector3 finishPosition;
  private bool isAlive;
  private long timeStartMoving;
  private long timeDeath;
  private int timeWaitMoving;
  private int timeSpawn;
  public bool isMove;
  private ArrayList position;
  private bool isRun;
  private GameObject prefab;
  private BeastMoveScript moveScript;
  private int hitPoint;

  /// <summary>
  /// point is kept by reference, not copied. It must contain at least two distinct positions, or
  /// GetFinishPosition never ends.
  /// </summary>
  public HareContainer(
    bool isAlive,
    long timeStartMoving,
    long timeDeath,
    int timeWaitMoving,
    int timeSpawn,
    ArrayList point)
  {
    this.isAlive = isAlive;
    this.timeStartMoving = timeStartMoving;
    this.timeDeath = timeDeath;
    this.timeWaitMoving = timeWaitMoving;
    this.timeSpawn = timeSpawn;

    position = point;
    this.GetStartPosition();
    this.GetFinishPosition();

    // Every hare starts with 50 hit points.
    hitPoint = 50;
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
  /// Registers this container with the prefab's BeastMoveScript so the script can report back; the
  /// prefab must carry that component.
  /// </summary>
  public void SetPrefab(GameObject prefab)
  {
    this.prefab = prefab;
    (prefab.GetComponent(typeof(BeastMoveScript)) as BeastMoveScript).SetContainer(this);
  }

  public GameObject GetPrefab()
  {
    return prefab;
  }

  public BeastMoveScript GetMovingScript()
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
      startPosition = value;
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
      finishPosition = value;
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

  public BeastMoveScript MoveScript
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

  public bool IsRun
  {
    get
    {
      return isRun;
    }
    set
    {
      isRun = value;
    }
  }

  /// <summary>
  /// Sends the current finish point to the move script by Unity message.
  /// </summary>
  public void MoveToFinish()
  {
    moveScript.SendMessage("MoveToTarget", finishPosition);
    isMove = true;
  }

  private void InitPosition()
  {
    position = new ArrayList();
    position.Add(new Vector3(9.125f, 24.1f, 277.4f));
    position.Add(new Vector3(29.959f, 26.35f, 325.01f));
    position.Add(new Vector3(87.97f, 25.87f, 286.51f));
    position.Add(new Vector3(114.66f, 26f, 360.39f));
    position.Add(new Vector3(166.6f, 25f, 336.72f));
    position.Add(new Vector3(216.26f, 24.92f, 372f));
    position.Add(new Vector3(269.51f, 26.8f, 438.17f));
    position.Add(new Vector3(330.9f, 24.74f, 411.03f));
    position.Add(new Vector3(362.67f, 26.6f, 437.76f));
    position.Add(new Vector3(444.89f, 26.02f, 459.77f));
    position.Add(new Vector3(424.45f, 25.34f, 533.49f));
    position.Add(new Vector3(474.35f, 25.21f, 520.36f));
    position.Add(new Vector3(458.91f, 25.9f, 599.23f));
    position.Add(new Vector3(548.59f, 26.4f, 604.16f));
    position.Add(new Vector3(536.29f, 26.29f, 661.98f));
    position.Add(new Vector3(586.7f, 25.8f, 686.97f));
    position.Add(new Vector3(559.22f, 25.1f, 745.9f));
    position.Add(new Vector3(604.67f, 25.6f, 771.21f));
    position.Add(new Vector3(570.3f, 25.3f, 811.78f));
    position.Add(new Vector3(627.14f, 25f, 841.67f));
    position.Add(new Vector3(596.01f, 26.1f, 872.48f));
    position.Add(new Vector3(625.45f, 25.1f, 910.33f));
    position.Add(new Vector3(614.16f, 24.4f, 952.81f));
    position.Add(new Vector3(656.14f, 24.4f, 980.99f));
  }

  private void GetStartPosition()
  {
    this.startPosition = (Vector3)this.position[UnityEngine.Random.Range(0, this.position.Count)];
  }

  /// <summary>
  /// Draws again until the target differs from the start, so a hare never gets a zero-length leg.
  /// </summary>
  private void GetFinishPosition()
  {
    do
    {
      this.finishPosition = (Vector3)this.position[UnityEngine.Random.Range(0, this.position.Count)];
    } while (this.finishPosition == startPosition);
  }

  /// <summary>
  /// Schedules the next leg 1 or 2 time units later, because the integer Random.Range excludes its
  /// upper bound.
  /// </summary>
  public void MovingFinish(long time)
  {
    this.startPosition = this.finishPosition;
    GetFinishPosition();
    isMove = false;
    this.timeStartMoving = time + UnityEngine.Random.Range(1, 3);
  }

  public void Death(long time)
  {
    timeDeath = time;
    isAlive = false;
    isMove = false;
  }

  /// <summary>
  /// Damage builds up over hits. With 50 hit points, two hits of 30 leave 20 and then -10, and the
  /// second hit kills.
  /// </summary>
  public void Death(long time, int energy)
  {
    HitPoint -= energy;

    if (HitPoint <= 0)
    {
      timeDeath = time;
      isAlive = false;
      isMove = false;
    }
  }
}
