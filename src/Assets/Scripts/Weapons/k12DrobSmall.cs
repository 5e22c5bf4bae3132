/*
 * IBullet table for a ten-ray load with 8 entries: length 16 down to 4, energy 180 down to 10, and
 * r from 0.4 up to 1. Every angle is zero, because that array is only allocated. An index outside
 * 0..7 throws.
 */
using UnityEngine;

public class k12DrobSmall : IBullet{
    private string name = "k12DrobSmall";
    private int countRay = 10;
    private int[] length = new int[] { 16, 14, 13, 12, 10, 8, 6, 4 };
    private float[] angle = new float[8];
    private int[] energy = new int[] { 180, 135, 115, 95, 75, 45, 27, 10 };
    private float[] r = new float[] { 0.4f, 0.4f, 0.6f, 0.8f, 0.8f, 0.8f, 0.8f, 1 };
    public k12DrobSmall()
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
