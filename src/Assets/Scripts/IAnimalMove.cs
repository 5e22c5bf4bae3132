/// <summary>
/// Queries an animal mover answers: whether it is dead, its name and its energy.
/// </summary>
public interface IAnimalMove
{
    bool isDead();
    string getName();
    int getEnergy();
}
