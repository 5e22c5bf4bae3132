using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CalfSpawnScript : MonoBehaviour, ISpawnScript
{
    [SerializeField] private GameObject сalfPrefab;
    [SerializeField] private GameObject player;
    [SerializeField] private FPCamera fpCamera;
    [SerializeField] private MoveController moveController;
    public WeaponScopedController weaponController;
    List<CalfContainer> сalfList;
    CalfContainer сalf;
    GameObject obj;
    private long time;
    private bool start;
    public int countSpawnPoint = 10;
    public int сalfCount = 5;
    public int timeSpawn = 180;
    public int distanceStandart = 30;
    public int distanceIncreaceFear = 150;
    public int distanceNearHit = 50;

    public GameObject numberDecimal, numberHunderet;
    public Material[] mats;

    private int secondSpawn;
    private bool isRestoreState;
    private bool isSaveState;
    private bool killFirsсalf;
    
    void Start()
    {
        distanceWorked = distanceStandart;
        sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        AddPosition();
        
        if (!PlayerPrefs.HasKey(Global.PARAMETER_CALF_COUNT_SECOND + sceneName))
        {
            сalfList = new List<CalfContainer>();
            for (int i = 0; i < сalfCount; i++)
            {
                сalf = new CalfContainer(true, 0, 0, 15, 90, positionPoint);
                obj = Instantiate(сalfPrefab, сalf.StartPosition, Quaternion.identity);
                (obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetSpawnScript(this);
                (obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetPlayer(player);
                сalf.MoveScript = obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript;
                сalf.SetPrefab(obj);
                сalfList.Add(сalf);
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
            positionPoint.Add((this.transform.GetChild(2).transform.GetChild(i).transform.position));
        }
    }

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

    public void StartMove(long time)
    {
        this.time = time;
        if (start)
        {
            foreach (CalfContainer сalf in сalfList)
            {
                сalf.GetMovingScript().Time = time;
                if ((сalf.TimeStartMoving < time) && (!сalf.isMove) && (сalf.IsAlive))
                {
                    сalf.GetPrefab().SetActive(true);
                    сalf.MoveToFinish();
                    сalf.TimeStartMoving = time;
                }
                if (сalf.TimeDeath + 20 < time && !сalf.IsAlive)
                {
                    сalf.GetPrefab().SetActive(false);
                }
            }
            if ((CountAliveсalf() < сalfCount))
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
                    foreach (CalfContainer сalf in сalfList)
                    {
                        if (!сalf.IsAlive && !сalf.GetPrefab().activeSelf)
                        {
                            сalf.IsAlive = true;
                            сalf.HitPoint = 200;
                            сalf.isMove = false;
                            сalf.GetPrefab().transform.position = сalf.StartPosition;
                            this.secondSpawn = 0;
                            сalf.GetMovingScript().RestoreState();
                            break;
                        }
                    }
                }
            }
            foreach (CalfContainer сalf in сalfList)
            {
                if (Vector3.Distance(player.transform.position, сalf.GetPrefab().transform.position) < distanceWorked && !сalf.isSeeHunter && сalf.IsAlive)
                {
                    сalf.GetMovingScript().Run();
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

    public int CountAliveсalf()
    {
        int result = 0;
        foreach (CalfContainer сalf in сalfList)
        {
            if (сalf.IsAlive)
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

    public void Death()
    {
        isSaveState = false;
        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_CALF))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_CALF);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_CALF, 1);
        }
        if (CountAliveсalf() == 0)
        {
            Analytics.SendMessageKillAllCalf();
        }
    }

    private void SaveState()
    {
        isSaveState = true;
        PlayerPrefs.SetInt(Global.PARAMETER_CALF_COUNT_LIVE_CALF + sceneName, CountAliveсalf());
        PlayerPrefs.SetInt(Global.PARAMETER_CALF_TIME + sceneName, (int)time);
        PlayerPrefs.SetInt(Global.PARAMETER_CALF_COUNT_SECOND + sceneName, secondSpawn);
        isRestoreState = false;
    }

    private void RestoreState()
    {
        if (PlayerPrefs.HasKey(Global.PARAMETER_CALF_COUNT_SECOND + sceneName))
        {
            isRestoreState = true;
            int lastTime = PlayerPrefs.GetInt(Global.PARAMETER_CALF_TIME + sceneName);
            int lastSpawnCalf = PlayerPrefs.GetInt(Global.PARAMETER_CALF_COUNT_LIVE_CALF + sceneName);
            int generation = Mathf.FloorToInt((time - lastTime) / timeSpawn);

            if (сalfCount != lastSpawnCalf)
            {
                lastSpawnCalf += generation;
                long tmpTime = time - lastTime - timeSpawn * generation;
                if ((secondSpawn + tmpTime) > timeSpawn)
                {
                    lastSpawnCalf++;
                    secondSpawn = (int)(secondSpawn + tmpTime - timeSpawn);
                }
            }
            

            if (сalfList == null)
            {
                сalfList = new List<CalfContainer>();
                for (int i = 0; i < сalfCount; i++)
                {
                    сalf = new CalfContainer(lastSpawnCalf > 0 ? (true) : (false), 0, 0, 15, 90, positionPoint);
                    obj = Instantiate(сalfPrefab, сalf.StartPosition, Quaternion.identity);
                    (obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetSpawnScript(this);
                    (obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript).SetPlayer(player);
                    сalf.MoveScript = obj.GetComponent(typeof(CalfMoveScript)) as CalfMoveScript;
                    сalf.SetPrefab(obj);
                    сalfList.Add(сalf);
                    lastSpawnCalf--;
                }
            }
            else
            {
                int countNewCalf = lastSpawnCalf - CountAliveсalf();
                foreach (CalfContainer сalf in сalfList)
                {
                     if (!сalf.IsAlive && countNewCalf > 0 && !сalf.GetPrefab().activeSelf)
                    {
                        сalf.IsAlive = true;
                        сalf.HitPoint = 200;
                        сalf.isMove = false;
                        сalf.GetPrefab().transform.position = сalf.StartPosition;
                        сalf.GetMovingScript().RestoreState();
                        countNewCalf--;
                    }
                }
            }

            SaveState();
        }
    }

    public void Restore()
    {
        foreach (CalfContainer сalf in сalfList)
        {
            сalf.GetMovingScript().RestoreState();
            сalf.HitPoint = 200;
            сalf.GetFinishPosition();
            сalf.IsAttackPersonage = false;
            сalf.isSeeHunter = false;
            if (сalf.IsAlive)
            {
                сalf.MoveToFinish();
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

    public void RunAfterFear(Vector3 position)
    {
        foreach (CalfContainer сalf in сalfList)
        {
            if (Vector3.Distance(position, сalf.GetPrefab().transform.position) < distanceNearHit && !сalf.isSeeHunter && сalf.IsAlive)
            {
                if (UnityEngine.Random.Range(0, 100) > 70)
                {
                    Debug.Log("сalf attack " + сalf.HitPoint + " is alive " + сalf.IsAlive);
                    сalf.IsAttackPersonage = true;
                    сalf.MoveToFinish(player.transform.position - new Vector3(0f, 3.5f, 0f) + (player.transform.position - new Vector3(0f, 3.5f, 0f) - сalf.GetPrefab().transform.position).normalized * 10);
                }
                сalf.GetMovingScript().Run();
                break;
            }
        }
    }
}
