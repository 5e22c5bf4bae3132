/*
 * Keeps the stats of one weapon and its persisted shop state. Flags are saved in PlayerPrefs as 1
 * or 0 and the ammunition name as a string, each under a key ending in "_svd". The constructor
 * reads them back, defaulting to purchasable, unowned, unequipped and "k223". Setters update the
 * preference before the field, and equipping also publishes this weapon's name under
 * Global.WEAPON_NAME.
 */
using System;
using UnityEngine;

public class Svd : WeaponsCharacteristics {
    private static string CAN_BUY_STATE = "can_buy_svd";
    private static string BUY_STATE = "buy_svd";
    private static string EQUIP_STATE = "equip_svd";
    private static string BULLET_STATE = "bullet_equip_svd";

    private bool buy;
    private bool equiped;

    private string equipedBullet;

    private string name = "svd";
    private float weght = 4.2f;
    private float speedShoot = 0.9f;
    private int countBullet = 5;
    private float timeReload = 5.1f;
    private float costShoot = 1;
    private bool canBuy = true;

    /// <summary>
    /// getBullets returns this array itself and not a copy. Changing an element through the
    /// returned reference changes it for this object.
    /// </summary>
    private string[] bullets = { "k223", "k223", "k223", "k223" };
    public Svd()
    {
        canBuy = PlayerPrefs.GetInt(CAN_BUY_STATE, 1) == 1;
        buy = PlayerPrefs.GetInt(BUY_STATE, 0) == 1;
        equiped = PlayerPrefs.GetInt(EQUIP_STATE, 0) == 1;
        equipedBullet = PlayerPrefs.GetString(BULLET_STATE, "k223");
    }
    public float GetCostShoot()
    {
        return costShoot;
    }

    public int GetCountBullet()
    {
        return countBullet;
    }

    public string GetName()
    {
        return name;
    }

    public float GetSpeedShoot()
    {
        return speedShoot;
    }

    public float GetWeight()
    {
        return weght;
    }

    public bool isBuy()
    {
        return buy;
    }

    public bool isCanBuy()
    {
        return canBuy;
    }

    public bool isEquip()
    {
        return equiped;
    }

    /// <summary>
    /// SetName changes only the in-memory name; nothing is saved. A new instance starts again from
    /// "svd", but a SetEquip(true) call made after the rename stores the new name.
    /// </summary>
    public void SetName(string name)
    {
        this.name = name;
    }
    public float GetTimeReload()
    {
        return timeReload;
    }

    public void SetCanBuy(bool value)
    {
        PlayerPrefs.SetInt(CAN_BUY_STATE, value ? 1 : 0);
        canBuy = value;
    }

    public void SetBuy(bool value)
    {
        PlayerPrefs.SetInt(BUY_STATE, value ? 1 : 0);
        buy = value;
    }

    public void SetEquip(bool value)
    {
        PlayerPrefs.SetInt(EQUIP_STATE, value ? 1 : 0);
        this.equiped = value;
        // Passing false clears only EQUIP_STATE and leaves the shared weapon name key unchanged.
        if (value)
        {
            PlayerPrefs.SetString(Global.WEAPON_NAME, name);
        }
    }
    public string GetEquipedBullet()
    {
        return equipedBullet;
    }

    public void SetEquipBullet(string value)
    {
        PlayerPrefs.SetString(BULLET_STATE, value);
        equipedBullet = value;
    }

    public String[] getBullets()
    {
        return bullets;
    }
}
