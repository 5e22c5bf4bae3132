/*
 * Spawns four boar targets and schedules their runs from an external clock. Start builds one
 * container and prefab instance per marker pair, and StartGame arms the spawner. On the first
 * armed call, StartMove gives each boar a random start time; on every call it launches boars whose
 * time has passed and relaunches dead ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetBoarSpawnScrit : MonoBehaviour
{
    [SerializeField] GameObject targetPrefab;
    public WeaponScopedController weaponController;

    private List<TargetBoarContainer> targetList;
    private TargetBoarContainer target;
    private GameObject obj;

    private long time;

    private bool start;
    private bool onStart;

    private int secondSpawn;
    private int timeSpawn;

    private int targetCount = 4;

    void Start()
    {
        targetList = new List<TargetBoarContainer>();
        for (int i = 0; i < targetCount; i++)
        {
            // Children 0 to 7 must be marker pairs: child 2i is boar i's start and child 2i+1 its
            // finish.
            target = new TargetBoarContainer(transform.GetChild(i * 2).transform.position, transform.GetChild(i * 2 + 1).transform.position);
            
            obj = Instantiate(targetPrefab, target.StartPosition, UnityEngine.Quaternion.identity, transform);
            (obj.GetComponent(typeof(MoveTargetBoarScript)) as MoveTargetBoarScript).SetSpawnScript(this);
            target.MoveScript = (obj.GetComponent(typeof(MoveTargetBoarScript)) as MoveTargetBoarScript);
            target.SetPrefab(obj);

            targetList.Add(target);
        }
        onStart = true;
    }

    public void StartGame(long time)
    {
        this.time = time;
        start = true;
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

    public void StartMove(long time)
    {
        if (onStart && start)
        {
            foreach (TargetBoarContainer current in targetList)
            {
                // Integer Random.Range excludes 20, so each boar is due 1 to 19 units later. For
                // example, at time 100 an offset of 7 gives 107, and the boar launches on the call
                // with time 108.
                current.TimeStartMoving = time + UnityEngine.Random.Range(1,20);            
            }
            onStart = false;
        }


        this.time = time;
        if (start)
        {                       
            foreach (TargetBoarContainer current in targetList)
            {
                current.GetMovingScript().Time = time;
                if (current.TimeStartMoving < time && !current.IsMove && !current.IsDead)
                {
                    current.GetPrefab().SetActive(true);
                    current.MoveToFinish();
                    current.TimeStartMoving = time;
                }
                // A dead boar is sent to its finish again once more than TimeResp has passed since
                // TimeDeath.
                if (current.TimeDeath + current.TimeResp < time && current.IsDead)
                {
                    current.MoveToFinish();
                }
            }
        }
    }
}
