/*
 * Holds the fixed stats of one weapon and its shop state. The bought, equipped and purchasable
 * flags and the chosen ammunition name are stored in PlayerPrefs under keys unique to this weapon.
 * The constructor reloads them, and on a fresh save it falls back to purchasable, not bought, not
 * equipped, with "k12mDrobBig" as the ammunition. Each setter writes the preference and then the
 * field, so the object and the store agree.
 */
using System;
using UnityEngine;

public class Gun : WeaponsCharacteristics {
    /// <summary>
    /// These keys carry this weapon's own suffix. Giving another weapon class the same suffix would
    /// make both weapons share saved state.
    /// </summary>
    private static string CAN_BUY_STATE = "can_buy_gun";
    private static string BUY_STATE = "buy_gun";
    private static string EQUIP_STATE = "equip_gun";
    private static string BULLET_STATE = "bullet_equip_gun";

    private bool buy;
    private bool equiped;

    private string equipedBullet;

    private string name = "Gun";
    private float weght = 3.4f; //Вес пистолета
    private float speedShoot = 1.2f; //Скорость стрельбы
    private int countBullet = 5; //Количество патронов
    private float timeReload = 4; //Время перезарядки
    private float costShoot = 1; //Цена патрона
    private bool canBuy = true; //Доступно ли для покупки

    /// <summary>
    /// The entries match the strings returned by getName in bullet classes such as k12mKartech. The
    /// default ammunition in the constructor is the second entry.
    /// </summary>
    private string[] bullets = { "k12mDrobSmall", "k12mDrobBig", "k12mKartech", "k12mBullet" };
    public Gun()
    {
        // Flags are stored as 1 or 0. The second argument is returned when the key was never
        // written, so a new player gets canBuy true and buy false.
        canBuy = PlayerPrefs.GetInt(CAN_BUY_STATE, 1) == 1;
        buy = PlayerPrefs.GetInt(BUY_STATE, 0) == 1;
        equiped = PlayerPrefs.GetInt(EQUIP_STATE, 0) == 1;
        equipedBullet = PlayerPrefs.GetString(BULLET_STATE, "k12mDrobBig");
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
        // Only equipping writes Global.WEAPON_NAME. Unequipping leaves that key as it was, so it
        // keeps whichever weapon was equipped last.
        if (value) { 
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
