/*
 * IBullet table for a seven-ray load with 10 entries: length 16 down to 7, energy 300 down to 15,
 * and r growing from 0.4 to 1.5. Angle is left at zero for every entry. getLengthCount counts only
 * length, so the other arrays must match it.
 */
using UnityEngine;

public class k12DrobBig : IBullet{
    private string name = "k12DrobBig";
    private int countRay = 7;
    private int[] length = new int[] { 16, 15, 14, 13, 12, 11, 10, 9, 8, 7 };
    private float[] angle = new float[10];
    private int[] energy = new int[] { 300, 255, 200, 160, 140, 115, 85, 55, 32, 15 };
    private float[] r = new float[] { 0.4f, 0.75f, 0.9f, 1, 1, 1, 1.25f, 1.25f, 1.5f, 1.5f };
    public k12DrobBig()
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
