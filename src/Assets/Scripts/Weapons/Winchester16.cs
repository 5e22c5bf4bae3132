/*
 * Holds this weapon's stats and saved shop state, with keys ending in "_win16". Unlike the other
 * weapons shown, its bought and equipped flags default to 1 when the keys are absent. A brand-new
 * save therefore treats it as already owned and equipped. Setters write PlayerPrefs and then the
 * field, and equipping also stores the name under Global.WEAPON_NAME.
 */
using System;
using UnityEngine;

public class Winchester16 : WeaponsCharacteristics {
    private static string CAN_BUY_STATE = "can_buy_win16";
    private static string BUY_STATE = "buy_win16";
    private static string EQUIP_STATE = "equip_win16";
    private static string BULLET_STATE = "bullet_equip_win16";
    private string equipedBullet;

    private string name = "weapon_16";
    private float weght = 1.7f; //Вес пистолета
    private float speedShoot = 1f; //Скорость стрельбы
    private int countBullet = 1; //Количество патронов
    private float timeReload = 2; //Время перезарядки
    private float costShoot = 0.7f; //Цена патрона
    private bool canBuy = true; //Доступно ли для покупки
    /// <summary>
    /// The initializers on buy, equiped and canBuy never survive construction, because the
    /// constructor overwrites all three from PlayerPrefs.
    /// </summary>
    private bool buy = true;
    private bool equiped = true;

    private string[] bullets = { "k16DrobSmall", "k16DrobBig", "k16Kartech", "k16Bullet" };
    public Winchester16()
    {
        canBuy = PlayerPrefs.GetInt(CAN_BUY_STATE, 1) == 1;
        buy = PlayerPrefs.GetInt(BUY_STATE, 1) == 1;
        // The default 1 makes this the equipped weapon before anything has ever been saved. It
        // does not write Global.WEAPON_NAME, however; that only happens in SetEquip(true).
        equiped = PlayerPrefs.GetInt(EQUIP_STATE, 1) == 1;
        equipedBullet = PlayerPrefs.GetString(BULLET_STATE, "k16DrobBig");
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
        // Logs every ammunition change to the Unity console before saving it.
        Debug.Log("SetEquipBullet " + value);
        PlayerPrefs.SetString(BULLET_STATE, value);
        equipedBullet = value;
    }

    public String[] getBullets()
    {
        return bullets;
    }
}
