/*
 * Keeps a herd of calves in the active scene. It builds one CalfContainer and prefab instance per
 * calf on spawn points taken from its own children, runs them on each clock tick, revives dead
 * ones on a counter and shows the live count on two digit objects. Live count, clock and respawn
 * counter are kept in PlayerPrefs under keys ending in the scene name, so a later session can make
 * up for time away. Start builds a fresh herd only when no saved counter exists; otherwise
 * StartGame rebuilds it, and StartMove does nothing until StartGame has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CalfSpawnScript : MonoBehaviour, ISpawnScript
{
    [SerializeField] private GameObject calfPrefab;
    [SerializeField] private GameObject player;
    [SerializeField] private FPCamera fpCamera;
    [SerializeField] private MoveController moveController;
    public WeaponScopedController weaponController;
    /// <summary>
    /// One entry per calf; list order decides which calf is revived or startled first.
    /// </summary>
    List<CalfContainer> calfList;
    CalfContainer calf;
    GameObject obj;
    private long time;
    private bool start;
    /// <summary>
    /// Number of spawn points read by AddPosition; the third child needs at least this many
    /// children.
    /// </summary>
    public int countSpawnPoint = 10;
    public int calfCount = 5;
    /// <summary>
    /// Respawn counter ticks between revivals, also the length of one catch-up generation in
    /// RestoreState.
    /// </summary>
    public int timeSpawn = 180;
    /// <summary>
    /// Distances in world units: fear radius around the player, the widened radius after
    /// ChangeFearDistance, and the reaction radius around a point in RunAfterFear.
    /// </summary>
    public int distanceStandart = 30;
    public int distanceIncreaceFear = 150;
    public int distanceNearHit = 50;

    public GameObject numberDecimal, numberHunderet;
    /// <summary>
    /// Digit materials indexed by digit value, so at least ten entries are needed.
    /// </summary>
    public Material[] mats;

    /// <summary>
    /// Ticks counted while the herd is short of calves; reaching timeSpawn revives one.
    /// </summary>
    private int secondSpawn;
    private bool isRestoreState;
    /// <summary>
    /// Set once the short herd has been saved; Death clears it so the next tick saves again.
    /// </summary>
    private bool isSaveState;
    private bool killFirsCalf;
    
    void Start()
    {
        distanceWorked = distanceStandart;
        sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        AddPosition();
        
        // A saved counter means StartGame rebuilds the herd from PlayerPrefs instead.
        if (!PlayerPrefs.HasKey(Global.PARAMETER_CALF_COUNT_SECOND + sceneName))
        {
            calfList = new List<CalfContainer>();
            for (int i = 0; i < calfCount; i++)
            {
                calf = new CalfContainer(true, 0, 0, 15, 90, positionPoint);
                obj = Instantiate(calfPrefab, calf.StartPosition, Quaternion.identity);
                (obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetSpawnScript(this);
                (obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetPlayer(player);
                calf.MoveScript = obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript;
                calf.SetPrefab(obj);
                calfList.Add(calf);
            }
            secondSpawn = 0;
        }
    }

    private System.Collections.ArrayList positionPoint;

    private void AddPosition()
    {
        positionPoint = new System.Collections.ArrayList();
        for (int i = 0; i < countSpawnPoint; i++)
        {
            // Spawn points are the children of this object's third child, read in order.
            positionPoint.Add((this.transform.GetChild(2).transform.GetChild(i).transform.position));
        }
    }

    /// <summary>
    /// Sets the clock and, when this scene has saved data, loads the respawn counter and restores
    /// the herd before enabling ticks.
    /// </summary>
    public void StartGame(long time)
    {
        sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        AddPosition();
        this.time = time;
        if (PlayerPrefs.HasKey(Global.PARAMETER_CALF_COUNT_SECOND + sceneName))
        {
            secondSpawn = PlayerPrefs.GetInt(Global.PARAMETER_CALF_COUNT_SECOND + sceneName);
            RestoreState();
        }
        start = true;
    }

    private int distanceWorked;
    private string sceneName;

    /// <summary>
    /// One clock tick. Idle living calves start a new leg once their last start time is behind the
    /// clock, and dead calves are hidden 20 ticks after death.
    /// </summary>
    public void StartMove(long time)
    {
        this.time = time;
        if (start)
        {
            foreach (CalfContainer calf in calfList)
            {
                calf.GetMovingScript().Time = time;
                if ((calf.TimeStartMoving < time) && (!calf.isMove) && (calf.IsAlive))
                {
                    calf.GetPrefab().SetActive(true);
                    calf.MoveToFinish();
                    calf.TimeStartMoving = time;
                }
                if (calf.TimeDeath + 20 < time && !calf.IsAlive)
                {
                    calf.GetPrefab().SetActive(false);
                }
            }
            // While short of calves it saves once and advances the counter, and every third tick
            // it re-runs RestoreState to apply catch-up. At timeSpawn it revives the first dead,
            // hidden calf; if none is hidden yet the counter keeps rising.
            if ((CountAliveCalf() < calfCount))
            {
                if (!isSaveState)
                {
                    SaveState();
                }

                this.secondSpawn++;
                if (this.secondSpawn % 3 == 0)
                {
                    RestoreState();
                }
                if (this.secondSpawn >= timeSpawn)
                {
                    foreach (CalfContainer calf in calfList)
                    {
                        if (!calf.IsAlive && !calf.GetPrefab().activeSelf)
                        {
                            calf.IsAlive = true;
                            calf.HitPoint = CalfContainer.maxHitPoint;
                            calf.isMove = false;
                            calf.GetPrefab().transform.position = calf.StartPosition;
                            this.secondSpawn = 0;
                            calf.GetMovingScript().RestoreState();
                            break;
                        }
                    }
                }
            }
            // Only the first calf found inside the fear radius runs this tick; the radius then
            // resets, so ChangeFearDistance lasts one tick.
            foreach (CalfContainer calf in calfList)
            {
                if (Vector3.Distance(player.transform.position, calf.GetPrefab().transform.position) < distanceWorked && !calf.isSeeHunter && calf.IsAlive)
                {
                    calf.GetMovingScript().Run();
                    break;
                }
            }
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
    /// Counts living calves and updates the display as a side effect: 12 gives tens digit 1 and
    /// units 2, while 5 hides the tens object and shows 5. Above 99 only the last two digits show.
    /// </summary>
    public int CountAliveCalf()
    {
        int result = 0;
        foreach (CalfContainer calf in calfList)
        {
            if (calf.IsAlive)
            {
                result++;
            }
        }

        int tmpDecimal = Mathf.FloorToInt(result/10)%10;
        int tmpHunderet = result % 10;
        if (tmpDecimal == 0)
        {
            numberDecimal.SetActive(false);
        }
        else
        {
            numberDecimal.SetActive(true);
        }
        numberDecimal.GetComponent<Renderer>().material = mats[tmpDecimal];
        numberHunderet.GetComponent<Renderer>().material = mats[tmpHunderet];
        return result;
    }

    /// <summary>
    /// Clears isSaveState so the shortened herd is saved next tick, and sends a first-kill event
    /// once, guarded by a PlayerPrefs flag. It reports separately when no calf is alive.
    /// </summary>
    public void Death()
    {
        isSaveState = false;
        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_CALF))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_CALF);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_CALF, 1);
        }
        if (CountAliveCalf() == 0)
        {
            Analytics.SendMessageKillAllCalf();
        }
    }

    private void SaveState()
    {
        isSaveState = true;
        PlayerPrefs.SetInt(Global.PARAMETER_CALF_COUNT_LIVE_CALF + sceneName, CountAliveCalf());
        // The clock is stored as int, so the long value is cast down.
        PlayerPrefs.SetInt(Global.PARAMETER_CALF_TIME + sceneName, (int)time);
        PlayerPrefs.SetInt(Global.PARAMETER_CALF_COUNT_SECOND + sceneName, secondSpawn);
        isRestoreState = false;
    }

    /// <summary>
    /// Works out how many calves should live after the time since the last save. With time 500,
    /// saved time 100 and timeSpawn 180 there are 2 generations and 40 left over: a short herd
    /// gains 2, plus one if secondSpawn + 40 exceeds 180, and the excess becomes the counter. A
    /// full saved herd gets no catch-up.
    /// </summary>
    private void RestoreState()
    {
        if (PlayerPrefs.HasKey(Global.PARAMETER_CALF_COUNT_SECOND + sceneName))
        {
            isRestoreState = true;
            int lastTime = PlayerPrefs.GetInt(Global.PARAMETER_CALF_TIME + sceneName);
            int lastSpawnCalf = PlayerPrefs.GetInt(Global.PARAMETER_CALF_COUNT_LIVE_CALF + sceneName);
            int generation = Mathf.FloorToInt((time - lastTime) / timeSpawn);

            if (calfCount != lastSpawnCalf)
            {
                lastSpawnCalf += generation;
                long tmpTime = time - lastTime - timeSpawn * generation;
                if ((secondSpawn + tmpTime) > timeSpawn)
                {
                    lastSpawnCalf++;
                    secondSpawn = (int)(secondSpawn + tmpTime - timeSpawn);
                }
            }
            

            // Building here: the first lastSpawnCalf calves live and the rest start dead; with 3
            // of 5, calves 0 to 2 live.
            if (calfList == null)
            {
                calfList = new List<CalfContainer>();
                for (int i = 0; i < calfCount; i++)
                {
                    calf = new CalfContainer(lastSpawnCalf > 0, 0, 0, 15, 90, positionPoint);
                    obj = Instantiate(calfPrefab, calf.StartPosition, Quaternion.identity);
                    (obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetSpawnScript(this);
                    (obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetPlayer(player);
                    calf.MoveScript = obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript;
                    calf.SetPrefab(obj);
                    calfList.Add(calf);
                    lastSpawnCalf--;
                }
            }
            else
            {
                // Revives only as many dead, hidden calves as the restored count exceeds the live
                // count.
                int countNewCalf = lastSpawnCalf - CountAliveCalf();
                foreach (CalfContainer calf in calfList)
                {
                     if (!calf.IsAlive && countNewCalf > 0 && !calf.GetPrefab().activeSelf)
                    {
                        calf.IsAlive = true;
                        calf.HitPoint = CalfContainer.maxHitPoint;
                        calf.isMove = false;
                        calf.GetPrefab().transform.position = calf.StartPosition;
                        calf.GetMovingScript().RestoreState();
                        countNewCalf--;
                    }
                }
            }

            // Saving stamps the current time, so the next call measures elapsed time from here.
            SaveState();
        }
    }

    /// <summary>
    /// Undoes KillPersonage and resets the herd: every calf gets full hit points and a new finish,
    /// and living calves move again.
    /// </summary>
    public void Restore()
    {
        foreach (CalfContainer calf in calfList)
        {
            calf.GetMovingScript().RestoreState();
            calf.HitPoint = CalfContainer.maxHitPoint;
            calf.GetFinishPosition();
            calf.IsAttackPersonage = false;
            calf.isSeeHunter = false;
            if (calf.IsAlive)
            {
                calf.MoveToFinish();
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
    /// Reacts to a disturbance: the first living calf within distanceNearHit that hasn't seen the
    /// hunter runs. Random.Range(0, 100) &gt; 70 holds for 29 of 100 values, and then the calf is
    /// also sent to a point 3.5 below the player and 10 units past them on its line of approach.
    /// </summary>
    public void RunAfterFear(Vector3 position)
    {
        foreach (CalfContainer calf in calfList)
        {
            if (Vector3.Distance(position, calf.GetPrefab().transform.position) < distanceNearHit && !calf.isSeeHunter && calf.IsAlive)
            {
                if (UnityEngine.Random.Range(0, 100) > 70)
                {
                    Debug.Log("calf attack " + calf.HitPoint + " is alive " + calf.IsAlive);
                    calf.IsAttackPersonage = true;
                    calf.MoveToFinish(player.transform.position - new Vector3(0f, 3.5f, 0f) + (player.transform.position - new Vector3(0f, 3.5f, 0f) - calf.GetPrefab().transform.position).normalized * 10);
                }
                calf.GetMovingScript().Run();
                break;
            }
        }
    }
}
