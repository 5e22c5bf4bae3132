/// <summary>
/// Table of a cartridge: parallel arrays of length, angle, energy and r read by index from 0 to
/// getLengthCount() - 1, plus a name and the number of rays.
/// </summary>
public interface IBullet
{
    int getLengthCount();
    int getLength(int index);
    float getAngle(int index);
    int getEnergy(int index);
    float getR(int index);
    string getName();
    int getCountRay();
}
