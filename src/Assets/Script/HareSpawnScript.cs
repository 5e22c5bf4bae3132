/*
 * Manages a fixed pool of hare objects: spawning them at child spawn points, moving them over a
 * caller-supplied time, reviving dead ones after a countdown, and scaring them into running when
 * the player comes near. StartGame must run before StartMove does anything. StartMove is then
 * called repeatedly with the current time. The alive count, elapsed time and respawn counter are
 * persisted per scene in PlayerPrefs. RestoreState uses them to catch up on respawns that fell due
 * while the scene was not running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HareSpawnScript : MonoBehaviour, ISpawnScript
{
    /// <summary>
    /// Number of spawn positions read from the children of this object's third child.
    /// </summary>
    public int countSpawnPoint = 10;
    public int hareCount = 9;
    /// <summary>
    /// Length of the respawn countdown, counted in StartMove calls while fewer than hareCount hares
    /// are alive.
    /// </summary>
    public int timeSpawn = 300;
    public int distanceStandart = 40;
    /// <summary>
    /// Player distance that triggers running, applied only for the single StartMove pass after
    /// ChangeFearDistance.
    /// </summary>
    public int distanceIncreaceFear = 150;
    public int distanceNearHit = 50;

    [SerializeField]
    GameObject harePrefab;

    [SerializeField]
    GameObject player;

    public WeaponScopedController weaponController;

    List<HareContainer> hareList;

    HareContainer hare;

    GameObject obj = null;

    long time;

    bool start;

    public GameObject numberDecimal;
    public GameObject numberHunderet;

    public Material[] mats;

    int secondSpawn;
    bool isRestoreState = false;
    bool isSaveState = false;

    bool killFirsHare = false;

    int distanceWorked = 0;

    /// <summary>
    /// Spawn positions handed to every HareContainer; rebuilt on each AddPosition call.
    /// </summary>
    ArrayList positionPoint;

    string sceneName;

    private void AddPosition()
    {
        positionPoint = new ArrayList();
        for (int i = 0; i < countSpawnPoint; i++)
        {
            // Throws if the third child has fewer than countSpawnPoint children.
            positionPoint.Add(this.transform.GetChild(2).GetChild(i).transform.position);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        distanceWorked = distanceStandart;
        sceneName = SceneManager.GetActiveScene().name;
        AddPosition();
        // With a saved counter present, the pool is not built here; RestoreState builds it from
        // the saved alive count during StartGame.
        if (!PlayerPrefs.HasKey(Global.PARAMETER_HARE_COUNT_SECOND + sceneName))
        {
            hareList = new List<HareContainer>();
            for (int i = 0; i < hareCount; i++)
            {
                hare = new HareContainer(true, 0, 0, 15, 90, positionPoint);
                obj = Instantiate(harePrefab, hare.StartPosition, Quaternion.identity);
                (obj.GetComponent(typeof(BeastMoveScript)) as BeastMoveScript).SetSpawnScript(this);
                hare.MoveScript = obj.GetComponent(typeof(BeastMoveScript)) as BeastMoveScript;
                hare.SetPrefab(obj);
                hareList.Add(hare);
            }
            secondSpawn = 0;
        }
    }

    public void StartGame(long time)
    {
        sceneName = SceneManager.GetActiveScene().name;
        AddPosition();
        this.time = time;
        if (PlayerPrefs.HasKey(Global.PARAMETER_HARE_COUNT_SECOND + sceneName))
        {
            secondSpawn = PlayerPrefs.GetInt(Global.PARAMETER_HARE_COUNT_SECOND + sceneName);
            RestoreState();
        }
        start = true;
    }

    public void StartMove(long time)
    {
        this.time = time;
        // start stays false until StartGame, so earlier calls only record the time.
        if (start)
        {
            foreach (HareContainer hare in hareList)
            {
                hare.GetMovingScript().Time = time;
                if (hare.TimeStartMoving < time && !hare.isMove && hare.IsAlive)
                {
                    hare.GetPrefab().SetActive(true);
                    hare.MoveToFinish();
                    hare.TimeStartMoving = time;
                }

                // A dead hare stays visible until more than 4 time units after TimeDeath, then is
                // hidden so it can be revived.
                if (hare.TimeDeath + 4 < time && !hare.IsAlive)
                {
                    hare.GetPrefab().SetActive(false);
                }
            }

            // CountAliveHare also refreshes the two digit displays on every pass.
            if (CountAliveHare() < hareCount)
            {
                // State is saved once per death; Death clears isSaveState so the next pass saves
                // again.
                if (!isSaveState)
                {
                    SaveState();
                }

                secondSpawn++;

                // Every third counted step re-applies the saved state, reviving hares whose
                // respawn time passed since the last save.
                if (secondSpawn % 3 == 0)
                {
                    RestoreState();
                }

                // At most one hidden dead hare is revived per expiry because of the break; the
                // counter resets only when one is actually revived.
                if (secondSpawn >= timeSpawn)
                {
                    foreach (HareContainer hare in hareList)
                    {
                        if (!hare.IsAlive && !hare.GetPrefab().activeSelf)
                        {
                            hare.IsAlive = true;
                            hare.isMove = false;
                            hare.GetPrefab().transform.position = hare.StartPosition;
                            secondSpawn = 0;
                            break;
                        }
                    }
                }
            }

            foreach (HareContainer hare in hareList)
            {
                if (Vector3.Distance(player.transform.position, hare.GetPrefab().transform.position) < distanceWorked && !hare.IsRun && hare.IsAlive)
                {
                    hare.GetMovingScript().Run();
                    hare.IsRun = true;
                }
            }

            // Restores the normal trigger distance, so a fear widening lasts one pass.
            distanceWorked = distanceStandart;
        }
    }

    public void StandUp(bool value)
    {
        if (value)
            weaponController.Scoped();
        else
            weaponController.Unscoped();
    }

    public int CountAliveHare()
    {
        int countAliveHare = 0;
        foreach (HareContainer hare in hareList)
        {
            if (hare.IsAlive)
                countAliveHare++;
        }

        // Splits the count into tens and units, e.g. 12 alive gives 1 and 2; mats must hold at
        // least 10 materials.
        int decminals = Mathf.FloorToInt(countAliveHare / 10) % 10;
        int singls = countAliveHare % 10;

        if (decminals == 0)
        {
            numberDecimal.SetActive(false);
        }
        else
        {
            numberDecimal.SetActive(true);
        }

        numberDecimal.GetComponent<Renderer>().material = mats[decminals];
        numberHunderet.GetComponent<Renderer>().material = mats[singls];
        return countAliveHare;
    }

    public void Death()
    {
        isSaveState = false;
        // The first-kill analytics event is sent only once, guarded by a PlayerPrefs flag.
        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_HARE))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_HARE);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_HARE, 1);
        }

        if(CountAliveHare() == 0)
        {
            Analytics.SendMessageKillAllHare();
        }
    }

    void SaveState()
    {
        isSaveState = true;
        PlayerPrefs.SetInt(Global.PARAMETER_HARE_COUNT_LIVE_HARE + sceneName, CountAliveHare());
        PlayerPrefs.SetInt(Global.PARAMETER_HARE_TIME + sceneName, (int)time);
        PlayerPrefs.SetInt(Global.PARAMETER_HARE_COUNT_SECOND + sceneName, secondSpawn);
        isRestoreState = false;
    }

    void RestoreState()
    {
        if (PlayerPrefs.HasKey(Global.PARAMETER_HARE_COUNT_SECOND + sceneName))
        {
            isRestoreState = true;

            int tempTime = PlayerPrefs.GetInt(Global.PARAMETER_HARE_TIME + sceneName);
            int liveHare = PlayerPrefs.GetInt(Global.PARAMETER_HARE_COUNT_LIVE_HARE + sceneName);

            // Whole respawn periods elapsed since the save. For example, time 1000, saved 350 and
            // timeSpawn 300 give 650/300 = 2, so 2 more hares count as alive.
            int tempSpawn = Mathf.FloorToInt((time - tempTime) / (timeSpawn));

            if (hareCount != liveHare)
            {
                liveHare += tempSpawn;

                // Leftover units, 650 - 600 = 50 here. If they push the current counter past
                // timeSpawn, one more hare counts as alive and the counter keeps the excess.
                long tempS = (time - tempTime) - (timeSpawn * tempSpawn);

                if (secondSpawn + tempS > timeSpawn)
                {
                    liveHare++;
                    secondSpawn = (int)(secondSpawn + tempS - timeSpawn);
                }
            }

            // The pool is null only when Start skipped building it. The first liveHare hares are
            // created alive and the rest dead.
            if (hareList == null)
            {
                hareList = new List<HareContainer>();
                for (int i = 0; i < hareCount; i++)
                {
                    hare = new HareContainer(liveHare > 0, 0, 0, 15, 90, positionPoint);
                    obj = Instantiate(harePrefab, hare.StartPosition, Quaternion.identity);
                    (obj.GetComponent(typeof(BeastMoveScript)) as BeastMoveScript).SetSpawnScript(this);
                    hare.MoveScript = obj.GetComponent(typeof(BeastMoveScript)) as BeastMoveScript;
                    hare.SetPrefab(obj);
                    hareList.Add(hare);
                    liveHare--;
                }
            }
            else
            {
                // Revives only as many dead, already hidden hares as the restored count exceeds
                // the current one; a negative difference revives none.
                int differenceHare = liveHare - CountAliveHare();

                foreach (HareContainer tempHare in hareList)
                {
                    if (!tempHare.IsAlive && differenceHare > 0 && !tempHare.GetPrefab().activeSelf)
                    {
                        tempHare.IsAlive = true;
                        tempHare.isMove = false;
                        tempHare.GetPrefab().transform.position = tempHare.StartPosition;
                        differenceHare--;
                    }
                }
            }

            // Saving here stores the current time, so the next restore measures elapsed time from
            // now and the same periods are not counted twice.
            SaveState();
        }
    }

    /// <summary>
    /// This overload has an empty body and does nothing.
    /// </summary>
    public void Death(int tag)
    {
    }

    public void ChangeFearDistance()
    {
        distanceWorked = distanceIncreaceFear;
    }

    /// <summary>
    /// Makes every alive hare that is not already running and lies within distanceNearHit of the
    /// given point start running.
    /// </summary>
    public void RunAfterFear(Vector3 position)
    {
        foreach (HareContainer hare in hareList)
        {
            if (Vector3.Distance(position, hare.GetPrefab().transform.position) < distanceNearHit && !hare.IsRun && hare.IsAlive)
            {
                hare.GetMovingScript().Run();
                hare.IsRun = true;
            }
        }
    }
}
