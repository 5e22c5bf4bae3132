/*
 * Fixed IBullet table for a one-ray cartridge with 15 entries: length falls from 20 to 6, angle
 * rises from 0 to 5, energy falls from 3600 to 95 and r stays 1. Each getter reads its array at
 * the given index, so an index outside 0..14 throws IndexOutOfRangeException.
 */
using UnityEngine;

public class k12Bullet : IBullet{
    private string name = "k12Bullet";
    private int countRay = 1;
    private int[] length = new int[] { 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6 };
    private float[] angle = new float[] { 0, 0, 0, 0, 0, 1, 1, 2, 2, 2, 3, 3, 3, 4, 5 };
    private int[] energy = new int[] { 3600, 3150, 2750, 2300, 1950, 1600, 1300, 1100, 900, 750, 620, 520, 400, 220, 95 };
    private float[] r = new float[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
    public k12Bullet()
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
