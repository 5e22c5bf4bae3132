/*
 * Same shape as the other ammunition classes: parallel tables of 8 entries read by index, with
 * getLengthCount as the bound.
 */
using UnityEngine;

public class k12mDrobSmall : IBullet{
    private string name = "k12mDrobSmall";
    private int countRay = 10;
    private int[] length = new int[] { 16, 14, 13, 12, 10, 8, 6, 4 };
    /// <summary>
    /// new float[8] yields eight zeros. This keeps the angle table the same size as the other
    /// tables, so getAngle returns 0 for every valid index.
    /// </summary>
    private float[] angle = new float[8];
    private int[] energy = new int[] { 210, 160, 140, 125, 90, 55, 30, 15 };
    private float[] r = new float[] { 0.4f, 0.4f,  0.6f, 0.8f, 0.8f, 0.8f, 0.8f, 1};
    public k12mDrobSmall()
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
