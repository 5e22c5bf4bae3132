/*
 * Describes one ammunition type as four parallel per-index tables plus a name and a ray count. The
 * getters read the tables by index, and getLengthCount gives the shared size.
 */
using UnityEngine;

public class k12mBullet : IBullet {
    
    private string name = "k12mBullet";
    private int countRay = 1;
    /// <summary>
    /// All four tables hold 15 entries, so indices 0 to 14 are valid for every getter. Any other
    /// index throws IndexOutOfRangeException.
    /// </summary>
    private int[] length = new int[] { 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6 };
    private float[] angle = new float[] { 0, 0, 0, 0, 0, 1, 1, 2, 2, 2, 3, 3, 3, 4, 5 };
    private int[] energy = new int[] { 4200, 3800, 3300, 2700, 2300, 1900, 1500, 1300, 1100, 900, 750, 650, 540, 300, 120 };
    private float[] r = new float[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
    public k12mBullet()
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
