/// <summary>
/// Death notices a spawner takes from its creatures, with an optional integer tag;
/// WoodcockSpawnScript treats both alike.
/// </summary>
public interface ISpawnScript
{
    void Death();
    void Death(int tag);
}
