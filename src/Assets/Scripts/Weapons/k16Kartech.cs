/*
 * Uses the same length, angle and r tables and ray count as k12mKartech. Only name and energy
 * differ, and energy is lower at each index (500 against 720 at index 0).
 */
using UnityEngine;

public class k16Kartech : IBullet{
    private string name = "k16Kartech";
    private int countRay = 4;
    private int[] length = new int[] { 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7};
    private float[] angle = new float[] { 0, 0, 0, 0, 0, 0, 1, 1, 2, 2, 2};
    /// <summary>
    /// The energy table has 11 entries like the other tables, so getLengthCount, which reads
    /// length, also bounds getEnergy.
    /// </summary>
    private int[] energy = new int[] { 500, 440, 390, 360, 320, 280, 240, 200, 160, 120, 80};
    private float[] r = new float[] { 0.5f, 0.7f, 0.9f, 1, 1, 1, 1, 1.25f, 1.5f, 1.5f, 1.75f};
    public k16Kartech()
    {

    }

    public int getLengthCount()
    {
        return length.Length;
    }

    public int getLength(int index)
    {
        return length[index];
    }

    public float getAngle(int index)
    {
        return angle[index];
    }

    public int getEnergy(int index)
    {
        return energy[index];
    }

    public float getR(int index)
    {
        return r[index];
    }

    public string getName()
    {
        return name;
    }

    public int getCountRay()
    {
        return countRay;
    }
}
