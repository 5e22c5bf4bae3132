/*
 * Spawns and drives a fixed pool of boars for the active scene and revives dead ones over time.
 * Start builds the pool when the scene has no saved counter in PlayerPrefs; otherwise StartGame
 * builds it through RestoreState from the snapshot stored under keys suffixed with the scene name.
 * After StartGame sets start, each StartMove call advances the clock, sends idle boars toward
 * their next point, hides long-dead ones, counts ticks while boars are missing and lets the first
 * boar near the player flee or charge. Death, KillPersonage and Restore are callbacks that clear
 * the save flag, mark the player dead and reset the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BoarSpawnScript : MonoBehaviour, ISpawnScript {

    /// <summary>
    /// How many children of the third child transform AddPosition reads as spawn points; that
    /// transform must have at least this many children.
    /// </summary>
    public int countSpawnPoint = 10;

    /// <summary>
    /// Size of the boar pool; respawn counting runs while fewer than this many are alive.
    /// </summary>
    public int boarCount = 5;

    /// <summary>
    /// Number of short StartMove ticks before one dead boar is revived; RestoreState also uses it
    /// as the period when counting respawns missed since the last save.
    /// </summary>
    public int timeSpawn = 180;

    /// <summary>
    /// Radius around the player that makes a boar react; distanceWorked falls back to it at the end
    /// of every StartMove pass.
    /// </summary>
    public int distanceStandart = 30;

    /// <summary>
    /// Wider radius set by ChangeFearDistance, in force for one StartMove pass only.
    /// </summary>
    public int distanceIncreaceFear = 150;

    /// <summary>
    /// Radius around a given point, used by RunAfterFear.
    /// </summary>
    public int distanceNearHit = 50;

    [SerializeField]
    private GameObject boarPrefab;

    [SerializeField]
    private GameObject player;

    [SerializeField]
    private FPCamera fpCamera;

    [SerializeField]
    private MoveController moveController;

    public WeaponScopedController weaponController;

    /// <summary>
    /// Hit points given to each new boar and restored on every revive and in Restore.
    /// </summary>
    public int HP;

    private List<BoarContainer> boarList;

    private BoarContainer boar;

    private GameObject obj;

    /// <summary>
    /// Latest clock value from StartGame or StartMove; SaveState stores it as an int and
    /// RestoreState measures elapsed time from it.
    /// </summary>
    private long time;

    /// <summary>
    /// Keeps StartMove from doing anything until StartGame has run.
    /// </summary>
    private bool start;

    public GameObject numberDecimal;

    public GameObject numberHunderet;

    public Material[] mats;

    /// <summary>
    /// Counts StartMove ticks while the pool is short; it is zeroed after each revive and persisted
    /// per scene.
    /// </summary>
    private int secondSpawn;

    private bool isRestoreState;

    /// <summary>
    /// True once a snapshot has been written for the current shortage; Death clears it so the next
    /// short tick saves afresh.
    /// </summary>
    private bool isSaveState;

    private bool killFirsBoar;

    private ArrayList positionPoint;

    private int distanceWorked;

    private string sceneName;

    /// <summary>
    /// Rebuilds the point list from the first countSpawnPoint children of the third child, in child
    /// order. Both Start and StartGame call it, so the list exists whichever of them builds the
    /// pool.
    /// </summary>
    private void AddPosition() {
        positionPoint = new ArrayList();
        for (int i = 0; i < countSpawnPoint; i++)
        {
            positionPoint.Add(transform.GetChild(2).GetChild(i).transform.position);
        }
    }

    void Start()
    {
        distanceWorked = distanceStandart;
        sceneName = SceneManager.GetActiveScene().name;
        AddPosition();
        // With no saved counter for this scene the pool is built here with every boar alive; with
        // one, RestoreState builds it later from StartGame.
        if (!PlayerPrefs.HasKey(Global.PARAMETER_BOAR_COUNT_SECOND + sceneName))
        {
            boarList = new List<BoarContainer>();
            for (int i = 0; i < boarCount; i++)
            {
                boar = new BoarContainer(true, 0, 0, 15, 90, positionPoint, HP);
                // Each boar is spawned at the start position its container picked and is linked
                // back to this script and to the player.
                obj = Instantiate(boarPrefab, boar.StartPosition, Quaternion.identity);
                (obj.GetComponent(typeof(BoarMoveScript)) as BoarMoveScript).SetSpawnScript(this);
                (obj.GetComponent(typeof(BoarMoveScript)) as BoarMoveScript).SetPlayer(player);
                boar.MoveScript = obj.GetComponent(typeof(BoarMoveScript)) as BoarMoveScript;
                boar.SetPrefab(obj);
                boarList.Add(boar);
            }
            secondSpawn = 0;
        }
    }

    /// <summary>
    /// Loading secondSpawn before RestoreState lets the saved counter take part in the catch-up
    /// arithmetic there.
    /// </summary>
    public void StartGame(long time)
    {
        sceneName = SceneManager.GetActiveScene().name;
        AddPosition();
        this.time = time;
        if (PlayerPrefs.HasKey(Global.PARAMETER_BOAR_COUNT_SECOND + sceneName))
        {
            secondSpawn = PlayerPrefs.GetInt(Global.PARAMETER_BOAR_COUNT_SECOND + sceneName);
            RestoreState();
        }
        start = true;
    }

    /// <summary>
    /// Per-tick update; the clock is copied to every boar's move script before that boar is
    /// checked.
    /// </summary>
    public void StartMove(long time)
    {
        this.time = time;
        if (start)
        {
            foreach (BoarContainer boar in boarList)
            {
                boar.GetMovingScript().Time = time;
                // A live, idle boar sets off toward its finish point once its start time is behind
                // the clock, and its start time is then moved to now.
                if (boar.TimeStartMoving < time && !boar.isMove && boar.IsAlive)
                {
                    boar.GetPrefab().SetActive(true);
                    boar.MoveToFinish();
                    boar.TimeStartMoving = time;
                }

                // Bodies stay visible for 20 clock units after death; only hidden dead boars can
                // be revived below.
                if (boar.TimeDeath + 20 < time && !boar.IsAlive)
                {
                    boar.GetPrefab().SetActive(false);
                }
            }

            // CountAliveBoar also refreshes the counter display on every call.
            if (CountAliveBoar() < boarCount)
            {
                if (!isSaveState)
                {
                    SaveState();
                }

                secondSpawn++;

                // On every third short tick RestoreState compares the time since the last save
                // with timeSpawn; it may revive boars, and it saves a fresh snapshot.
                if (secondSpawn % 3 == 0)
                {
                    RestoreState();
                }

                // Example: with timeSpawn 180, the 180th short tick revives the first dead, hidden
                // boar at its start position and zeroes the counter; the break limits this to one
                // boar per tick.
                if (secondSpawn >= timeSpawn)
                {
                    foreach (BoarContainer boar in boarList)
                    {
                        if (!boar.IsAlive && !boar.GetPrefab().activeSelf)
                        {
                            boar.IsAlive = true;
                            boar.HitPoint = HP;
                            boar.isMove = false;
                            boar.GetPrefab().transform.position = boar.StartPosition;
                            secondSpawn = 0;
                            boar.GetMovingScript().RestoreState();
                            break;
                        }
                    }
                }
            }

            foreach (BoarContainer boar in boarList)
            {
                // Only the first live boar inside distanceWorked that is not already charging
                // reacts. Random.Range(0, 100) > 70 holds for 71 to 99, about 29 percent of calls;
                // then the boar charges a point 3.5 below the player and 10 units past it along
                // the line from the boar. In both cases Run is called on its move script.
                if (Vector3.Distance(player.transform.position, boar.GetPrefab().transform.position) < distanceWorked && !boar.isSeeHunter && boar.IsAlive)
                {
                    if (Random.Range(0, 100) > 70)
                    {
                        Debug.Log("boar attack " + boar.HitPoint + " is alive " + boar.IsAlive);
                        boar.IsAttackPersonage = true;
                        boar.MoveToFinish(player.transform.position - new Vector3(0, 3.5f, 0) + (player.transform.position - new Vector3(0, 3.5f, 0) - boar.GetPrefab().transform.position).normalized * 10);
                    }

                    boar.GetMovingScript().Run();
                    break;
                }
            }
            // Resetting here makes a ChangeFearDistance call widen the radius for the next pass
            // only.
            distanceWorked = distanceStandart;
        }
    }

    /// <summary>
    /// True scopes the weapon, false unscopes it.
    /// </summary>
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
    /// Counts live boars and shows the count on two digit objects by material index, so mats needs
    /// at least ten entries. Example: 12 gives tens 1 and ones 2; below 10 the tens digit is
    /// hidden; counts of 100 and more show only their last two digits.
    /// </summary>
    public int CountAliveBoar()
    {
        int count = 0;
        foreach (BoarContainer boar in boarList)
        {
            if (boar.IsAlive)
            {
                count++;
            }
        }

        int decimalSegment = Mathf.FloorToInt(count / 10) % 10;
        int ones = count % 10;

        if (decimalSegment == 0)
        {
            numberDecimal.SetActive(false);
        }
        else
        {
            numberDecimal.SetActive(true);
        }

        numberDecimal.GetComponent<Renderer>().material = mats[decimalSegment];
        numberHunderet.GetComponent<Renderer>().material = mats[ones];

        return count;
    }

    /// <summary>
    /// Clearing isSaveState makes the next short tick write a new snapshot. The first-kill event is
    /// sent only while its PlayerPrefs flag is unset; the all-killed event is sent whenever no boar
    /// is left alive.
    /// </summary>
    public void Death()
    {
        isSaveState = false;
        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_BOAR))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_BOAR);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_BOAR, 1);
        }
        if (CountAliveBoar() == 0)
        {
            Analytics.SendMessageKillAllBoar();
        }
    }

    /// <summary>
    /// Writes the live count, current clock and tick counter under keys suffixed with the scene
    /// name; the stored clock becomes the baseline that RestoreState measures from.
    /// </summary>
    private void SaveState()
    {
        isSaveState = true;

        PlayerPrefs.SetInt(Global.PARAMETER_BOAR_COUNT_LIVE_BOAR + sceneName, CountAliveBoar());
        PlayerPrefs.SetInt(Global.PARAMETER_BOAR_TIME + sceneName, (int)time);
        PlayerPrefs.SetInt(Global.PARAMETER_BOAR_COUNT_SECOND + sceneName, secondSpawn);
        isRestoreState = false;
    }

    private void RestoreState()
    {
        // Does nothing until a counter has been saved for this scene.
        if (PlayerPrefs.HasKey(Global.PARAMETER_BOAR_COUNT_SECOND + sceneName))
        {
            isRestoreState = true;

            int timeBreak = PlayerPrefs.GetInt(Global.PARAMETER_BOAR_TIME + sceneName);
            int aliveBoarCount = PlayerPrefs.GetInt(Global.PARAMETER_BOAR_COUNT_LIVE_BOAR + sceneName);
            
            // Whole respawn periods since the last save; the long-by-int division already
            // truncates.
            int countSpawnSecond = Mathf.FloorToInt((time - timeBreak) / timeSpawn);

            // Catch-up runs only when the saved count was short. Example: timeSpawn 180, 400 units
            // elapsed, secondSpawn 10: two periods add two boars, 40 units remain, and 10 + 40 is
            // not above 180, so no third boar is added.
            if(boarCount != aliveBoarCount)
            {
                aliveBoarCount += countSpawnSecond;

                long sec = time - timeBreak - timeSpawn * countSpawnSecond;

                if (secondSpawn + sec > timeSpawn)
                {
                    aliveBoarCount++;
                    secondSpawn = (int)(secondSpawn + sec - timeSpawn);
                }
            }

            // When Start left the pool unbuilt, it is built here with the first aliveBoarCount
            // boars alive and the rest dead; for example 3 of 5 gives boars 0 to 2 alive and 3 to
            // 4 dead.
            if (boarList == null)
            {
                boarList = new List<BoarContainer>();
                for (int i = 0; i < boarCount; i++)
                {
                    boar = new BoarContainer(aliveBoarCount > 0, 0, 0, 15, 90, positionPoint, HP);
                    obj = Instantiate(boarPrefab, boar.StartPosition, Quaternion.identity);
                    (obj.GetComponent(typeof(BoarMoveScript)) as BoarMoveScript).SetSpawnScript(this);
                    (obj.GetComponent(typeof(BoarMoveScript)) as BoarMoveScript).SetPlayer(player);
                    boar.MoveScript = obj.GetComponent(typeof(BoarMoveScript)) as BoarMoveScript;
                    boar.SetPrefab(obj);
                    boarList.Add(boar);
                    aliveBoarCount--;
                }
            } else
            {
                // Revives only as many dead, hidden boars as the restored count exceeds the live
                // one; a zero or negative difference revives none.
                int countBoarRevive = aliveBoarCount - CountAliveBoar();
                foreach (BoarContainer boar in boarList)
                {
                    if (!boar.IsAlive && countBoarRevive > 0 && !boar.GetPrefab().activeSelf)
                    {
                        boar.IsAlive = true;
                        boar.HitPoint = HP;
                        boar.isMove = false;
                        boar.GetPrefab().transform.position = boar.StartPosition;
                        boar.GetMovingScript().RestoreState();
                        countBoarRevive--;
                    }
                }
            }

            // Saving moves the time baseline to now, so the same elapsed time is not counted again
            // on the next check.
            SaveState();
        }
    }

    /// <summary>
    /// Resets every boar: move script, hit points, finish point and attack flags; live boars set
    /// off again, then the player's movement and camera are unlocked.
    /// </summary>
    public void Restore()
    {
        foreach (BoarContainer boar in boarList)
        {
            boar.GetMovingScript().RestoreState();
            boar.HitPoint = HP;
            boar.GetFinishPosition();
            boar.IsAttackPersonage = false;
            boar.isSeeHunter = false;
            if (boar.IsAlive)
            {
                boar.MoveToFinish();
            }
        }

        moveController.IsDead = false;
        fpCamera.IsDead = false;
    }

    /// <summary>
    /// Turns the camera by the given rotation and locks player movement.
    /// </summary>
    public void KillPersonage(Quaternion rotation) {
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
    /// The same reaction as in StartMove, but centred on the given point with radius
    /// distanceNearHit; only the first matching boar reacts.
    /// </summary>
    public void RunAfterFear(Vector3 position)
    {
        foreach (BoarContainer boar in boarList)
        {
            if (Vector3.Distance(position, boar.GetPrefab().transform.position) < distanceNearHit && !boar.isSeeHunter && boar.IsAlive)
            {
                if (Random.Range(0, 100) > 70)
                {
                    Debug.Log("boar attack " + boar.HitPoint + " is alive " + boar.IsAlive);
                    boar.IsAttackPersonage = true;
                    boar.MoveToFinish(player.transform.position - new Vector3(0, 3.5f, 0) + (player.transform.position - new Vector3(0, 3.5f, 0) - boar.GetPrefab().transform.position).normalized * 10);
                }

                boar.GetMovingScript().Run();
                break;
            }
        }
    }
}
