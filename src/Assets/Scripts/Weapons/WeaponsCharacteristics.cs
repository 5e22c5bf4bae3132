/// <summary>
/// What a weapon exposes: name, magazine size, reload time (Bandolier waits it in seconds), whether
/// it is equipped and the name of its equipped bullet.
/// </summary>
public interface WeaponsCharacteristics
{
    string GetName();
    int GetCountBullet();
    float GetTimeReload();
    bool isEquip();
    string GetEquipedBullet();
}
