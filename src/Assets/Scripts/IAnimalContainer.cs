/// <summary>
/// Callbacks through which a container learns, with a time stamp, that its animal died, with or
/// without an energy value, or finished a move.
/// </summary>
public interface IAnimalContainer
{
    void Death(long time, int energy);
    void Death(long time);
    void MovingFinish(long time);
}
