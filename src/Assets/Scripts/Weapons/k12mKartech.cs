/*
 * Supplies one ammunition type as parallel tables of 11 entries read by index, plus a name and a
 * ray count of 4.
 */
using UnityEngine;

public class k12mKartech : IBullet{
    private string name = "k12mKartech";
    private int countRay = 4;
    private int[] length = new int[] { 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7};
    private float[] angle = new float[] { 0, 0, 0, 0, 0, 0, 1, 1, 2, 2, 2};
    private int[] energy = new int[] { 720, 650, 590, 530, 470, 410, 360, 300, 240, 180, 120};
    /// <summary>
    /// Unlike the other tables, r grows along the index, from 0.5 at index 0 to 1.75 at index 10.
    /// </summary>
    private float[] r = new float[] { 0.5f, 0.7f, 0.9f, 1, 1, 1, 1, 1.25f, 1.5f, 1.5f, 1.75f};
    public k12mKartech()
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
