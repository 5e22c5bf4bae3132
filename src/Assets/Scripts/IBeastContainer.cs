/// <summary>
/// Single callback telling a beast container, with a time stamp, that a move has finished.
/// </summary>
public interface IBeastContainer
{
    void MovingFinish(long time);
}
