/*
 * Runs one hunting scene: at startup it caps the frame rate, builds the weapon list, restores any
 * saved audio volume, then starts every assigned spawner and shows the joystick and game
 * interface. A coroutine then ticks once a second, recomputing Unix-epoch seconds and passing them
 * to each spawner: the three bird spawners get StartFly, and the ground animals and targets get
 * StartMove. Aiming toggles one shared scoped flag, which updates the button sprites, the movement
 * script and every spawner. Shots are forwarded only to the seven animal spawners. Any spawner
 * field may be left unassigned and is then skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainScript : MonoBehaviour
{
    /// <summary>
    /// Spawner objects wired in the scene. Each non-null one must carry the matching spawn script,
    /// or the `as` cast yields null and the following call throws.
    /// </summary>
    public GameObject spawnWoodcock;
    public GameObject spawnGoose;
    public GameObject spawnDuck;
    public GameObject spawnHare;
    public GameObject spawnBoar;
    public GameObject spawnFox;
    public GameObject spawnCalf;
    /// <summary>
    /// spawnTarget and spawnTarget1 both use TargetSpawnScript, so both receive the same messages.
    /// </summary>
    public GameObject spawnTarget;
    public GameObject spawnTarget1;

    public GameObject spawnTargetBoar;
    public GameObject spawnTargetPlate;

    /// <summary>
    /// These must be assigned: Start, OnClickStart and Settings use them without null checks.
    /// </summary>
    public GameObject settings;
    public GameObject interfaceGame;
    public GameObject joystick;

    public ManageSettings manageSettings;

    public Sprite buttonBackGreen;
    public Sprite buttonBackGray;
    public Sprite buttonShotWhite;
    public Sprite buttonShootGray;
    public MoveScript moveControl;
    public Text textResult;
    private Button start;
    private Button buttonStand;
    private Button buttonShoot;
    /// <summary>
    /// True while scoped. Aiming flips it and AimingFalse clears it, and both push the result to
    /// the UI, moveControl and the spawners.
    /// </summary>
    private bool isStandUp;

    /// <summary>
    /// Whole seconds since the Unix epoch in UTC, refreshed on each tick; temp keeps the value from
    /// Start.
    /// </summary>
    long time;
    long temp;
    private System.DateTime epochStart;
    private bool usedAiming;
    /// <summary>
    /// Holds WeaponsCharacteristics objects; index 0 (Winchester16) is the fallback for both
    /// lookups.
    /// </summary>
    private ArrayList weapons;

    /// <summary>
    /// Awake runs before Start, so the weapon list exists before Start or other scripts query it.
    /// vSync is off so that the 30 fps cap set by targetFrameRate takes effect.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 0;
        InitializeWapons();
    }

    private void Start()
    {
        isStandUp = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Buttons are found by child index 2 and 5 of interfaceGame, so reordering those children
        // breaks aiming's sprite swaps.
        buttonStand = interfaceGame.transform.GetChild(2).GetComponent<Button>();
        buttonShoot = interfaceGame.transform.GetChild(5).GetComponent<Button>();

        // Without a saved value, the listener keeps its current volume.
        if (PlayerPrefs.HasKey(Global.PARAMETER_VOLUME))
        {
            SetVolume();
        }

        epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // The cast truncates fractional seconds, so 1.9 elapsed seconds becomes 1.
        time = (long)(System.DateTime.UtcNow - epochStart).TotalSeconds;
        temp = time;
        // The coroutine's first tick comes one second later, so every spawner receives StartGame
        // with this same time before any StartFly or StartMove.
        StartCoroutine(StartGame());
        OnClickStart();
    }

    private void InitializeWapons()
    {
        weapons = new ArrayList();
        weapons.Add(new Winchester16());
        weapons.Add(new Winchester12Horizontal());
        weapons.Add(new Winchester12Vertical());
        weapons.Add(new Gun());
        weapons.Add(new Reinfield());
        weapons.Add(new Svd());
    }

    /// <summary>
    /// Does a linear scan where a later match overwrites an earlier one, so with duplicate names
    /// the last one wins. An unknown name returns the first weapon. A list with fewer than two
    /// entries is rebuilt as six new instances.
    /// </summary>
    public WeaponsCharacteristics GetWeaponByName(string name)
    {
        if (weapons.Count < 2)
        {
            InitializeWapons();
        }
        WeaponsCharacteristics weapon = ((WeaponsCharacteristics)(weapons[0]));

        foreach (WeaponsCharacteristics item in weapons)
        {
            if (item.GetName().Equals(name))
            {
                weapon = item;
            }
        }
        return weapon;
    }

    /// <summary>
    /// Same scan as GetWeaponByName but tests isEquip: if several are equipped the last wins, and
    /// if none is equipped the first weapon is returned.
    /// </summary>
    public WeaponsCharacteristics GetWeaponEquiped()
    {
        if (weapons.Count < 2)
        {
            InitializeWapons();
        }
        WeaponsCharacteristics weapon = ((WeaponsCharacteristics)(weapons[0]));

        foreach (WeaponsCharacteristics item in weapons)
        {
            if (item.isEquip())
            {
                weapon = item;
            }
        }
        return weapon;
    }

    private void SetVolume()
    {
        AudioListener.volume = PlayerPrefs.GetFloat(Global.PARAMETER_VOLUME);
    }

    /// <summary>
    /// Component.SendMessage calls a method named StartGame on every script of that spawner's
    /// GameObject. With the default options, a missing receiver logs an error instead of failing
    /// silently.
    /// </summary>
    public void OnClickStart()
    {
        if (spawnWoodcock != null)
        {
            (spawnWoodcock.GetComponent(typeof(WoodcockSpawnScript)) as WoodcockSpawnScript).SendMessage("StartGame", time);
        }
        if (spawnGoose != null)
        {
            (spawnGoose.GetComponent(typeof(GooseSpawnScript)) as GooseSpawnScript).SendMessage("StartGame", time);
        }
        if (spawnDuck != null)
        {
            (spawnDuck.GetComponent(typeof(DuckSpawnScript)) as DuckSpawnScript).SendMessage("StartGame", time);
        }

        if (spawnHare != null)
            (spawnHare.GetComponent(typeof(HareSpawnScript)) as HareSpawnScript).SendMessage("StartGame", time);
        if (spawnBoar != null)
            (spawnBoar.GetComponent(typeof(BoarSpawnScript)) as BoarSpawnScript).SendMessage("StartGame", time);
        if (spawnFox != null)
            (spawnFox.GetComponent(typeof(FoxSpawnScript)) as FoxSpawnScript).SendMessage("StartGame", time);
        if (spawnCalf != null)
            (spawnCalf.GetComponent(typeof(CalfSpawnScript)) as CalfSpawnScript).SendMessage("StartGame", time);
        if (spawnTarget != null)
            (spawnTarget.GetComponent(typeof(TargetSpawnScript)) as TargetSpawnScript).SendMessage("StartGame", time);
        if (spawnTarget1 != null)
            (spawnTarget1.GetComponent(typeof(TargetSpawnScript)) as TargetSpawnScript).SendMessage("StartGame", time);
        if (spawnTargetBoar != null)
            (spawnTargetBoar.GetComponent(typeof(TargetBoarSpawnScrit)) as TargetBoarSpawnScrit).SendMessage("StartGame", time);
        if (spawnTargetPlate != null)
            (spawnTargetPlate.GetComponent(typeof(TargetPlateSpawnScript)) as TargetPlateSpawnScript).SendMessage("StartGame", time);

        joystick.SetActive(true);
        interfaceGame.SetActive(true);
    }

    /// <summary>
    /// Writes the count as plain digits, e.g. 7 becomes "7", and makes the result text visible.
    /// </summary>
    private void ShowResult(int countKill)
    {
        textResult.text = countKill.ToString();
        textResult.gameObject.SetActive(true);
    }

    /// <summary>
    /// The target name is stored before the "Loading" scene starts loading, so that scene can read
    /// it from PlayerPrefs.
    /// </summary>
    public void Exit()
    {
        PlayerPrefs.SetString(Global.SCENE_TARGET_NAME, "Home");
        SceneManager.LoadSceneAsync("Loading");
    }

    /// <summary>
    /// Opens the settings panel and selects its screen 0.
    /// </summary>
    public void Settings()
    {
        settings.SetActive(true);
        manageSettings.SetScreen(0);
    }

    /// <summary>
    /// Reports aiming to analytics once: after the PlayerPrefs flag is saved, later calls skip the
    /// report. Each call flips the scope state. From false it becomes true, giving the green back
    /// sprite, the white shot sprite and WeaponScoped(true); a second call returns to the gray
    /// sprites and WeaponScoped(false).
    /// </summary>
    public void Aiming()
    {
        if (!PlayerPrefs.HasKey(Global.PARAMETER_USED_AIMING))
        {
            Analytics.SendMessage(Analytics.MESSAGE_USED_AIMING);
            PlayerPrefs.SetInt(Global.PARAMETER_USED_AIMING, 1);
        }

        isStandUp = !isStandUp;
        if (isStandUp)
        {
            buttonStand.image.sprite = buttonBackGreen;
            buttonShoot.image.sprite = buttonShotWhite;
            moveControl.WeaponScoped(isStandUp);
        }
        else
        {
            buttonStand.image.sprite = buttonBackGray;
            buttonShoot.image.sprite = buttonShootGray;
            moveControl.WeaponScoped(isStandUp);
        }
        // All ten spawners, targets included, are told the new stance.
        if (spawnWoodcock != null)
        {
            (spawnWoodcock.GetComponent(typeof(WoodcockSpawnScript)) as WoodcockSpawnScript).StandUp(isStandUp);
        }
        if (spawnGoose != null)
        {
            (spawnGoose.GetComponent(typeof(GooseSpawnScript)) as GooseSpawnScript).StandUp(isStandUp);
        }
        if (spawnDuck != null)
        {
            (spawnDuck.GetComponent(typeof(DuckSpawnScript)) as DuckSpawnScript).StandUp(isStandUp);
        }

        if (spawnHare != null)
            (spawnHare.GetComponent(typeof(HareSpawnScript)) as HareSpawnScript).StandUp(isStandUp);
        if (spawnBoar != null)
            (spawnBoar.GetComponent(typeof(BoarSpawnScript)) as BoarSpawnScript).StandUp(isStandUp);
        if (spawnFox != null)
            (spawnFox.GetComponent(typeof(FoxSpawnScript)) as FoxSpawnScript).StandUp(isStandUp);
        if (spawnCalf != null)
            (spawnCalf.GetComponent(typeof(CalfSpawnScript)) as CalfSpawnScript).StandUp(isStandUp);
        if (spawnTarget != null)
            (spawnTarget.GetComponent(typeof(TargetSpawnScript)) as TargetSpawnScript).StandUp(isStandUp);
        if (spawnTarget1 != null)
            (spawnTarget1.GetComponent(typeof(TargetSpawnScript)) as TargetSpawnScript).StandUp(isStandUp);
        if (spawnTargetBoar != null)
            (spawnTargetBoar.GetComponent(typeof(TargetBoarSpawnScrit)) as TargetBoarSpawnScrit).StandUp(isStandUp);
        if (spawnTargetPlate != null)
            (spawnTargetPlate.GetComponent(typeof(TargetPlateSpawnScript)) as TargetPlateSpawnScript).StandUp(isStandUp);
    }

    /// <summary>
    /// Shares Aiming's one-time analytics report but forces the unscoped state, so it always ends
    /// with the gray sprites, WeaponScoped(false) and StandUp(false) on every spawner, whatever the
    /// previous state.
    /// </summary>
    public void AimingFalse()
    {
        if (!PlayerPrefs.HasKey(Global.PARAMETER_USED_AIMING))
        {
            Analytics.SendMessage(Analytics.MESSAGE_USED_AIMING);
            PlayerPrefs.SetInt(Global.PARAMETER_USED_AIMING, 1);
        }

        isStandUp = false;
        if (isStandUp)
        {
            buttonStand.image.sprite = buttonBackGreen;
            buttonShoot.image.sprite = buttonShotWhite;
            moveControl.WeaponScoped(isStandUp);
        }
        else
        {
            buttonStand.image.sprite = buttonBackGray;
            buttonShoot.image.sprite = buttonShootGray;
            moveControl.WeaponScoped(isStandUp);
        }
        if (spawnWoodcock != null)
        {
            (spawnWoodcock.GetComponent(typeof(WoodcockSpawnScript)) as WoodcockSpawnScript).StandUp(isStandUp);
        }
        if (spawnGoose != null)
        {
            (spawnGoose.GetComponent(typeof(GooseSpawnScript)) as GooseSpawnScript).StandUp(isStandUp);
        }
        if (spawnDuck != null)
        {
            (spawnDuck.GetComponent(typeof(DuckSpawnScript)) as DuckSpawnScript).StandUp(isStandUp);
        }

        if (spawnHare != null)
            (spawnHare.GetComponent(typeof(HareSpawnScript)) as HareSpawnScript).StandUp(isStandUp);
        if (spawnBoar != null)
            (spawnBoar.GetComponent(typeof(BoarSpawnScript)) as BoarSpawnScript).StandUp(isStandUp);
        if (spawnFox != null)
            (spawnFox.GetComponent(typeof(FoxSpawnScript)) as FoxSpawnScript).StandUp(isStandUp);
        if (spawnCalf != null)
            (spawnCalf.GetComponent(typeof(CalfSpawnScript)) as CalfSpawnScript).StandUp(isStandUp);
        if (spawnTarget != null)
            (spawnTarget.GetComponent(typeof(TargetSpawnScript)) as TargetSpawnScript).StandUp(isStandUp);
        if (spawnTarget1 != null)
            (spawnTarget1.GetComponent(typeof(TargetSpawnScript)) as TargetSpawnScript).StandUp(isStandUp);
        if (spawnTargetBoar != null)
            (spawnTargetBoar.GetComponent(typeof(TargetBoarSpawnScrit)) as TargetBoarSpawnScrit).StandUp(isStandUp);
        if (spawnTargetPlate != null)
            (spawnTargetPlate.GetComponent(typeof(TargetPlateSpawnScript)) as TargetPlateSpawnScript).StandUp(isStandUp);
    }

    /// <summary>
    /// Loops until the coroutine is stopped or this object is disabled or destroyed. WaitForSeconds
    /// uses scaled time, so a zero timeScale pauses the ticks.
    /// </summary>
    private IEnumerator StartGame()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            IncreaseTime();
        }
    }

    private void IncreaseTime()
    {
        // Reads the clock on each tick instead of adding 1, so a wait that runs long (e.g. 1.03 s)
        // never makes time drift from the real seconds.
        time = (long)(System.DateTime.UtcNow - epochStart).TotalSeconds;
        // Birds get StartFly; the ground animals and targets get StartMove.
        if (spawnWoodcock != null)
        {
            (spawnWoodcock.GetComponent(typeof(WoodcockSpawnScript)) as WoodcockSpawnScript).SendMessage("StartFly", time);
        }
        if (spawnGoose != null)
        {
            (spawnGoose.GetComponent(typeof(GooseSpawnScript)) as GooseSpawnScript).SendMessage("StartFly", time);
        }
        if (spawnDuck != null)
        {
            (spawnDuck.GetComponent(typeof(DuckSpawnScript)) as DuckSpawnScript).SendMessage("StartFly", time);
        }
        if (spawnHare != null)
            (spawnHare.GetComponent(typeof(HareSpawnScript)) as HareSpawnScript).SendMessage("StartMove", time);
        if (spawnBoar != null)
            (spawnBoar.GetComponent(typeof(BoarSpawnScript)) as BoarSpawnScript).SendMessage("StartMove", time);
        if (spawnFox != null)
            (spawnFox.GetComponent(typeof(FoxSpawnScript)) as FoxSpawnScript).SendMessage("StartMove", time);
        if (spawnCalf != null)
            (spawnCalf.GetComponent(typeof(CalfSpawnScript)) as CalfSpawnScript).SendMessage("StartMove", time);
        if (spawnTarget != null)
            (spawnTarget.GetComponent(typeof(TargetSpawnScript)) as TargetSpawnScript).SendMessage("StartMove", time);
        if (spawnTarget1 != null)
            (spawnTarget1.GetComponent(typeof(TargetSpawnScript)) as TargetSpawnScript).SendMessage("StartMove", time);
        if (spawnTargetBoar != null)
            (spawnTargetBoar.GetComponent(typeof(TargetBoarSpawnScrit)) as TargetBoarSpawnScrit).SendMessage("StartMove", time);
        if (spawnTargetPlate != null)
            (spawnTargetPlate.GetComponent(typeof(TargetPlateSpawnScript)) as TargetPlateSpawnScript).SendMessage("StartMove", time);
    }

    /// <summary>
    /// Only the seven animal spawners react to a shot; the target spawners are left out.
    /// </summary>
    public void SendShotMessage()
    {
        if (spawnWoodcock != null)
        {
            (spawnWoodcock.GetComponent(typeof(WoodcockSpawnScript)) as WoodcockSpawnScript).ChangeFearDistance();
        }
        if (spawnGoose != null)
        {
            (spawnGoose.GetComponent(typeof(GooseSpawnScript)) as GooseSpawnScript).ChangeFearDistance();
        }
        if (spawnDuck != null)
        {
            (spawnDuck.GetComponent(typeof(DuckSpawnScript)) as DuckSpawnScript).ChangeFearDistance();
        }
        if (spawnHare != null)
            (spawnHare.GetComponent(typeof(HareSpawnScript)) as HareSpawnScript).ChangeFearDistance();
        if (spawnBoar != null)
            (spawnBoar.GetComponent(typeof(BoarSpawnScript)) as BoarSpawnScript).ChangeFearDistance();
        if (spawnFox != null)
            (spawnFox.GetComponent(typeof(FoxSpawnScript)) as FoxSpawnScript).ChangeFearDistance();
        if (spawnCalf != null)
            (spawnCalf.GetComponent(typeof(CalfSpawnScript)) as CalfSpawnScript).ChangeFearDistance();
    }

    /// <summary>
    /// Passes the shot's world position to each animal spawner's RunAfterFear; target spawners are
    /// not included.
    /// </summary>
    public void SendShotMessageCollege(Vector3 position)
    {
        if (spawnWoodcock != null)
        {
            (spawnWoodcock.GetComponent(typeof(WoodcockSpawnScript)) as WoodcockSpawnScript).RunAfterFear(position);
        }
        if (spawnGoose != null)
        {
            (spawnGoose.GetComponent(typeof(GooseSpawnScript)) as GooseSpawnScript).RunAfterFear(position);
        }
        if (spawnDuck != null)
        {
            (spawnDuck.GetComponent(typeof(DuckSpawnScript)) as DuckSpawnScript).RunAfterFear(position);
        }
        if (spawnHare != null)
            (spawnHare.GetComponent(typeof(HareSpawnScript)) as HareSpawnScript).RunAfterFear(position);
        if (spawnBoar != null)
            (spawnBoar.GetComponent(typeof(BoarSpawnScript)) as BoarSpawnScript).RunAfterFear(position);
        if (spawnFox != null)
            (spawnFox.GetComponent(typeof(FoxSpawnScript)) as FoxSpawnScript).RunAfterFear(position);
        if (spawnCalf != null)
            (spawnCalf.GetComponent(typeof(CalfSpawnScript)) as CalfSpawnScript).RunAfterFear(position);
    }
}
