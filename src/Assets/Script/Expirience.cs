/*
 * Holds two static lookup tables: points per string key, and the running-total progress at which
 * each level begins. LevelScript reads the level table to size its slider and to decide when a
 * level is reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class Expirience : MonoBehaviour
{

    public static readonly Dictionary<string, int> experience = new Dictionary<string, int> ()
    {
        { "target", 5 },
        { "targetBoar", 10 },
        { "plate", 50 },
        { "boar", 30 },
        { "hare", 14 },
        { "woodcock", 12 },
        { "duck", 10 },
        { "goose", 7 },
        { "fox", 20 },
        { "calf", 25}
    };

    /// <summary>
    /// Entry n is the total progress at which level n starts. Keys run 0 to 8 without gaps, so
    /// Count (9) bounds every levels[level + 1] lookup.
    /// </summary>
    public static readonly Dictionary<int, int> levels = new Dictionary<int, int>()
    {
        { 0, 0},
        { 1, 50 },
        { 2, 200 },
        { 3, 400 },
        { 4, 800 },
        { 5, 1600 },
        { 6, 3200 },
        { 7, 6400 },
        { 8, 100000 }
    };
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
