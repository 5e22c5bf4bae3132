/*
 * Spawns and runs flocks of geese around this object's position. It also tracks how many geese are
 * alive, regenerates that count over time, and saves it per scene in PlayerPrefs. StartGame loads
 * the saved count. AddBird starts one of four delayed coroutines that place a head bird 150 units
 * out on one side, and AddFlock then builds a V of pairs behind it. StartFly is called with the
 * current time on each tick: it launches idle birds, hides dead ones, advances regeneration and
 * scatters the flock when something comes too close. The flags start, isFlyAway and flagAddBird
 * decide when a new flock may be spawned.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class GooseSpawnScript : MonoBehaviour, ISpawnScript
{



    [SerializeField] GameObject birdPrefab;

    [SerializeField] GameObject player;

	public WeaponScopedController weaponController;

	/// <summary>
	/// Starting live count when the scene has no saved count, and the cap that regeneration clamps
	/// to.
	/// </summary>
	public int birdCount = 39;

	/// <summary>
	/// Ticks of StartFly needed to regenerate one goose; RestoreState resets it to 120, overriding
	/// any Inspector value.
	/// </summary>
	public int timeSpawn = 120;

	/// <summary>
	/// Current fear radius around the player; Start and each active StartFly tick set it from the
	/// sit/stand distances, and ChangeFearDistance can raise it in between.
	/// </summary>
	private float distance = 70;

    public float distanceFearSeetDown = 25;

    public float distanceFearStandUp = 70;

	/// <summary>
	/// Birds of the current flock, head first; stays null until the first AddBird and is replaced,
	/// not cleared, for each new flock.
	/// </summary>
	private List<GooseContainer> birdList;

	/// <summary>
	/// Scratch slots reused by every spawn routine; they hold only the most recently created bird.
	/// </summary>
	private GooseContainer bird;

	private GameObject b;

	private long time;

	/// <summary>
	/// Set when the first flock is spawned; until then StartFly skips all bird handling and only
	/// runs the periodic restore.
	/// </summary>
	private bool start = false;

	public GameObject numberDecimal;

	public GameObject numberHunderet;

	public Sprite decoyWhite;

	public Sprite decoyGray;

	public Button decoyButton;

	/// <summary>
	/// Indexed 0 to 9 by CountAliveBird, so it needs at least ten materials.
	/// </summary>
	public Material[] mats;

	/// <summary>
	/// Ticks counted toward the next regenerated goose, running from 0 up to timeSpawn.
	/// </summary>
	private int secondSpawn;

	private int aliveBirdCount;

	/// <summary>
	/// Birds placed so far in the flock being built; spawning stops once it reaches aliveBirdCount.
	/// </summary>
	private int addingBirdCount;

	private string sceneName;

	private bool isRestoreState;

	/// <summary>
	/// Lets StartFly save once when regeneration begins; Death clears it so the next tick saves
	/// again.
	/// </summary>
	private bool isSaveState = false;

    private bool isSeetDown;

    private bool isFlyAway;

    /// <summary>
    /// Blocks AddBird while a flock is out; only FlyAway clears it.
    /// </summary>
    private bool flagAddBird;

	private bool killFirsGoose;

    public int distanceIncreaceFear = 150;

    public int distanceNearHit = 50;

    void Start()
	{
		sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        distance = distanceFearStandUp;
	}


	/// <summary>
	/// Loads the scene's saved live count, or birdCount when none is saved, and shows it. If a
	/// regeneration counter was saved, RestoreState catches up on the time since the last save
	/// before the count is shown again.
	/// </summary>
	public void StartGame(long time)
	{
		sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        aliveBirdCount = PlayerPrefs.HasKey(Global.PARAMETER_GOOSE_COUNT_LIVE_BIRD + sceneName) ? PlayerPrefs.GetInt(Global.PARAMETER_GOOSE_COUNT_LIVE_BIRD + sceneName) : birdCount; 
		this.time = time;
		CountAliveBird();
        if (PlayerPrefs.HasKey(Global.PARAMETER_GOOSE_COUNT_SECOND + sceneName))
        {
            secondSpawn = PlayerPrefs.GetInt(Global.PARAMETER_GOOSE_COUNT_SECOND + sceneName);
            RestoreState();
            CountAliveBird();
        }
		// White only when no bird of the current flock is active.
		decoyButton.image.sprite = CountActiveBird() == 0 ? decoyWhite : decoyGray;

	}


	/// <summary>
	/// Spawns a new flock only when geese remain and no flock is out; the decoy button goes gray in
	/// every case.
	/// </summary>
	public void AddBird()
	{
        decoyButton.image.sprite = decoyGray;

		if (GetAliveBirdCount() > 0 && !flagAddBird)
		{
			// Old flock objects are destroyed only once all of them are inactive; a still-visible
			// flock keeps its birds and no new one is spawned.
			if (birdList != null && CountActiveBird() == 0)
			{
				foreach (GooseContainer bird in birdList)
				{
					DestroyObject(bird.Prefab);
				}
			}

			if (CountActiveBird() == 0)
			{
				CountAliveBird();
				birdList = new List<GooseContainer>();
				addingBirdCount = 0;
				// The int overload excludes the upper bound, so this picks one of four approach
				// directions.
				switch (UnityEngine.Random.Range(0, 4))
				{
					case 0:
						StartCoroutine("AddBirdBack");
						break;
					case 1:
						StartCoroutine("AddBirdLeft");
						break;
					case 2:
						StartCoroutine("AddBirdCenter");
						break;
					case 3:
						StartCoroutine("AddBirdRight");
						break;
				};

	            start = true;
	            isFlyAway = false;
	            flagAddBird = true;
			}
		}



	}

	private int CountActiveBird()
	{
		if (birdList == null)
		{
			return 0;
		}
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

	private int GetAliveBirdCount()
	{
		return aliveBirdCount;
	}

	/// <summary>
	/// Waits 1 to 4 whole seconds, then places the head bird 150 units on the -x side at height 50
	/// to 79, with z within 50 of the spawner. It aims the bird at a point 10 above and 5 toward -z
	/// from the spawner, and AddFlock builds the rest.
	/// </summary>
	private IEnumerator AddBirdLeft()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(1, 5));
		float startPosX = this.transform.position.x - 150;
        float startPosY = UnityEngine.Random.Range(50, 80);
		float startPosZ = UnityEngine.Random.Range(this.transform.position.z - 50, this.transform.position.z + 50);
		// Spawns nothing once every live goose is already placed, for example when the count is 0.
		if (GetAliveBirdCount() - addingBirdCount > 0)
		{
			addingBirdCount++;
			//head
			bird = new GooseContainer();
			bird.StartPosition = new Vector3(startPosX, startPosY, startPosZ);
            bird.FinishPosition = transform.position + new Vector3(0, 10, -5);
            b = Instantiate(birdPrefab, bird.StartPosition, Quaternion.identity);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).SetSpawnScript(this);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).setName("goose");
            bird.Prefab = b;
            bird.FlyingScript = (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript);
			birdList.Add(bird);

			AddFlock(bird);

		}
	}
	/// <summary>
	/// Same as AddBirdLeft, but the head starts 150 units toward -z with x within 50 of the
	/// spawner.
	/// </summary>
	private IEnumerator AddBirdCenter()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(1, 5));
		float startPosX = UnityEngine.Random.Range(this.transform.position.x - 50, this.transform.position.x + 50);
        float startPosY = UnityEngine.Random.Range(50, 80);
		float startPosZ = this.transform.position.z - 150;
		if (GetAliveBirdCount() - addingBirdCount > 0)
		{
			addingBirdCount++;
			bird = new GooseContainer();
			bird.StartPosition = new Vector3(startPosX, startPosY, startPosZ);
            bird.FinishPosition = transform.position + new Vector3(0, 10, -5);
            b = Instantiate(birdPrefab, bird.StartPosition, Quaternion.identity);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).SetSpawnScript(this);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).setName("goose");
            bird.Prefab = b; 
            bird.FlyingScript = (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript);
			birdList.Add(bird);

			AddFlock(bird);

		}
	}
	/// <summary>
	/// Same as AddBirdLeft, but the head starts 150 units toward +x.
	/// </summary>
	private IEnumerator AddBirdRight()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(1, 5));
		float startPosX = this.transform.position.x + 150;
        float startPosY = UnityEngine.Random.Range(50, 80);
		float startPosZ = UnityEngine.Random.Range(this.transform.position.z - 50, this.transform.position.z + 50);
		if (GetAliveBirdCount() - addingBirdCount > 0)
		{
			addingBirdCount++;
			bird = new GooseContainer();
			bird.StartPosition = new Vector3(startPosX, startPosY, startPosZ);
            bird.FinishPosition = transform.position + new Vector3(0, 10, -5);
            b = Instantiate(birdPrefab, bird.StartPosition, Quaternion.identity);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).SetSpawnScript(this);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).setName("goose");
            bird.Prefab = b;
            bird.FlyingScript = (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript);
			birdList.Add(bird);

			AddFlock(bird);

		}
	}
	/// <summary>
	/// Same as AddBirdCenter, but the head starts 150 units toward +z.
	/// </summary>
	private IEnumerator AddBirdBack()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(1, 5));
		float startPosX = UnityEngine.Random.Range(this.transform.position.x - 50, this.transform.position.x + 50);
        float startPosY = UnityEngine.Random.Range(50, 80);
		float startPosZ = this.transform.position.z + 150;
		if (GetAliveBirdCount() - addingBirdCount > 0)
		{
			addingBirdCount++;
			bird = new GooseContainer();
			bird.StartPosition = new Vector3(startPosX, startPosY, startPosZ);
            bird.FinishPosition = transform.position + new Vector3(0, 10, -5);
            b = Instantiate(birdPrefab, bird.StartPosition, Quaternion.identity);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).SetSpawnScript(this);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).setName("goose");
            bird.Prefab = b; 
            bird.FlyingScript = (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript);
			birdList.Add(bird);

			AddFlock(bird);

		}
	}


	/// <summary>
	/// Adds 3 to 6 pairs of followers, each pair 2 units further out per step j on both horizontal
	/// axes. When that would use up the remaining geese, it takes half the remainder rounded down,
	/// and an odd leftover becomes one extra bird. Example: 10 alive, head placed (adding 1), 5
	/// pairs drawn: 9 - 10 &lt;= 0, so 4 pairs add 8 birds (adding 9) and AddOneBird places the
	/// tenth.
	/// </summary>
	private void AddFlock(GooseContainer headBird)
	{
		int birdInFlock = UnityEngine.Random.Range(3, 7);
        if (GetAliveBirdCount() - addingBirdCount - (birdInFlock * 2) <= 0)
		{
			birdInFlock = Mathf.FloorToInt((GetAliveBirdCount() - addingBirdCount) / 2);
			// Only one goose left, so it flies beside the head and no pairs are made.
			if (GetAliveBirdCount() - addingBirdCount == 1)
			{
				AddOneBird(headBird);
				addingBirdCount++;
				return;
			}
		}
		addingBirdCount += (birdInFlock * 2);
        for (int j = 1; j < birdInFlock + 1; j++)
		{
            Vector3 posBird = new Vector3(j * 2, 0, j * 2);
			// The side is told from the head's exact x. Only the left and right coroutines put it
			// at exactly ±150, so center and back starts fall to the last branch.
			if (headBird.StartPosition.x == base.transform.position.x + 150)
			{
				posBird = new Vector3(j * 2, 0, j * 2);
			}
			else if (headBird.StartPosition.x == base.transform.position.x - 150)
			{
				posBird = new Vector3(-j * 2, 0, j * 2);
			}
			else
			{
                posBird = new Vector3(j * 2, 0, -j * 2);
			}

			bird = new GooseContainer();
			bird.StartPosition = headBird.StartPosition + posBird;
			bird.FinishPosition = headBird.FinishPosition;
            b = Instantiate(birdPrefab, bird.StartPosition, Quaternion.identity);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).SetSpawnScript(this);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).setName("goose");
            bird.Prefab = b; 
            bird.FlyingScript = (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript);
			birdList.Add(bird);

			// Second bird of the pair, mirrored on the other axis to form the other wing.
			if (headBird.StartPosition.x == base.transform.position.x + 150)
			{
                posBird = new Vector3(j * 2, 0, -j * 2);
			}
			else if (headBird.StartPosition.x == base.transform.position.x - 150)
			{
                posBird = new Vector3(-j * 2, 0, -j * 2);
			}
			else
			{
                posBird = new Vector3(-j * 2, 0, -j * 2);
			}
			bird = new GooseContainer();
			bird.StartPosition = headBird.StartPosition + posBird;
			bird.FinishPosition = headBird.FinishPosition;
			b = Instantiate(birdPrefab, bird.StartPosition, Quaternion.identity);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).SetSpawnScript(this);
            (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).setName("goose");
            bird.Prefab = b; 
            bird.FlyingScript = (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript);
			birdList.Add(bird);
		}
		if (GetAliveBirdCount() - addingBirdCount == 1)
		{
			AddOneBird(headBird);
			addingBirdCount++;
		}

	}

	/// <summary>
	/// Places a single follower 2 units off the head on each horizontal axis, using the same side
	/// test as AddFlock.
	/// </summary>
	private void AddOneBird(GooseContainer headBird)
	{
        Vector3 posBird = new Vector3(2, 0, 2);
		if (headBird.StartPosition.x == base.transform.position.x + 150)
		{
            posBird = new Vector3(2, 0, 2);
		}
		else if (headBird.StartPosition.x == base.transform.position.x - 150)
		{
            posBird = new Vector3(-2, 0, 2);
		}
		else
		{
            posBird = new Vector3(2, 0, -2);
		}
		bird = new GooseContainer();
		bird.StartPosition = headBird.StartPosition + posBird;
		bird.FinishPosition = headBird.FinishPosition;
		b = Instantiate(birdPrefab, bird.StartPosition, Quaternion.identity);
        (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).SetSpawnScript(this);
        (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript).setName("goose");
        bird.Prefab = b; 
        bird.FlyingScript = (b.GetComponent(typeof(BirdFlyingScript)) as BirdFlyingScript);
		birdList.Add(bird);

	}



	/// <summary>
	/// Each call counts as one tick toward regeneration, whatever time value it carries.
	/// </summary>
	public void StartFly(long time)
	{
		   
		this.time = time;
		if (start)
		{
			foreach(GooseContainer bird in birdList)
			{
				bird.FlyingScript.Time = time;
				// Launches each idle living bird, unless the flock has been scared off.
				if (!bird.IsFly && bird.IsAlive && !isFlyAway)
				{
					bird.Prefab.SetActive(true);
					bird.FlyToFinish();
					bird.TimeStartFlying = time;
				}
				// Dead birds stay visible for 7 time units after TimeDeath and are then hidden,
				// which lets CountActiveBird reach zero.
				if (bird.TimeDeath + 7 < time && !bird.IsAlive)
				{
					bird.Prefab.SetActive(false);
				}
			}

			// Below the cap, every timeSpawn ticks add one goose and persist it. Example: with 38
			// of 39 alive and timeSpawn 120, the 120th tick makes 39 and resets the counter.
			if (aliveBirdCount < birdCount)
			{
				if (!isSaveState)
					SaveState();
				secondSpawn++;
				if (secondSpawn >= timeSpawn)
				{
					aliveBirdCount++;
					SaveState();
					secondSpawn = 0;
				}
			}

			if (!isFlyAway)
			{
				foreach (GooseContainer bird in birdList)
				{
					// A single trigger scatters the flock: any bird within the fear radius of the
					// player, or within distanceFearSeetDown of the spawner itself.
					if (Vector3.Distance(player.transform.position, bird.Prefab.transform.position) < distance)             
					{                          
						FlyAway();
						break;
					}
					if (Vector3.Distance(transform.position, bird.Prefab.transform.position) < distanceFearSeetDown)
					{
						FlyAway();
						break;
					}
				}
			}

            // Resets the radius each tick, undoing a ChangeFearDistance raise.
            distance = isSeetDown ?  distanceFearSeetDown : distanceFearStandUp;




		}

		// Runs on every third time value. RestoreState saves the time at its end, so each pass
		// measures only from the previous one.
		if (time % 3 == 0)
		{
			RestoreState();
			if (isFlyAway && GetAliveBirdCount() != 0)
		    {
				decoyButton.image.sprite = CountActiveBird() == 0 ? decoyWhite : decoyGray;
		    }
		}


	}

	/// <summary>
	/// Aborts the flight of every living bird and reopens AddBird; dead birds are left as they are.
	/// </summary>
	public void FlyAway()
	{ 
		foreach (var bird in birdList)
		{
			if (bird.IsAlive)
			{
				bird.AbortFly();

			}
		}
        isFlyAway = true;
        flagAddBird = false;
	}

    public void StandUp(bool value)
	{
        if (value){
            weaponController.Scoped();
        }else{
            weaponController.Unscoped();
        }
	}

	/// <summary>
	/// Shows the live count as two digit objects, the tens and the last digit, each a material from
	/// mats. The tens digit is hidden when zero, so 7 shows alone and 39 shows 3 and 9; 123 would
	/// show 2 and 3.
	/// </summary>
	public void CountAliveBird()
	{
		int numDec = Mathf.FloorToInt(GetAliveBirdCount() / 10) % 10;
		int numHunder = GetAliveBirdCount() % 10;
        if(numDec == 0){
			numberDecimal.SetActive(false);
		}else{
			numberDecimal.SetActive(true);
		}
		numberDecimal.GetComponent<Renderer>().material = mats[numDec];
		numberHunderet.GetComponent<Renderer>().material = mats[numHunder];
	}

	/// <summary>
	/// Lowers the live count, scares off the flock, and forces a save on the next regenerating
	/// tick. A first-kill analytics message is sent only once, guarded by a PlayerPrefs flag, and
	/// another goes out when the count reaches zero.
	/// </summary>
	public void Death()
	{
		aliveBirdCount--;
        if (!isFlyAway)
        {
            FlyAway();
        }
		isSaveState = false;
        CountAliveBird();

        if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_GOOSE))
        {
            Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_GOOSE);
            PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_GOOSE, 1);
        }
        if (aliveBirdCount == 0) {
            Analytics.SendMessageKillAllGoose();
        }
	}

	/// <summary>
	/// Writes the count, the time (cast to int) and the regeneration counter under keys suffixed
	/// with the scene name, so each scene keeps its own geese.
	/// </summary>
	private void SaveState()
	{
		isSaveState = true;
    	PlayerPrefs.SetInt(Global.PARAMETER_GOOSE_COUNT_LIVE_BIRD + sceneName, aliveBirdCount);
		PlayerPrefs.SetInt(Global.PARAMETER_GOOSE_TIME + sceneName, (int)time);
    	PlayerPrefs.SetInt(Global.PARAMETER_GOOSE_COUNT_SECOND + sceneName, secondSpawn);
		isRestoreState = false;
		CountAliveBird();
	}

	/// <summary>
	/// Catches up regeneration since the last save: each whole timeSpawn period adds a goose, and
	/// the rest may complete one more through secondSpawn. Example: saved at 1000 with 30 alive,
	/// now 1300, secondSpawn 70. Two periods give 32, and the remaining 60 makes 130 &gt; 120, so
	/// the result is 33 alive with secondSpawn at 10. The result is capped at birdCount.
	/// </summary>
	private void RestoreState()
	{
		if (PlayerPrefs.HasKey(Global.PARAMETER_GOOSE_COUNT_SECOND + sceneName))
		{
			isRestoreState = true;
			int lastTime = PlayerPrefs.GetInt(Global.PARAMETER_GOOSE_TIME + sceneName);
			timeSpawn = 120;
			int lastCount = PlayerPrefs.GetInt(Global.PARAMETER_GOOSE_COUNT_LIVE_BIRD + sceneName);
			int countRestoreBird = Mathf.FloorToInt((time - lastTime) / timeSpawn);
			// If the saved count exceeds birdCount, aliveBirdCount is left as it is.
			if (birdCount >= lastCount)
			{
				lastCount = lastCount + countRestoreBird;
				int remain = (int)(time - lastTime) - (timeSpawn * countRestoreBird);
				if (secondSpawn + remain > timeSpawn)
				{
					lastCount++;
					secondSpawn = secondSpawn + remain - timeSpawn;
				}
				else
				{
                   
                    // While a flock is running, StartFly already counts the ticks, so the leftover
                    // is not added again.
                    if(!start){
                        secondSpawn = secondSpawn + remain;
                    }
                   
				}
				aliveBirdCount = lastCount > birdCount ? birdCount : lastCount;
			}
			SaveState();
		}

	}

    /// <summary>
    /// Stores the choice, so that each active StartFly tick keeps the matching radius.
    /// </summary>
    public void ChangeDistance(bool value)
    {
        distance = value ? distanceFearSeetDown : distanceFearStandUp;
        isSeetDown = value;
    }

    public void Death(int tag)
    {
    }

    /// <summary>
    /// While a flock is active, the next StartFly tick resets this radius.
    /// </summary>
    public void ChangeFearDistance()
    {
        distance = distanceIncreaceFear;
    }

    /// <summary>
    /// Scatters the flock when any bird is within distanceNearHit of the given point. Does nothing
    /// before the first flock or once the flock is already scattered.
    /// </summary>
    public void RunAfterFear(Vector3 position)
    {
        if (birdList != null && !isFlyAway)
        {
            foreach (var bird in birdList)
            {
                if (Vector3.Distance(position, bird.Prefab.transform.position) < distanceNearHit)
                {
                    FlyAway();
                    break;
                }
            }
        }
    }
}
