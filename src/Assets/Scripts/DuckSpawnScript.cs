/*
 * Runs a fixed pool of duck records that spawn in small flocks over water pools and flee from the
 * player, and keeps the alive count and respawn counter per scene in PlayerPrefs. StartGame
 * restores any saved state, builds the pool and arms the spawner. After that, StartFly is called
 * with the current time: it adds flocks every 20 to 39 time units, launches new birds, destroys
 * corpses, and revives one destroyed bird each timeSpawn calls while below birdCount. Death,
 * FlyAway and RunAfterFear let other scripts report kills and scare whole flocks by Tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zalsavel;

public class DuckSpawnScript : MonoBehaviour, ISpawnScript {

	[SerializeField]
	private GameObject birdPrefab;
	[SerializeField]
	private GameObject player;
	public WeaponScopedController weaponController;
	private List<DuckContainer> birdList;
	private DuckContainer bird;
	private GameObject obj;
	private long time;
	private bool start;
	public int birdCount = 23;
	public int timeSpawn = 300;
	public float distanceFearSeetDown = 50f;
	public GameObject numberDecimal;
	public GameObject numberHunderet;
	public Material[] mats;

	public int distanceStandart = 40;
	public int distanceIncreaceFear = 150;
	public int distanceNearHit = 50;

	private int secondSpawn = 0;
	private int aliveBirdCount;
	private int addingBirdCount = 0;
	private bool isRestoreState = false;
	private bool isSaveState = false;
	private float distance;
	private bool isFlyAway;
	private bool flagAddBird = false;

	private bool killFirsduck;

	private int TAG;
	private ArrayList positionWaterStar;
	private ArrayList positionWaterEnd;
	private long timeStart;
	private string sceneName;

	private void Start()
	{
		sceneName = SceneManager.GetActiveScene().name;
		distance = distanceFearSeetDown;
		secondSpawn = 0;
		TAG = 1;
	}

	private void AddBird()
	{
		// The alive count comes from the saved per-scene value, or birdCount on first play. The
		// first aliveBirdCount entries get different constructor flags from the rest; with 23
		// birds and 20 saved, entries 0 to 19 get the first set and 20 to 22 the second.
		aliveBirdCount = PlayerPrefs.HasKey(Global.PARAMETER_DUCK_COUNT_LIVE_BIRD + sceneName) ? PlayerPrefs.GetInt(Global.PARAMETER_DUCK_COUNT_LIVE_BIRD + sceneName) : birdCount;
		AddPosition();
		birdList = new List<DuckContainer>();
		for (int i = 0; i < birdCount; i++)
		{
			if (i < aliveBirdCount)
			{
				birdList.Add(new DuckContainer(true, false, false));
			}
			else
			{
				birdList.Add(new DuckContainer(true, true, true));
			}
		}
	}

	private void AddPosition()
	{
		int poolCount = 10;
		positionWaterStar = new ArrayList();
		positionWaterEnd = new ArrayList();
		for(int i = 0; i < poolCount; i++)
		{
			// Child 3 of this object must have at least ten children: each is a pool start point,
			// and its first child is that pool's end point.
			positionWaterStar.Add(transform.GetChild(3).GetChild(i).transform.position);
			positionWaterEnd.Add(transform.GetChild(3).GetChild(i).GetChild(0).transform.position);
			
		}
	}

	private void AddFlock()
	{
		// The integer upper bound is exclusive, so a flock has 2 or 3 birds. Each member is offset
		// by birdsInFlock*4 on x and z so members do not overlap; with 3 birds the offsets are 12,
		// 8 and 4.
		int birdsInFlock = Random.Range(2, 4);
		int pool = Random.Range(0, positionWaterStar.Count);
		Vector3 pos1 = new Vector3(Random.Range(-300, 300), Random.Range(50,150), Random.Range(-300, 300));
		Vector3 pos2 = new Vector3(Random.Range(-300, 300), Random.Range(50, 150), Random.Range(-300, 300));
		foreach (DuckContainer bird in birdList)
		{
			if (birdsInFlock > 0 && bird.IsReady && !bird.IsDead) 
			{
				bird.PositionsStart = (Vector3)positionWaterStar[pool] + pos1 + new Vector3(birdsInFlock * 4, 0, birdsInFlock * 4);
				bird.PositionStartWater = (Vector3)positionWaterStar[pool] + new Vector3(birdsInFlock * 4, 0, birdsInFlock * 4);
				bird.PositionEndWater = (Vector3)positionWaterEnd[pool] + new Vector3(birdsInFlock * 4, 0, birdsInFlock * 4);
				bird.PositionEnd = (Vector3)positionWaterEnd[pool] + pos2 + new Vector3(birdsInFlock * 4, 0, birdsInFlock * 4);

				obj = Instantiate(birdPrefab, bird.PositionsStart, Quaternion.identity);
				(obj.GetComponent(typeof(DuckFlyingScript)) as DuckFlyingScript).SetSpawnScript(this);

				bird.MoveScript = (obj.GetComponent(typeof(DuckFlyingScript)) as DuckFlyingScript);

				bird.SetPrefab(obj);
				bird.IsDestroy = false;
				bird.IsReady = false;
				// Tag groups a flock so FlyAway moves its members together. TAG advances on every
				// call, even when no bird was free.
				bird.Tag = TAG;
				birdsInFlock--;
			}
			CountAliveBird();
		}
		TAG++;
	}

	public void StartGame(long time)
	{
		sceneName = SceneManager.GetActiveScene().name;
		this.time = time;
		CountAliveBird();
		if (PlayerPrefs.HasKey(Global.PARAMETER_DUCK_COUNT_SECOND + sceneName))
		{
			secondSpawn = PlayerPrefs.GetInt(Global.PARAMETER_DUCK_COUNT_SECOND + sceneName);
			RestoreState();
			CountAliveBird();
		}
		AddBird();
		start = true;
	}

	private int GetAliveBirdCount()
	{
		return aliveBirdCount;
	}

	public void StartFly(long time)
	{
		this.time = time;
		if (start)
		{
			// timeStart starts at 0, so the first call with a positive time spawns a flock at
			// once.
			if (time > timeStart)
			{
				AddFlock();
				timeStart = time + Random.Range(20, 40);
			}
			foreach (DuckContainer bird in birdList)
			{
				if (bird.MoveScript != null)
				{
					bird.MoveScript.Time = time;
					if (!bird.IsFly && !bird.IsDead)
					{
						bird.GetPrefab().SetActive(true);
						bird.FlyToFinish();
						bird.IsFly = true;
						bird.IsAway = false;
					}

					// A corpse is destroyed 15 time units after TimeDeath. IsDestroy then marks it
					// as revivable by the respawn step below.
					if ((bird.TimeDeath + 15 < time && bird.IsDead))
					{
						bird.GetPrefab().SetActive(false);
						Destroy(bird.GetPrefab());
						bird.IsDestroy = true;
					}
				}
			}
			if(aliveBirdCount < birdCount)
			{
				if (!isSaveState)
				{
					SaveState();
				}
				// secondSpawn counts calls while below full. At timeSpawn, the first dead and
				// destroyed entry is revived and the counter resets. If no such entry exists yet,
				// the counter stays at or above timeSpawn and the revive is retried on every call.
				secondSpawn++;
				if (secondSpawn >= timeSpawn)
				{
					foreach (DuckContainer bird in birdList)
					{
						if (bird.IsDead && bird.IsDestroy)
						{
							bird.IsDead = false;
							bird.IsFly = false;
							bird.IsAway = false;
							bird.IsReady = true;
							secondSpawn = 0;
							aliveBirdCount++;
							break;
						}
					}
					SaveState();
				}
			}
			foreach (DuckContainer bird in birdList)
			{
				if (bird.IsFly)
				{
					// Only the first flying bird inside the fear radius triggers, and its whole
					// flock leaves. The radius is then reset, so a widened radius lasts a single
					// call.
					if (Vector3.Distance(player.transform.position, bird.GetPrefab().transform.position) < distance)
					{
						FlyAway(bird.Tag);
						break;
					}
				}
			}
			distance = distanceFearSeetDown;
		}
		if (time % 3 == 0)
		{
			RestoreState();
		}
	}

	public void FlyAway(int tag)
	{
		foreach (DuckContainer bird in birdList)
		{
			if (!bird.IsDead)
			{
				if (bird.Tag == tag && !bird.IsAway)
				{
					bird.IsAway = true;
					bird.FlyToEnd();
				}
			}
		}
	}

	/// <summary>
	/// Forwards the stand state to the weapon's scope.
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

	public void CountAliveBird()
	{
		// Splits the count into digits: 23 gives dec 2 and unit 3. mats needs a material for each
		// digit 0 to 9, and the tens digit is hidden when it is zero.
		int dec = Mathf.FloorToInt(GetAliveBirdCount() / 10) % 10;
		int unit = GetAliveBirdCount() % 10;

		if (dec == 0)
		{
			numberDecimal.SetActive(false);
		}
		else
		{
			numberDecimal.SetActive(true);
		}

		numberDecimal.GetComponent<Renderer>().material = mats[dec];
		numberHunderet.GetComponent<Renderer>().material = mats[unit];

	}

	public void Death(int tag)
	{
		// Clearing isSaveState makes the next StartFly save the new count.
		aliveBirdCount--;
		if (!isFlyAway)
		{
			FlyAway(tag);
		}
		isSaveState = false;
		CountAliveBird();

		// The first-kill event is sent once, guarded by a stored flag.
		if (!PlayerPrefs.HasKey(Global.PARAMETER_PLAYER_KILL_DUCK))
		{
			Analytics.SendMessage(Analytics.MESSAGE_PLAYER_KILL_DUCK);
			PlayerPrefs.SetInt(Global.PARAMETER_PLAYER_KILL_DUCK, 1);
        }
        if (aliveBirdCount == 0)
        {
			Analytics.SendMessageKillAllDuck();
        }

    }

	public void Death()
	{

	}

	private void SaveState()
	{
		isSaveState = true;
		PlayerPrefs.SetInt(Global.PARAMETER_DUCK_COUNT_LIVE_BIRD + sceneName, aliveBirdCount);
		PlayerPrefs.SetInt(Global.PARAMETER_DUCK_TIME + sceneName, (int)time);
		PlayerPrefs.SetInt(Global.PARAMETER_DUCK_COUNT_SECOND + sceneName, secondSpawn);
		isRestoreState = false;
		CountAliveBird();
	}

	private void RestoreState()
	{
		if (PlayerPrefs.HasKey(Global.PARAMETER_DUCK_COUNT_SECOND + sceneName))
		{
			isRestoreState = true;
			int timeSave = PlayerPrefs.GetInt(Global.PARAMETER_DUCK_TIME + sceneName);
			int countLiveBirdSave = PlayerPrefs.GetInt(Global.PARAMETER_DUCK_COUNT_LIVE_BIRD + sceneName);

			// Birds regrown since the save are the elapsed time divided by timeSpawn, and the
			// remainder feeds secondSpawn. For example, with timeSpawn 300, saved time 1000, now
			// 1750, 20 saved alive and secondSpawn 200: 2 regrown and a remainder of 150. Since
			// 200 + 150 > 300, one more is added, giving 23, and secondSpawn becomes 50.
			int countRestoreBird = Mathf.FloorToInt((time - timeSave) / timeSpawn);
			if (birdCount >= countLiveBirdSave)
			{
				
				countLiveBirdSave += countRestoreBird;
				int timesecond = (int)(time - timeSave) - (timeSpawn * countRestoreBird);
				if (secondSpawn + timesecond > timeSpawn)
                {
					countLiveBirdSave += 1;
					secondSpawn = secondSpawn + timesecond - timeSpawn;
				}
				else if(!start)
                {
					secondSpawn += timesecond;
				}
				int realCountBird = countLiveBirdSave > birdCount ? birdCount : countLiveBirdSave;
				if (realCountBird != aliveBirdCount)
				{
					// countNewLive is taken from the uncapped count, and that many dead and
					// destroyed entries are revived.
					int countNewLive = countLiveBirdSave - aliveBirdCount;
					aliveBirdCount = countLiveBirdSave > birdCount ? birdCount : countLiveBirdSave;
					if (birdList != null)
					{
						foreach (DuckContainer bird in birdList)
						{
							if (bird.IsDead && bird.IsDestroy && countNewLive > 0)
							{
								countNewLive--;
								bird.IsDead = false;
								bird.IsFly = false;
								bird.IsAway = false;
								bird.IsReady = true;
								secondSpawn = 0;
							}
						}
					}
				}
			}
			// Writing back stores the current time as the new save time, so later restores count
			// only from now.
			SaveState();
		}
	}

	/// <summary>
	/// StartFly resets the radius after each check, so this widens it for the next check only.
	/// </summary>
	public void ChangeFearDistance()
	{
		distance = distanceIncreaceFear;
	}

	public void RunAfterFear(Vector3 position)
	{
		foreach (DuckContainer duck in birdList)
		{
			// Only the first flying bird within distanceNearHit of the given position scares its
			// flock.
			if (duck.IsFly && Vector3.Distance(position, duck.GetPrefab().transform.position) < distanceNearHit)
			{
				FlyAway(duck.Tag);
				break;
			}
		}
	}
}
