/*
 * Runs a timed bird-hunting round: it spawns waves of bird prefabs at the edges of the field,
 * launches them with escort flocks toward points near the origin, counts kills and ends the round.
 * StartGame must run first, because Update does nothing until flagStart is set and the birds list
 * is created there. Each frame, Update ticks the countdown, adds a wave about every 60 seconds,
 * launches birds whose time matches, checks the player's proximity and drives the blinking
 * stand-up button. CountLiveBird ends the round by sending ShowResult to MainScript and destroying
 * every bird.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;




public class SpawnScript : MonoBehaviour
{
	public GameObject prefab; //From the inspector panel, you will drag & drop here the pigeons object
	public GameObject player;
    public Text testCountKill;
	public WeaponScopedController weaponController;
	public Text textTimer;
    /// <summary>
    /// Seconds left in the round. Update stops lowering it once it reaches zero or below.
    /// </summary>
    private float timer;
    /// <summary>
    /// Seconds since the last wave. It is reset to 0 when a new wave is added.
    /// </summary>
    private float timerSpawn;
    private List<BirdContainer> birds;
	private int index;
	private int wave;
	/// <summary>
	/// Set when a wave is added and cleared when a bird is launched. It blocks the next wave until
	/// something from the current one has flown.
	/// </summary>
	private bool isAddBird;
	private bool flagStart;
	public Button buttonStndUp;
	public Sprite buttonBackGreen;
	public Sprite buttonBackGray;
	/// <summary>
	/// While true, Update makes the stand-up button blink between green and gray.
	/// </summary>
	private bool flipped = false;
	private bool standUp = false;
	private float distanceView;



    // Use this for initialization
    void Start()
    {
		distanceView = 15;
		flagStart = false;
    }

	public void StartGame()
	{
		// The wave counter is not reset here, so wave numbers keep rising across rounds.
		timer = 180;
		timerSpawn = 0;
		isAddBird = false;
		birds = new List<BirdContainer>();
		AddBird ();	
		flagStart = true;
    }
	


	void Update()
    {
		if (flagStart)
		{
			CountLiveBird();
			if (timer > 0) {
				timer -= Time.deltaTime;
		        textTimer.text = Mathf.Round (timer).ToString ();
			}
			//Timer to Spawn bird
			timerSpawn += Time.deltaTime;
	        // True only while the rounded timerSpawn equals 60, i.e. timerSpawn is in [59.5,
	        // 60.5), and only if no wave is still waiting to launch.
	        if (Mathf.Round(timerSpawn) / 60 == 1 && !isAddBird)
			{
	            timerSpawn = 0;
	            AddBird();
	        }
			float time = Mathf.Round(timerSpawn);
	        for (int x = 0; x < birds.Count; x++)
			{
	            if (birds[x].getTime() == time && !birds[x].IsAttach)
	            {
					birds[x].getBird().SetActive(true);
					isAddBird = false;
	                birds[x].IsAttach = true;
	                birds[x].getBird().GetComponent<lb_Bird>()
                        .SendMessage("FlyToTarget", birds[x].getPosition().getFinishPosition());
	                birds[x].getBird().GetComponent<lb_Bird>().SendMessage("PlaySong");

					// The integer Range excludes its maximum, so the value is 5 to 9. The loop
					// bound is then 2, 3, 3, 4 or 4, which gives 1 to 3 passes and 2 to 6 escorts.
					int OtherBirds = UnityEngine.Random.Range (5,10);

					for(int i = 1; i < OtherBirds/2; i++){

						// Each pass adds a mirrored pair of escorts. For a leader at x = -100 and
						// i = 2, the offsets are (-4,0,4) and then (-4,0,-4).
						Vector3 posBird = new Vector3(i*2, 0, i*2);
						if (birds[x].getPosition().getStartPosition().x == 100)
						{
							posBird = new Vector3(i*2, 0, i*2);
						}
						else if (birds[x].getPosition().getStartPosition().x == -100)
						{
							posBird = new Vector3(-i*2, 0, i*2);
						}
						else
						{
							posBird = new Vector3(i*2, 0, i*2);
						}
						BirdContainer bird = new BirdContainer(wave)
							.setBird(Instantiate(prefab, birds[x].getPosition().getStartPosition() + posBird, Quaternion.identity)).setPosition(new BirdContainer.PositionBird()
																												.setStartPosition(birds[x].getPosition().getStartPosition() + posBird)
																												.setFinishPosition(new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(1, 3), UnityEngine.Random.Range(5, 15)))).setActivate();
						birds.Add(bird);
						bird.getBird().SetActive(true);
						// Escorts are marked attached straight away, so the outer launch loop
						// skips them even though they are appended to the list it is walking.
						bird.IsAttach = true;
						if (birds[x].getPosition().getStartPosition().x == 100)
						{
							posBird = new Vector3(i*2, 0, -i*2);
						}
						else if (birds[x].getPosition().getStartPosition().x == -100)
						{
							posBird = new Vector3(-i*2, 0, -i*2);
						}
						else
						{
							posBird = new Vector3(-i*2, 0, i*2);
						}
						bird.getBird().GetComponent<lb_Bird>().SendMessage("FlyToTarget", bird.getPosition().getFinishPosition());
						bird.getBird().GetComponent<lb_Bird>().SendMessage("PlaySong");

						bird = new BirdContainer(wave)
							.setBird(Instantiate(prefab, birds[x].getPosition().getStartPosition() + posBird, Quaternion.identity)).setPosition(new BirdContainer.PositionBird()
																												.setStartPosition(birds[x].getPosition().getStartPosition() + posBird)
																												.setFinishPosition(new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(1, 3), UnityEngine.Random.Range(5, 15)))).setActivate();
						birds.Add(bird);
						bird.getBird().SetActive(true);
						bird.IsAttach = true;

						bird.getBird().GetComponent<lb_Bird>().SendMessage("FlyToTarget", bird.getPosition().getFinishPosition());
						bird.getBird().GetComponent<lb_Bird>().SendMessage("PlaySong");
					}
						index = 0;
	            }
        	}

	        for (int i = 0; i < birds.Count; i++)
			{
				// Only the first active, living bird within distanceView of the player triggers
				// FlyAway for its wave.
				if (Vector3.Distance(player.transform.position,birds[i].getBird().transform.position) < distanceView && birds[i].getBird().activeSelf && !birds[i].getBird().GetComponent<lb_Bird>().isDead())
				{
					FlyAway(birds[i].getWave());
					break;
				}
			}


	        HelpStandUp();
			HelpSeatDown();

			if (flipped)
			{
				// The timer rounded to whole seconds alternates even and odd, so the sprite
				// switches once per second.
				Flipped(Mathf.Round(timer) % 2 == 0);
			}
		}
    }

    private void AddBird()
    {
        // No waves are added in the last 30 seconds of the round.
        if(timer > 30){
			wave++;
			isAddBird = true;
			index = 0;
			float x;
			float y = UnityEngine.Random.Range(10, 30);
			float z = UnityEngine.Random.Range(0, 100);
			// Each wave has three birds: one at the west edge (x = -100), one at the north edge (z
			// = 100, with x in [-50, 50)) and one at the east edge (x = 100). Heights are 10 to
			// 29. Targets use integer ranges: x from -5 to 4, y from 1 to 2, z from 5 to 14.
			birds.Add(new BirdContainer(wave).setBird(Instantiate(prefab, new Vector3(-100, y, z), Quaternion.identity)).setPosition(new BirdContainer.PositionBird()
															.setStartPosition(new Vector3(-100, y, z))
															.setFinishPosition(new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(1, 3), UnityEngine.Random.Range(5, 15)))).setActivate());
			x = UnityEngine.Random.Range(-50, 50);
			y = UnityEngine.Random.Range(10, 30);

			z = 100;
			birds.Add(new BirdContainer(wave).setBird(Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity)).setPosition(new BirdContainer.PositionBird()
															.setStartPosition(new Vector3(x, y, z))
															.setFinishPosition(new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(1, 3), UnityEngine.Random.Range(5, 15)))).setActivate());

			y = UnityEngine.Random.Range(10, 30);
			z = UnityEngine.Random.Range(0, 100);
			x = 100;
			birds.Add(new BirdContainer(wave).setBird(Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity)).setPosition(new BirdContainer.PositionBird()
															.setStartPosition(new Vector3(x, y, z))
															.setFinishPosition(new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(1, 3), UnityEngine.Random.Range(5, 15)))).setActivate());

		}
    }

    public void FlyAway(int wave)
    {
        for (int x = 0; x < birds.Count; x++)
		{
			// Selects birds of the given wave that are alive and active.
			if (birds[x].getWave() == wave && !birds[x].getBird().GetComponent<lb_Bird>().isDead()  && birds[x].getBird().active)
            {
			}
        }
    }

    public void FlyAwayByTag(){
        for (int x = 0; x < birds.Count; x++)
		{
			// Compares the GameObject name, not its tag, with Global.DEATH_TAG. A wave with
			// several matches is passed to FlyAway more than once.
			if (birds[x].getBird().GetComponent<lb_Bird>().name.Equals(Global.DEATH_TAG))
            {

                FlyAway(birds[x].getWave());
			}
        }
    }

	private int CountLiveBird()
	{
        int liveBird = 0;
        int deadBird = 0;

        if(birds.Count > 0){
            foreach (BirdContainer birdCon in birds)
            {
                // Inactive birds that have not launched yet count as neither live nor dead. Dead
                // birds are counted whether active or not.
                if (birdCon.getBird().activeSelf && !birdCon.getBird().GetComponent<lb_Bird>().isDead())
                {
                    liveBird++;
                }

                if (birdCon.getBird().GetComponent<lb_Bird>().isDead())
       			{
                    deadBird++;
                }
            }    
        }
        
        testCountKill.text = deadBird.ToString();
	    // Once the countdown is at or near zero and no launched bird is alive, the round ends.
	    // Setting timer to -1 and clearing flagStart keeps this from running again.
	    if (liveBird == 0 && Mathf.Round(timer) == 0)
		{
			player.GetComponent<MainScript>().SendMessage("ShowResult", deadBird);
            foreach (BirdContainer birdCon in birds)
            {
                Destroy(birdCon.getBird());
            }
            birds = new List<BirdContainer>();
            timer = -1;
            flagStart = false;
		}
        return liveBird;
	}

	public void StandUp(bool value)
	{
		flipped = false;
		standUp = value;
		// Standing doubles the distance at which nearby birds trigger FlyAway, from 15 to 30.
		distanceView = (value) ? 30 : 15;
		if (value){
			weaponController.Scoped();
		}else{
			weaponController.Unscoped();
		}
	}

	void HelpStandUp()
	{
        Collider[] hitColliders = Physics.OverlapSphere (player.transform.position, 30);
		foreach (var hitCollider in hitColliders) 
		{

			// While seated, any object with this collider name within 30 units starts the button
			// blinking to prompt standing up.
			if (hitCollider.name.Equals ("GoosePrefab(Clone)") && !standUp)
			{
                flipped = true;
			}
		}
	}

	void HelpSeatDown()
	{
		Collider[] hitColliders = Physics.OverlapSphere (player.transform.position, 70);
		int counter = 0;
		// While standing, the button blinks by default, and the blinking is cancelled if any
		// matching collider is within 70 units. So it prompts sitting down when the area is empty.
		if (standUp)
		{
			flipped = true;
		}
		foreach (var hitCollider in hitColliders) 
		{
			if (hitCollider.name.Equals ("GoosePrefab(Clone)"))
			{
				counter++;
				if (standUp)
				{
					flipped = false;
				}
			}
		}
		// While seated with nothing within 70 units, the blinking stops and the button turns gray.
		// Because 30 is inside 70, this never cancels a prompt that HelpStandUp set in the same
		// frame.
		if (!standUp && counter == 0)
		{
			buttonStndUp.image.sprite = buttonBackGray;
			flipped = false;
		}
	}

	void Flipped(bool state)
	{
		buttonStndUp.image.sprite = (state) ? buttonBackGreen : buttonBackGray;
	}

	void OnApplicationPause(bool pause)
	{
	}
}
