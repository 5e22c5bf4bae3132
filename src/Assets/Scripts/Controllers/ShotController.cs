/*
 * Fires the player's weapon either from a button (OnClick) or automatically when a short crosshair
 * ray stays on a rigidbody long enough (Update). Both paths share flagShoot as a fire gate: a shot
 * clears it, and Shoot reopens it after a weapon-dependent delay only while the bandolier still
 * holds bullets, while StartReload and FinishReload also set it. Manual shots run BalisticCalc,
 * which casts a chain of ray segments over several frames using the IBullet chosen in Start from
 * the stored weapon name; automatic shots push the target directly. Hits on living animals send
 * KillBirdWithForce and may spawn a score popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;


public class ShotController : MonoBehaviour, FireController.OnFireCallbackListener {
    public Transform cameraMain;
    /// <summary>
    /// Shared by Update and BallisticShot; each raycast overwrites it.
    /// </summary>
    private RaycastHit hit;
    public FireController fireController;
    public WeaponScopedController weaponController;
    public MoveScript moveScript;
    /// <summary>
    /// Counts frames in which the crosshair ray has hit a rigidbody while firing is allowed.
    /// </summary>
    private int clk;
    AudioClip audioClipShot;
    AudioSource din;
    public Bandolier bandolier;
    public GameObject gun;
    public GameObject bullet;
    public ParticleSystem smoke;
    public GameObject player;
    // score scoring prefab
    public GameObject score;
    public LevelScript level;
    /// <summary>
    /// Fire gate, cleared by every shot and by StartReload.
    /// </summary>
    bool flagShoot = true;
    bool used_shoot_a = false;
    bool used_shoot_m = false;
    List<IBullet> bulletsType;
    IBullet equipedBullet;
    List<WeaponsCharacteristics> weapons;
    public void OnClick() {
        if (weaponController.isScoped && !moveScript.IsDead && flagShoot) {
            GetComponent<MainScript>().SendShotMessage();
            // The PlayerPrefs key records that the manual-shot analytics event was sent, so it
            // goes out only the first time.
            if (!PlayerPrefs.HasKey(Global.PARAMETER_USED_SHOOT_M)) {
                Analytics.SendMessage(Analytics.MESSAGE_USED_SHOOT_M);
                PlayerPrefs.SetInt(Global.PARAMETER_USED_SHOOT_M, 1);
            }
            flagShoot = false;
            bandolier.DecBullet();
            // When this shot emptied the bandolier, Shoot is not started and the gate stays closed
            // until FinishReload.
            if (bandolier.GetCurrentCount() != 0) {
                StartCoroutine(Shoot());
            }
            weaponController.Shoot();
            CatrigeCase();
            din.PlayOneShot(audioClipShot, 1f);
            StartCoroutine(BalisticCalc());
        }
    }
    IEnumerator BalisticCalc() {
        Vector3 direction = cameraMain.TransformDirection(Vector3.forward);
        Vector3 position = cameraMain.position;
        // Each segment vector already carries its length, so adding it to position gives the start
        // of the next segment.
        Vector3 finalDirection = getFinalDirection(direction, equipedBullet.getLength(0), equipedBullet.getAngle(0));
        for (int i = 0; i < equipedBullet.getLengthCount(); i++) {
            Debug.DrawRay(position, finalDirection, Color.red, 100);
            BallisticShot(position, finalDirection, equipedBullet.getLength(i), equipedBullet.getEnergy(i));
            for (int j = 1; j < equipedBullet.getCountRay(); j++) {
                addedShot(position, finalDirection, equipedBullet.getLength(i), equipedBullet.getEnergy(i), equipedBullet.getR(i), j);
            }
            direction = position;
            position = position + finalDirection;
            if (i < equipedBullet.getLengthCount() - 1) {

                // Dividing by the current length turns the scaled vector back into a unit
                // direction, because the rotation keeps length. That direction is then tilted by
                // the next angle and scaled by the next length. Example: lengths 50 then 30 give a
                // 50-long vector that becomes unit length and then 30 long.
                finalDirection = getFinalDirection(finalDirection / equipedBullet.getLength(i), equipedBullet.getLength(i + 1), equipedBullet.getAngle(i + 1));
            }
            // Each segment is cast about 1/30 s after the previous one, so later segments hit
            // whatever is there at that moment.
            yield return new WaitForSeconds(0.033333335f); //1 frame (1/30)
        }
    }

    /// <summary>
    /// Casts one extra ray parallel to the main one, with its origin shifted by a fraction of r in
    /// a pattern picked by i: 1 and 9 above, 4 below, 2 and 3 low left and right, and 5 to 8 the
    /// four outer corners. Indices outside 1 to 9 cast nothing.
    /// </summary>
    void addedShot(Vector3 position, Vector3 finalDirection, int length, int energy, float r, int i) {
        switch (i) {
            case 1:
                {
                    float y=r/2;
                    position=new Vector3(position.x, position.y+y, position.z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
            case 2:
                {
                    // With sin(yaw - 180) equal to -sin(yaw), the sideways axis (-cos yaw, 0, sin
                    // yaw) is perpendicular to the horizontal forward (sin yaw, 0, cos yaw). So x
                    // and z shift the origin to the player's side without moving it along the aim.
                    float x=-Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)*r/3.4f;
                    float y=-r/2.8f;
                    float z=-Mathf.Sin((player.transform.rotation.eulerAngles.y -180)* Mathf.PI/180)*r/3.4f;
                    position=new Vector3(position.x+x, position.y+y, position.z+z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
            case 3:
                {
                    float x=Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)*r/3.4f;
                    float y=-r/2.8f;
                    float z=Mathf.Sin((player.transform.rotation.eulerAngles.y -180)* Mathf.PI/180)*r/3.4f;
                    position=new Vector3(position.x+x, position.y+y, position.z+z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
            case 4:
                {
                    float x=0;
                    float y=-r;
                    float z=0;
                    position=new Vector3(position.x+x, position.y+y, position.z+z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
            case 5:
                {
                    float x=-Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)*r/1.7f;
                    float y=r/2;
                    float z=-Mathf.Sin((player.transform.rotation.eulerAngles.y -180)* Mathf.PI/180)*r/1.7f;
                    position=new Vector3(position.x+x, position.y+y, position.z+z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
            case 6:
                {
                    float x=Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)*r/1.7f;
                    float y=r/2;
                    float z=Mathf.Sin((player.transform.rotation.eulerAngles.y -180)* Mathf.PI/180)*r/1.7f;
                    position=new Vector3(position.x+x, position.y+y, position.z+z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
            case 7:
                {
                    float x=-Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)*r/1.7f;
                    float y=-r/2;
                    float z=-Mathf.Sin((player.transform.rotation.eulerAngles.y -180)* Mathf.PI/180)*r/1.7f;
                    position=new Vector3(position.x+x, position.y+y, position.z+z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
            case 8:
                {
                    float x=Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)*r/1.7f;
                    float y=-r/2;
                    float z=Mathf.Sin((player.transform.rotation.eulerAngles.y -180)* Mathf.PI/180)*r/1.7f;
                    position=new Vector3(position.x+x, position.y+y, position.z+z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
            case 9:
                {
                    float x=0;
                    float y=r;
                    float z=0;
                    position=new Vector3(position.x+x, position.y+y, position.z+z);
                    BallisticShot(position, finalDirection, length, energy);
                    break;
                }
        }
    }
    void BallisticShot(Vector3 position, Vector3 direction, int lenght, int energy) {
        Debug.DrawRay(position, direction, Color.red, 99);
        // Only hits with a rigidbody count, and the hit object is expected to carry an IAnimalMove
        // component.
        if (Physics.Raycast(position, direction, out hit, lenght)) {
            if (hit.rigidbody) {
                // Objects with exactly this name are skipped.
                if (!hit.transform.name.Equals("12 Gauge BALLE(Clone)")) {
                    
                    if (!(hit.transform.GetComponent(typeof(IAnimalMove)) as IAnimalMove).isDead()) {
                        GetComponent<MainScript>().SendShotMessageCollege(hit.transform.position);
                       
                        // The receiver gets an array of the force (direction times 500) and the
                        // bullet energy; the automatic path in Update sends a plain Vector3
                        // instead.
                        object[] parameters = new object[2];
                        parameters[0] = direction*500;
                        parameters[1] = energy;
                        hit.transform.SendMessage("KillBirdWithForce", parameters);

                        // Checked after KillBirdWithForce, so an energy below 2 means this hit
                        // finished the animal. The same experience value, keyed by the animal's
                        // name, goes to the popup and to the level.
                        if ((hit.transform.GetComponent(typeof(IAnimalMove)) as IAnimalMove).getEnergy() < 2) {
                            GameObject clone = Instantiate(score, hit.transform.position, new Quaternion());
                            (clone.transform.GetComponent(typeof(LookAtPersonage)) as LookAtPersonage).setGameObject(player);
                            (clone.transform.GetComponent(typeof(MoveScore)) as MoveScore).OnStart();
                            (clone.transform.GetComponent(typeof(MoveScore)) as MoveScore).SetCountScore(Expirience.experience[(hit.transform.GetComponent(typeof(IAnimalMove)) as IAnimalMove).getName()]);
                            level.IncreaceCurrentValue(Expirience.experience[(hit.transform.GetComponent(typeof(IAnimalMove)) as IAnimalMove).getName()]);

                            Destroy(clone, 2);
                        }
                    }
                }
            }
        }
    }

    public Vector3 getFinalDirection(Vector3 direction, int length, float angle) {
        // Tilts the direction by angle and splits the rotation between the x and z axes by the
        // player's yaw. At yaw 0 it is all about x, and at yaw 90 all about z with the sign
        // flipped, so for a level aim a positive angle bends the ray downward in both cases. The
        // result is then scaled by length.
        return (Quaternion.Euler((angle) * Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180), 0, (angle) * Mathf.Sin((player.transform.rotation.eulerAngles.y - 180) * Mathf.PI/180)) * direction * length);
    }

    public void CatrigeCase() {
        // The casing is spawned only for the weapon named "Gun", facing opposite the player's yaw,
        // from a fixed child path under the weapon; the smoke below is spawned for every weapon.
        if (PlayerPrefs.GetString(Global.WEAPON_NAME, "weapon_16").Equals("Gun")) {
            Quaternion dirPrefab = new Quaternion();
            dirPrefab.eulerAngles = new Vector3(0, 180, 0) + player.transform.rotation.eulerAngles;
            GameObject shotObject = Instantiate(bullet, weaponController.transform.GetChild(0).transform.GetChild(0).transform.GetChild(2).transform.position, dirPrefab, null);
            Destroy(shotObject, 5f);
            Debug.Log("degree" + player.transform.rotation.eulerAngles.y);
        }
        var dirPrefabSmoke = new Quaternion();
        // Smoke sits 6 units ahead along the player's yaw, shifted vertically by 7 times the sine
        // of the negated pitch of the player's first child, and is parented to the weapon so it
        // follows it.
        var smokeObject = Instantiate(smoke, weaponController.transform.position + new Vector3(6 * Mathf.Sin(player.transform.rotation.eulerAngles.y * Mathf.PI/180), 7 * Mathf.Sin(-player.transform.GetChild(0).transform.rotation.eulerAngles.x  * Mathf.PI/180), 6 * Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)), dirPrefabSmoke, weaponController.transform);
        smokeObject.Play();
    }

    public void addBullet(){
        Debug.Log("addBullet");
        // The three listed weapons spawn the same prefab at the same offset, 1 unit ahead and
        // about 2 below the weapon; any other name spawns nothing.
        switch (PlayerPrefs.GetString(Global.WEAPON_NAME, "weapon_16")){
            case "weapon_16":
            {
                Debug.Log("weapon_16");
                Quaternion dirPrefab = new Quaternion();
                dirPrefab.eulerAngles = new Vector3(0, 180, 0) + player.transform.rotation.eulerAngles;
                GameObject shotObject = Instantiate(bullet, weaponController.transform.position + new Vector3(1 * Mathf.Sin(player.transform.rotation.eulerAngles.y * Mathf.PI/180), 0.6f * Mathf.Sin(-player.transform.GetChild(0).transform.rotation.eulerAngles.x  * Mathf.PI/180) -2, 1 * Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)), dirPrefab, null);
                Destroy(shotObject, 5f);
                break;
            }
            case "winchester_12_horisontal":
            {
                Debug.Log("winchester_12_horisontal");
                Quaternion dirPrefab = new Quaternion();
                dirPrefab.eulerAngles = new Vector3(0, 180, 0) + player.transform.rotation.eulerAngles;
                GameObject shotObject = Instantiate(bullet, weaponController.transform.position + new Vector3(1 * Mathf.Sin(player.transform.rotation.eulerAngles.y * Mathf.PI/180), 0.6f * Mathf.Sin(-player.transform.GetChild(0).transform.rotation.eulerAngles.x  * Mathf.PI/180) -2, 1 * Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)), dirPrefab, null);
                Destroy(shotObject, 5f);
                break;
            }
            case "winchester_12_vertical":
            {
                Debug.Log("winchester_12_vertical");
                Quaternion dirPrefab = new Quaternion();
                dirPrefab.eulerAngles = new Vector3(0, 180, 0) + player.transform.rotation.eulerAngles;
                GameObject shotObject = Instantiate(bullet, weaponController.transform.position + new Vector3(1 * Mathf.Sin(player.transform.rotation.eulerAngles.y * Mathf.PI/180), 0.6f * Mathf.Sin(-player.transform.GetChild(0).transform.rotation.eulerAngles.x  * Mathf.PI/180) -2, 1 * Mathf.Cos(player.transform.rotation.eulerAngles.y * Mathf.PI/180)), dirPrefab, null);
                Destroy(shotObject, 5f);
                break;
            }
        }
    }


    IEnumerator Shoot(){
        
        string weaponName = PlayerPrefs.GetString(Global.WEAPON_NAME);
        // Names not listed keep 1.4 s. With the extra 0.7 s wait below, the gate reopens 1.4 s
        // after a shot for the 0.7 s weapons, 3.15 s for enfield_gun and 2.1 s otherwise.
        float time = 1.4f;
        switch(weaponName){
            case "weapon_16":
                time = 0.7f;
                break;
            case "winchester_12_horisontal":
                time = 0.7f;
                break;
            case "winchester_12_vertical":
                time = 0.7f;
                break;
            case "Gun":
                time = 0.7f;
                break;
            case "enfield_gun":
                time = 2.45f;
                break;
        }
        yield return new WaitForSeconds(time);
        
        yield return new WaitForSeconds(0.7f);
        flagShoot = true;
    }


    void Start(){
        fireController.AddListener(this);
        din = GetComponent<AudioSource>();

        // The AudioSource's assigned clip doubles as the shot sound played with PlayOneShot.
        audioClipShot = din.clip;
        SetEquipedBullet();
    }

    public void SetEquipedBullet(){
        // Rebuilds both lists on each call, then maps the stored weapon name to its bullet name
        // and that name to an IBullet.
        string weaponName = PlayerPrefs.GetString(Global.WEAPON_NAME, "weapon_16");
        weapons = new List<WeaponsCharacteristics>();
        weapons.Add(new Gun());
        weapons.Add(new Winchester12Horizontal());
        weapons.Add(new Winchester12Vertical());
        weapons.Add(new Winchester16());
        weapons.Add(new Reinfield());
        weapons.Add(new Svd());
        bulletsType = new List<IBullet>();
        bulletsType.Add(new k12DrobSmall());
        bulletsType.Add(new k12DrobBig());
        bulletsType.Add(new k12Kartech());
        bulletsType.Add(new k12Bullet());
        bulletsType.Add(new k16DrobSmall());
        bulletsType.Add(new k16DrobBig());
        bulletsType.Add(new k16Kartech());
        bulletsType.Add(new k16Bullet());
        bulletsType.Add(new k12mDrobSmall());
        bulletsType.Add(new k12mDrobBig());
        bulletsType.Add(new k12mKartech());
        bulletsType.Add(new k12mBullet());
        bulletsType.Add(new k223());
        GetBulletByName(GetWeaponByName(weaponName));
    }
    
    public string GetWeaponByName(string name){
        foreach(WeaponsCharacteristics wep in weapons){
            if(wep.GetName().Equals(name)){
                return wep.GetEquipedBullet();
            }
        }
        // An unknown weapon name falls back to the first weapon in the list.
        return weapons[0].GetEquipedBullet();
    }

    public void GetBulletByName(string name){
        // Defaults to the first bullet when no name matches; with duplicate names the last match
        // wins.
        equipedBullet = bulletsType[0];
        foreach(IBullet bullet in bulletsType){
            if(bullet.getName().Equals(name)){
                equipedBullet = bullet;
            }
        }
    }

    // Update is called once per frame
    void Update() {
        //--- check cross ---\\

        //--- make ray from center of camera ---\\
        Vector3 fwd = cameraMain.TransformDirection(Vector3.forward);
        // The ray reaches only 1 unit from the camera.
        if (Physics.Raycast(cameraMain.position, fwd, out hit, 1) && weaponController.isScoped && !moveScript.IsDead && flagShoot) {
            if (hit.rigidbody) {
                //--- if bird is on cross ---\\
                clk++;
                if (clk > 20) {
                    clk = 0;
                    if (!(hit.transform.GetComponent(typeof(IAnimalMove)) as IAnimalMove).isDead()) {
                        if (!PlayerPrefs.HasKey(Global.PARAMETER_USED_SHOOT_A)) {
                            Analytics.SendMessage(Analytics.MESSAGE_USED_SHOOT_A);
                            PlayerPrefs.SetInt(Global.PARAMETER_USED_SHOOT_A, 1);
                        }
                        flagShoot = false;
                        bandolier.DecBullet();
                        CatrigeCase();
                        if (bandolier.GetCurrentCount() != 0) {
                            StartCoroutine(Shoot());
                        }
                        // The automatic shot pushes the target directly along the camera forward,
                        // with no ballistics, score popup or shot message.
                        hit.transform.SendMessage("KillBirdWithForce", fwd* 500);
                        weaponController.Shoot();
                        din.PlayOneShot(audioClipShot, 1f);
                    }
                }
            } else {
                clk = 0;
            }
        }
    }


    public void StartReload() {
        // Blocks firing during a reload until FinishReload reopens the gate.
        flagShoot = false;
    }

    public void FinishReload() {
        flagShoot = true;
    }
}
