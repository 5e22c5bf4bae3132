// What every test shares: a fresh engine, a PlayerPrefs file of its own, the example's scenes,
// and the player's touches (Program.Press/Drag) to drive them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly List<string> output = new List<string>();
    /// <summary>
    /// A fresh GUID gives every test its own prefs file, so nothing one test saves can reach
    /// another.
    /// </summary>
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "hunting-test-" + Guid.NewGuid().ToString("N") + ".prefs");

    protected GameTest()
    {
        // PlayerPrefs is pointed at this test's file. Restart keeps the same file, which is how a
        // saved value outlives a restart.
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        Host.Reset();
        Host.Output = output.Add;
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        Host.Reset();
        Host.Output = Console.WriteLine;
        File.Delete(prefsFile);
    }

    protected static void Load(string scene)
    {
        Host.LoadScene(scene);
        // Load always runs two frames. FrameEffectsTests counts these two toward its fifty.
        Host.Step(2);
    }

    // The game closed and opened again: only what PlayerPrefs kept in its file is left.
    protected void Restart(string scene)
    {
        Host.Reset();
        Host.Output = output.Add;
        Load(scene);
    }

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    protected static List<T> All<T>() => Host.Live.SelectMany(g => g.GetComponentsInChildren<T>(true)).ToList();

    protected static List<string> Events => Firebase.Analytics.FirebaseAnalytics.Events;

    protected List<string> Errors => output.Where(line => line.StartsWith("[error]")).ToList();

    // Turns the hunter with the turn joystick until the camera looks at the point (one drag a frame, as a finger would).
    protected static void Aim(Vector3 point)
    {
        Transform hunter = GameObject.Find("Capsule").transform;
        Transform eye = hunter.GetChild(0);
        Vector3 to = point - eye.position;
        float yaw = Signed(Quaternion.LookRotation(new Vector3(to.x, 0, to.z)).eulerAngles.y - hunter.eulerAngles.y);
        // Elevation from Atan2 is positive upward, while a positive eulerAngles.x tilts the eye
        // down. Adding the eye's signed tilt gives the pitch still needed from where it looks now.
        float pitch = Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg + Signed(eye.eulerAngles.x);
        Program.Drag("TurnJoystick", new Vector2(300, 300));
        // The drag is scaled at 20 px a degree, so a 10° turn right is a 200 px drag.
        Program.Drag("TurnJoystick", new Vector2(300 + yaw * 20, 300));
        Host.Step(1);
        Program.Drag("TurnJoystick", new Vector2(300 + yaw * 20, 300 + pitch * 20));
        Host.Step(1);
        Program.Release("TurnJoystick");
    }

    static float Signed(float angle)
    {
        angle %= 360;
        // The result lies in [-180, 180]. C# % keeps the dividend's sign, so both ends are folded:
        // 350 gives -10 and -350 gives 10.
        return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
    }
}
