/*
 * Runs the fox population of the current scene. Start or RestoreState builds one FoxContainer and
 * prefab instance per fox. The outside caller must call StartGame before the per-tick StartMove
 * does anything, because StartMove checks the start flag. StartMove moves foxes, hides the dead,
 * and revives them over time. It also makes the nearest fox flee from the player. The alive count
 * and respawn counter are saved to PlayerPrefs under keys suffixed with the scene name, so time
 * spent away from the scene still counts toward respawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FoxSpawnScript : MonoBehaviour, ISpawnScript
{
  [SerializeField]
  private GameObject foxPrefab;
  [SerializeField]
  private GameObject player;
  [SerializeField]
  private FPCamera fpCamera;
  [SerializeField]
  private MoveController moveController;
  public WeaponScopedController weaponController;

  private List<FoxContainer> foxList;
  private FoxContainer fox;
  private GameObject obj;
  public int countSpawnPoint = 10;
  public int foxCount = 5;
  public int timeSpawn = 180;
  public int distanceStandart = 30;
  public int distanceIncreaceFear = 150;
  public int distanceNearHit = 50;

  private long time;
  private bool start;
  public GameObject numberDecimal;
  public GameObject numberHunderet;
  public Material[] mats;
  private int secondSpawn;

  private bool isRestoreState;
  private bool isSaveState;
  private bool killFirsfox;
  private ArrayList positionPoint;
  private int distanceWorked;
  private string sceneName;

  /// <summary>
  /// Reads spawn points from the first countSpawnPoint children of this object's third child, so
  /// that child must have at least that many children.
  /// </summary>
  private void AddPosition()
  {
    positionPoint = new ArrayList();
    for (int i = 0; i < countSpawnPoint; i++)
    {
      positionPoint.Add(transform.GetChild(2).GetChild(i).transform.position);
    }
  }

  // Use this for initialization
  void Start()
  {
    distanceWorked = distanceStandart;
    sceneName = SceneManager.GetActiveScene().name;

    AddPosition();

    // When a saved counter exists for this scene, no foxes are created here; RestoreState builds
    // the list later from StartGame.
    if (!PlayerPrefs.HasKey(Global.PARAMETER_FOX_COUNT_SECOND + sceneName))
    {
      foxList = new List<FoxContainer>();
      for (int i = 0; i < foxCount; i++)
      {
        fox = new FoxContainer(true, 0, 0, 15, 90, positionPoint);
        obj = Instantiate(foxPrefab, fox.StartPosition, Quaternion.identity);
        (obj.GetComponent(typeof(FoxMoveScript)) as FoxMoveScript).SetSpawnScript(this);
        (obj.GetComponent(typeof(FoxMoveScript)) as FoxMoveScript).SetPlayer(player);
        fox.MoveScript = (obj.GetComponent(typeof(FoxMoveScript)) as FoxMoveScript);
        fox.SetPrefab(obj);
        foxList.Add(fox);
      }

      secondSpawn = 0;
    }
  }

  /// <summary>
  /// Stores the current time before RestoreState so the elapsed time since the last save can be
  /// measured.
  /// </summary>
  public void StartGame(long time)
  {
    sceneName = SceneManager.GetActiveScene().name;

    AddPosition();

    this.time = time;
    if (PlayerPrefs.HasKey(Global.PARAMETER_FOX_COUNT_SECOND + sceneName))
    {
      secondSpawn = PlayerPrefs.GetInt(Global.PARAMETER_FOX_COUNT_SECOND + sceneName);
      RestoreState();
    }

    start = true;
  }

  /// <summary>
  /// Called once per time step; secondSpawn counts these calls, so timeSpawn is measured in calls,
  /// not in the time units of the argument.
  /// </summary>
  public void StartMove(long time)
  {
    this.time = time;
    if (start)
    {
      foreach (FoxContainer fox in foxList)
      {
        fox.GetMovingScript().Time = time;
        if (fox.TimeStartMoving < time && !fox.isMove && fox.IsAlive)
        {
          fox.GetPrefab().SetActive(true);
          fox.MoveToFinish();
          fox.TimeStartMoving = time;
        }

        // Dead foxes stay visible for 20 time units after death, then are hidden; only hidden dead
        // foxes can be revived.
        if (fox.TimeDeath + 20 < time && !fox.IsAlive)
        {
          fox.GetPrefab().SetActive(false);
        }
      }

      if (CountAlivefox() < foxCount)
      {
        // Saves once after a death; Death clears isSaveState so the next tick saves again.
        if (!isSaveState)
        {
          SaveState();
        }

        secondSpawn++;
        if (secondSpawn % 3 == 0)
        {
          RestoreState();
        }

        // Revives at most one hidden dead fox per period and restarts the counter.
        if (secondSpawn >= timeSpawn)
        {
          foreach (FoxContainer fox in foxList)
          {
            if (!fox.IsAlive && !fox.GetPrefab().activeSelf)
            {
              fox.IsAlive = true;
              fox.HitPoint = FoxContainer.maxHitPoint;
              fox.isMove = false;
              fox.GetPrefab().transform.position = fox.StartPosition;

              secondSpawn = 0;

              fox.GetMovingScript().RestoreState();
              break;
            }
          }
        }
      }

      // Only the first qualifying fox is told to run on each tick.
      foreach (FoxContainer fox in foxList)
      {
        if (Vector3.Distance(player.transform.position, fox.GetPrefab().transform.position) < distanceWorked && !fox.isSeeHunter && fox.IsAlive)
        {
          fox.GetMovingScript().Run();
          break;
        }
      }

      // ChangeFearDistance widens the range for a single tick only, because it is reset here at
      // the end of each call.
      distanceWorked = distanceStandart;
    }
  }

  public void StandUp(bool value)
  {
    if (value)
    {
      weaponController.Scoped();
    }
    else
    {
      weaponController.Unscoped();
    }
  }

  /// <summary>
  /// Also updates the two-digit counter display. For 12 alive foxes, the tens digit is 1 and the
  /// ones digit is 2; for 7, the tens digit is 0 and its object is hidden. mats must hold materials
  /// for digits 0 through 9.
  /// </summary>
  public int CountAlivefox()
  {
    int result = 0;
    foreach (FoxContainer fox in foxList)
    {
      if (fox.IsAlive)
      {
        result++;
      }
    }

    var decimale = (Mathf.FloorToInt(result / 10)) % 10;
    var hunderet = (result % 10);
    if (decimale == 0)
    {
      numberDecimal.SetActive(false);
    }
    else
    {
      numberDecimal.SetActive(true);
    }

    numberDecimal.GetComponent<Renderer>().material = mats[decimale];
    numberHunderet.GetComponent<Renderer>().material = mats[hunderet];

    return result;
  }

  /// <summary>
  /// Sends the first-kill analytics event only once, guarded by a PlayerPrefs flag.
  /// </summary>
  public void Death()
  {
    isSaveState = false;
    if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_FOX))
    {
      Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_FOX);
      PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_FOX, 1);
    }

    if (CountAlivefox() == 0)
    {
      Analytics.SendMessageKillAllFox();
    }
  }

  private void SaveState()
  {
    isSaveState = true;
    PlayerPrefs.SetInt(Global.PARAMETER_FOX_COUNT_LIVE_FOX + sceneName, CountAlivefox());
    PlayerPrefs.SetInt(Global.PARAMETER_FOX_TIME + sceneName, (int)time);
    PlayerPrefs.SetInt(Global.PARAMETER_FOX_COUNT_SECOND + sceneName, secondSpawn);
    isRestoreState = false;
  }

  /// <summary>
  /// Credits respawns for time passed since the last save. With time 500, timeSave 100 and
  /// timeSpawn 180, the integer division gives count 2 and deltaTime 40. One more fox is added if
  /// secondSpawn plus 40 exceeds 180. The extra credit is skipped when the saved count already
  /// equals foxCount.
  /// </summary>
  private void RestoreState()
  {
    if (PlayerPrefs.HasKey(Global.PARAMETER_FOX_COUNT_SECOND + sceneName))
    {
      isRestoreState = true;
      int timeSave = PlayerPrefs.GetInt(Global.PARAMETER_FOX_TIME + sceneName);
      int countLive = PlayerPrefs.GetInt(Global.PARAMETER_FOX_COUNT_LIVE_FOX + sceneName);

      var count = Mathf.FloorToInt((time - timeSave) / timeSpawn);
      if (foxCount != countLive)
      {
        countLive = countLive + count;
        var deltaTime = time - timeSave - timeSpawn * count;
        if (secondSpawn + deltaTime > timeSpawn)
        {
          countLive++;
          secondSpawn = (int)(secondSpawn + deltaTime - timeSpawn);
        }
      }

      // On a fresh load, the first countLive foxes are created alive and the rest dead.
      if (foxList == null)
      {
        foxList = new List<FoxContainer>();
        for (int i = 0; i < foxCount; i++)
        {
          fox = new FoxContainer(countLive > 0, 0, 0, 15, 90, positionPoint);
          obj = Instantiate(foxPrefab, fox.StartPosition, Quaternion.identity);
          (obj.GetComponent(typeof(FoxMoveScript)) as FoxMoveScript).SetSpawnScript(this);
          (obj.GetComponent(typeof(FoxMoveScript)) as FoxMoveScript).SetPlayer(player);
          fox.MoveScript = (obj.GetComponent(typeof(FoxMoveScript)) as FoxMoveScript);
          fox.SetPrefab(obj);
          foxList.Add(fox);

          countLive--;
        }
      }
      else
      {
        // With an existing list, revives up to the shortfall from hidden dead foxes only.
        int countNewfox = countLive - CountAlivefox();
        foreach (FoxContainer fox in foxList)
        {
          if (!fox.IsAlive && countNewfox > 0 && !fox.GetPrefab().activeSelf)
          {
            fox.IsAlive = true;
            fox.HitPoint = FoxContainer.maxHitPoint;
            fox.isMove = false;
            fox.GetPrefab().transform.position = fox.StartPosition;
            fox.GetMovingScript().RestoreState();

            countNewfox--;
          }
        }
      }

      // Saves the restored values so the same elapsed time is not credited again.
      SaveState();
    }
  }

  /// <summary>
  /// Resets every fox's health, destination and alert flags, restarts movement for living foxes,
  /// and clears the dead state on the player controllers.
  /// </summary>
  public void Restore()
  {
    foreach (FoxContainer fox in foxList)
    {
      fox.GetMovingScript().RestoreState();
      fox.HitPoint = FoxContainer.maxHitPoint;
      fox.GetFinishPosition();
      fox.IsAttackPersonage = false;
      fox.isSeeHunter = false;
      if (fox.IsAlive)
      {
        fox.MoveToFinish();
      }
    }

    moveController.IsDead = false;
    fpCamera.IsDead = false;
  }

  public void KillPersonage(Quaternion rotation)
  {
    fpCamera.RotateAfterDie(rotation);
    moveController.IsDead = true;
  }

  public void Death(int tag)
  {
  }

  public void ChangeFearDistance()
  {
    distanceWorked = distanceIncreaceFear;
  }

  /// <summary>
  /// The first living, unalerted fox within distanceNearHit of the position runs. Random.Range(0,
  /// 100) returns 0 to 99, so values 71 to 99 give a 29% chance it attacks instead. The attack
  /// target is a point 3.5 below the player, pushed 10 units further along the line from the fox
  /// through that point.
  /// </summary>
  public void RunAfterFear(Vector3 position)
  {
    foreach (FoxContainer fox in foxList)
    {
      if (Vector3.Distance(position, fox.GetPrefab().transform.position) < distanceNearHit && !fox.isSeeHunter && fox.IsAlive)
      {
        var attack = UnityEngine.Random.Range(0, 100);
        if (attack > 70)
        {
          Debug.Log("fox attack " + fox.HitPoint + " is alive " + fox.IsAlive);
          fox.IsAttackPersonage = true;
          fox.MoveToFinish((player.transform.position - new Vector3(0, 3.5f, 0)) + ((player.transform.position - new Vector3(0, 3.5f, 0)) - fox.GetPrefab().transform.position).normalized * 10);
        }
        fox.GetMovingScript().Run();
        break;
      }
    }
  }

}
