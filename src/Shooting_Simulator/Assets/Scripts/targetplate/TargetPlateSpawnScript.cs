/*
 * Launches four plates from the positions of the first four children and keeps relaunching them.
 * Start creates each plate's container and a hidden prefab, and StartGame arms the spawner. On the
 * first StartMove after that, each plate gets a random first launch time. Every later tick
 * launches plates whose time has passed and hides those flying longer than timeFly, which rests
 * them for the container's respawn delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetPlateSpawnScript : MonoBehaviour
{
    [SerializeField] GameObject targetPrefab;
    public WeaponScopedController weaponController;

    private List<TargetPlateContaimer> targetList;
    private TargetPlateContaimer target;
    private GameObject obj;

    private long time;

    private bool start;
    private bool onStart;

    private int targetCount = 4;
    private int timeFly = 10;

    void Start()
    {
        targetList = new List<TargetPlateContaimer>();
        for (int i = 0; i < targetCount; i++)
        {
            target = new TargetPlateContaimer(transform.GetChild(i).transform.position);

            obj = Instantiate(targetPrefab, target.StartPosition, Quaternion.identity, transform);
            (obj.GetComponent(typeof(MoveTargetPlateScript)) as MoveTargetPlateScript).SetSpawnScript(this);
            target.MoveScript = (obj.GetComponent(typeof(MoveTargetPlateScript)) as MoveTargetPlateScript);
            target.SetPrefab(obj);
            obj.SetActive(false);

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
            foreach (TargetPlateContaimer current in targetList)
            {
                // Integer Random.Range excludes 10, so the first launches fall 1 to 9 units from
                // now.
                current.TimeStartMoving = time + UnityEngine.Random.Range(1, 10);
            }
            onStart = false;
        }

        this.time = time;
        if (start)
        {
            foreach (TargetPlateContaimer current in targetList)
            {
                current.GetMovingScript().Time = time;
                if (current.TimeStartMoving < time && !current.IsMove)
                {
                    Debug.Log("plate start " + current.StartPosition);
                    current.GetPrefab().SetActive(true);
                    current.MoveToFinish();
                    // The launch time is kept here so the check below can end the flight. Launched
                    // at 100, a plate is hidden on the first tick after 110, say 111. FinishMove
                    // then sets 116, and with one tick per unit it launches again at 117.
                    current.TimeStartMoving = time;
                }
                if (current.TimeStartMoving + timeFly < time && current.IsMove)
                {
                    current.GetPrefab().SetActive(false);
                    current.FinishMove(time);
                }
            }
        }
    }
}
