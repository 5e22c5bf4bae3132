/*
 * IBullet table for a one-ray cartridge with 20 entries: length 33 down to 14, and energy 3500
 * down to 1000 in steps of 100, then of 150. Angle goes from 0 up to 2 in half steps, and r is
 * fixed at 1. getLengthCount counts only length, so the other arrays must keep 20 entries.
 */
using UnityEngine;

public class k223 : IBullet{
    private string name = "k223";
    private int countRay = 1;
    private int[] length = new int[] { 33, 32, 31, 30, 29, 28, 27, 26, 25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14 };
    private float[] angle = new float[] { 0, 0, 0, 0, 0, 0, 0, 0, 0.5f, 0.5f, 0.5f, 0.5f, 1, 1, 1, 1, 1.5f, 1.5f, 2, 2 };
    private int[] energy = new int[] { 3500, 3400, 3300, 3200, 3100, 3000, 2900, 2800, 2650, 2500, 2350, 2200, 2050, 1900, 1750, 1600, 1450, 1300, 1150, 1000 };
    private float[] r = new float[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
    public k223()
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
