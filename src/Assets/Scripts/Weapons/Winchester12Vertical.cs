/*
 * Pairs this weapon's fixed stats with shop state saved in PlayerPrefs under keys ending in
 * "_win12v". The constructor restores purchasable, bought and equipped as 1/0 integers, along with
 * the chosen ammunition string. A fresh save yields purchasable, not owned, not equipped, and
 * "k12DrobBig". Every setter persists first and then updates the field. Equipping additionally
 * copies the current name into Global.WEAPON_NAME for whatever code reads the equipped weapon.
 */
using System;
using UnityEngine;

public class Winchester12Vertical : WeaponsCharacteristics {
    private static string CAN_BUY_STATE = "can_buy_win12v";
    private static string BUY_STATE = "buy_win12v";
    private static string EQUIP_STATE = "equip_win12v";
    private static string BULLET_STATE = "bullet_equip_win12v";

    private bool buy;
    private bool equiped;

    private string equipedBullet;

    private string name = "winchester_12_vertical";
    private float weght = 3; //Вес пистолета
    private float speedShoot = 1f; //Скорость стрельбы
    /// <summary>
    /// countBullet is 2 here, against 5 for Gun. Callers receive it unchanged through
    /// GetCountBullet.
    /// </summary>
    private int countBullet = 2; //Количество патронов
    private float timeReload = 2; //Время перезарядки
    private float costShoot = 1; //Цена патрона
    private bool canBuy = true; //Доступно ли для покупки

    private string[] bullets = { "k12DrobSmall", "k12DrobBig", "k12Kartech", "k12Bullet" };
    public Winchester12Vertical()
    {
        canBuy = PlayerPrefs.GetInt(CAN_BUY_STATE, 1) == 1;
        buy = PlayerPrefs.GetInt(BUY_STATE, 0) == 1;
        equiped = PlayerPrefs.GetInt(EQUIP_STATE, 0) == 1;
        // The default is the second entry of bullets, so a new player starts on that ammunition
        // until SetEquipBullet stores another.
        equipedBullet = PlayerPrefs.GetString(BULLET_STATE, "k12DrobBig");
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

    public string GetEquipedBullet()
    {
        return equipedBullet;
    }

    /// <summary>
    /// The rename is not persisted. It does reach PlayerPrefs when SetEquip(true) runs afterwards,
    /// because that call writes the current name.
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
        if (value)
        {
            PlayerPrefs.SetString(Global.WEAPON_NAME, name);
        }
    }

    /// <summary>
    /// Any string is accepted and saved; nothing checks that value is one of the entries in
    /// bullets.
    /// </summary>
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
