/*
 * Runs the woodcock hunt in one scene: a stock of live birds refills over time, and a flock of one
 * or two flies in when none is active. The flock flees when the player comes near or a shot lands
 * close. StartGame must come first; it loads the stock, the last time and the banked time from
 * PlayerPrefs under keys ending in the scene name. StartFly is then called with the current time
 * each tick, and birds report kills through Death. Every save also refreshes the two-digit stock
 * display.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WoodcockSpawnScript : MonoBehaviour, ISpawnScript
{
    [SerializeField] GameObject birdPrefab;

    [SerializeField] GameObject player;

    public WeaponScopedController weaponController;

    public int birdCount = 15;

    public int timeSpawn = 240;

    public float distanceFearSeetDown = 20;

    public float distanceFearStandUp = 50;

    public int distanceIncreaceFear = 150;

    public int distanceNearHit = 50;

    public int distanceStart = 150;

    public GameObject numberDecimal;

    public GameObject numberHunderet;

    public Material[] mats;

    private List<GooseContainer> birdList = new List<GooseContainer>();

    private long time;

    private long timeNextFly;

    private bool start;

    private int secondSpawn;

    private int aliveBirdCount;

    private float distance;

    private bool isStandUp;

    /// <summary>
    /// Set once the flock has fled; proximity checks stop until AddBird sends a new flock.
    /// </summary>
    private bool isFlyAway;

    private string sceneName;

    public void StartGame(long time)
    {
        sceneName = SceneManager.GetActiveScene().name;
        aliveBirdCount = PlayerPrefs.GetInt(Global.PARAMETER_WOODCOCK_COUNT_LIVE_BIRD + sceneName, birdCount);
        secondSpawn = PlayerPrefs.GetInt(Global.PARAMETER_WOODCOCK_COUNT_SECOND + sceneName, 0);
        // With a saved time, the Respawn just below counts the time passed since the last save;
        // without one it counts nothing.
        this.time = PlayerPrefs.HasKey(Global.PARAMETER_WOODCOCK_TIME + sceneName) ? PlayerPrefs.GetInt(Global.PARAMETER_WOODCOCK_TIME + sceneName) : time;
        Respawn(time);
        SaveState();
        distance = isStandUp ? distanceFearStandUp : distanceFearSeetDown;
        timeNextFly = time + Random.Range(3, 10);
        start = true;
    }

    public void StartFly(long time)
    {
        if (!start)
        {
            return;
        }
        Respawn(time);

        // A shot bird stays active until more than 7 units after its death, so a new flock waits
        // until the last one is entirely inactive.
        if (CountActiveBird() == 0 && aliveBirdCount > 0 && time >= timeNextFly)
        {
            AddBird();
        }

        foreach (GooseContainer bird in birdList)
        {
            bird.FlyingScript.Time = time;
            if (!bird.IsAlive && bird.TimeDeath + 7 < time)
            {
                bird.Prefab.SetActive(false);
            }
        }

        if (!isFlyAway)
        {
            foreach (GooseContainer bird in birdList)
            {
                // A flight starts when the player is inside the fear radius or when a bird still
                // on the ground has passed its TimeStartFlying.
                if (bird.IsAlive && (Vector3.Distance(player.transform.position, bird.Prefab.transform.position) < distance || (!bird.IsFly && bird.TimeStartFlying < time)))
                {
                    FlyAway();
                    break;
                }
            }
        }

        // Resetting after the check makes a radius widened by ChangeFearDistance apply to one
        // check only.
        distance = isStandUp ? distanceFearStandUp : distanceFearSeetDown;
    }

    /// <summary>
    /// Banks the time passed while the stock is below birdCount and turns each full timeSpawn into
    /// one bird. With timeSpawn 240, a stock of 10, 100 banked and 500 passed, 600 is banked, the
    /// stock becomes 12 and 120 remains. Reaching birdCount clears the bank, and time passed at
    /// full stock is never banked.
    /// </summary>
    private void Respawn(long time)
    {
        int lastCount = aliveBirdCount;
        if (aliveBirdCount < birdCount && time > this.time)
        {
            secondSpawn += (int)(time - this.time);
            aliveBirdCount = Mathf.Min(birdCount, aliveBirdCount + secondSpawn / timeSpawn);
            secondSpawn = aliveBirdCount < birdCount ? secondSpawn % timeSpawn : 0;
        }
        this.time = time;
        if (aliveBirdCount != lastCount)
        {
            SaveState();
            Debug.Log("woodcock respawn: " + aliveBirdCount);
        }
    }

    private void AddBird()
    {
        foreach (GooseContainer bird in birdList)
        {
            Destroy(bird.Prefab);
        }
        birdList = new List<GooseContainer>();

        Vector3 direction = Quaternion.Euler(0, Random.Range(0, 360), 0) * Vector3.forward;
        // Random.Range(1, 3) gives 1 or 2, capped by the stock.
        int count = Mathf.Min(aliveBirdCount, Random.Range(1, 3));
        for (int i = 0; i < count; i++)
        {
            GooseContainer bird = new GooseContainer();
            bird.IsAlive = true;
            bird.HitPoint = 20;
            // Birds start distanceStart away in one random direction, 20 to 34 up, each next bird
            // shifted 4 on x and z. They land within -20..19 of the spawner, at its height.
            bird.StartPosition = transform.position + direction * distanceStart + new Vector3(i * 4, Random.Range(20, 35), i * 4);
            bird.FinishPosition = transform.position + new Vector3(Random.Range(-20, 20), 0, Random.Range(-20, 20));
            GameObject b = (GameObject)Instantiate(birdPrefab, bird.StartPosition, Quaternion.identity);
            BirdFlyingScript flyingScript = b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript;
            flyingScript.SetSpawnScript(this);
            flyingScript.setName("woodcock");
            flyingScript.Time = time;
            bird.Prefab = b;
            bird.FlyingScript = flyingScript;
            bird.FlyToFinish();
            birdList.Add(bird);
        }
        isFlyAway = false;
        timeNextFly = time + Random.Range(20, 40);
    }

    private int CountActiveBird()
    {
        int result = 0;
        foreach (GooseContainer bird in birdList)
        {
            if (bird.Prefab.activeSelf)
            {
                result++;
            }
        }
        return result;
    }

    private void FlyAway()
    {
        foreach (GooseContainer bird in birdList)
        {
            if (bird.IsAlive && bird.Prefab.activeSelf)
            {
                bird.AbortFly();
            }
        }
        isFlyAway = true;
    }

    /// <summary>
    /// Standing uses distanceFearStandUp and scopes the weapon; sitting uses distanceFearSeetDown
    /// and unscopes.
    /// </summary>
    public void StandUp(bool value)
    {
        isStandUp = value;
        distance = value ? distanceFearStandUp : distanceFearSeetDown;
        if (value)
        {
            weaponController.Scoped();
        }
        else
        {
            weaponController.Unscoped();
        }
    }

    private void CountAliveBird()
    {
        // Splits the stock into tens and ones for the two digit objects: 15 gives 1 and 5, and 7
        // gives 0 and 7 with numberDecimal hidden. mats must hold at least ten materials.
        int numDec = Mathf.FloorToInt(aliveBirdCount / 10) % 10;
        int numHunder = aliveBirdCount % 10;
        numberDecimal.SetActive(numDec != 0);
        numberDecimal.GetComponent<Renderer>().material = mats[numDec];
        numberHunderet.GetComponent<Renderer>().material = mats[numHunder];
    }

    public void Death()
    {
        aliveBirdCount--;
        if (!isFlyAway)
        {
            FlyAway();
        }
        SaveState();

        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_WOODCOCK))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_WOODCOCK);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_WOODCOCK, 1);
        }
        if (aliveBirdCount == 0)
        {
            Analytics.SendMessageKillAllWoodcock();
        }
    }

    /// <summary>
    /// The tag is ignored; both overloads count one kill.
    /// </summary>
    public void Death(int tag)
    {
        Death();
    }

    private void SaveState()
    {
        PlayerPrefs.SetInt(Global.PARAMETER_WOODCOCK_COUNT_LIVE_BIRD + sceneName, aliveBirdCount);
        PlayerPrefs.SetInt(Global.PARAMETER_WOODCOCK_TIME + sceneName, (int)time);
        PlayerPrefs.SetInt(Global.PARAMETER_WOODCOCK_COUNT_SECOND + sceneName, secondSpawn);
        CountAliveBird();
    }

    /// <summary>
    /// The wider radius lasts until the end of the next StartFly.
    /// </summary>
    public void ChangeFearDistance()
    {
        distance = distanceIncreaceFear;
    }

    public void RunAfterFear(Vector3 position)
    {
        if (!isFlyAway)
        {
            foreach (GooseContainer bird in birdList)
            {
                if (bird.IsAlive && bird.Prefab.activeSelf && Vector3.Distance(position, bird.Prefab.transform.position) < distanceNearHit)
                {
                    FlyAway();
                    break;
                }
            }
        }
    }
}
