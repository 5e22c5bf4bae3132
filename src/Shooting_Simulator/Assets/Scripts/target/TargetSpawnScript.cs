/*
 * Spawns one moving target under this object and restarts it on a schedule. Start reads the
 * positions of the first four children, builds a TargetContainer from them and instantiates the
 * prefab at its start position. It wires the prefab's MoveTargetScript to both this spawner and
 * the container. Nothing moves until StartGame. After that, each StartMove tick passes the time to
 * the mover and launches a target whose start time has passed; after a death it waits TimeResp
 * before sending the target off again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetSpawnScript : MonoBehaviour
{
    [SerializeField] GameObject targetPrefab;
    public WeaponScopedController weaponController;

    private List<TargetContainer> targetList;
    private TargetContainer target;
    private GameObject obj;

    private ArrayList positions;

    private long time;

    private bool start;

    private int positionCount = 4;
    private int targetCount = 1;

    void Start()
    {
        positions = new ArrayList();
        // The object needs at least positionCount children; GetChild throws for a missing one.
        for (int i = 0; i < positionCount; i++)
        {
            positions.Add(transform.GetChild(i).transform.position);
        }

        targetList = new List<TargetContainer>();
        for (int i = 0; i < targetCount; i++)
        {
            target = new TargetContainer(positions);

            obj = Instantiate(targetPrefab, target.StartPosition(), Quaternion.identity, transform);
            (obj.GetComponent(typeof(MoveTargetScript)) as MoveTargetScript).SetSpawnScript(this);
            target.MoveScript = (obj.GetComponent(typeof(MoveTargetScript)) as MoveTargetScript);
            target.SetPrefab(obj);

            targetList.Add(target);
        }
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
        this.time = time;
        if (start)
        {
            foreach (TargetContainer current in targetList)
            {
                current.GetMovingScript().Time = time;
                // The comparison is strict, so a target due at time t is launched on the first
                // tick after t.
                if (current.TimeStartMoving < time && !current.IsMove && !current.IsDead)
                {
                    current.GetPrefab().SetActive(true);
                    current.MoveToFinish();
                    current.TimeStartMoving = time;
                }
                if (current.TimeDeath + current.TimeResp < time && current.IsDead)
                {
                    Debug.Log("target up " + current.StartPosition());
                    current.GetPrefab().GetComponent<Rigidbody>().velocity = Vector3.zero;
                    current.MoveToFinish();
                }
            }
        }
    }
}
