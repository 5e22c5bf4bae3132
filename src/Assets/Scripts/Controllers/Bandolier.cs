/*
 * Tracks the rounds left in the equipped weapon's magazine and shows them in an optional Text.
 * Start finds the weapon through mainScript by the name saved in PlayerPrefs and fills the
 * magazine. Each DecBullet spends one round, and spending the last one starts Reload. Reload waits
 * the weapon's reload time between shotController.StartReload and FinishReload, then refills.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Bandolier : MonoBehaviour
{
    public ShotController shotController;
    public MainScript mainScript;
    public Text text;
    private WeaponsCharacteristics weapon;
    private int currentCount;

    void Start()
    {
        weapon = mainScript.GetWeaponByName(PlayerPrefs.GetString(Global.WEAPON_NAME, "weapon_16"));
        currentCount = weapon.GetCountBullet();
        ShowCount();
    }

    public void DecBullet()
    {
        // At zero nothing happens, so calls made during Reload start no second reload.
        if (currentCount > 0)
        {
            currentCount--;
            ShowCount();
            if (currentCount == 0)
            {
                StartCoroutine(Reload());
            }
        }
    }

    public int GetCurrentCount()
    {
        return currentCount;
    }

    IEnumerator Reload()
    {
        Debug.Log("reload " + weapon.GetName());
        shotController.StartReload();
        yield return new WaitForSeconds(weapon.GetTimeReload());
        currentCount = weapon.GetCountBullet();
        ShowCount();
        shotController.FinishReload();
    }

    void ShowCount()
    {
        if (text != null)
        {
            text.text = currentCount.ToString();
        }
    }
}
