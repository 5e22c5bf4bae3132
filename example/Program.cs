// The start: loads a scene of the game (Unity's part) and runs its frames in real time, while typed lines
// stand for touches: press NAME | drag NAME X Y | release NAME | wait SECONDS | screen | quit
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Holds each object under a drag and the last screen point given for it. An entry means a drag
    /// is in progress, so the first drag on an object sends pointer-down and later ones send a
    /// delta. Release removes the entry.
    /// </summary>
    static readonly Dictionary<GameObject, Vector2> touches = new Dictionary<GameObject, Vector2>();

    public static void Main(string[] args)
    {
        Scenes.RegisterAll();
        // With no argument the Hunt scene is loaded.
        Host.LoadScene(args.Length > 0 ? args[0] : Scenes.Hunt);
        var lines = new BlockingCollection<string>();
        // Console input is read on a background thread into the queue. At end of input,
        // CompleteAdding lets IsCompleted turn true once the queued lines are taken. Being a
        // background thread, it does not keep the process alive after Main returns.
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!lines.IsCompleted)
        {
            if (lines.TryTake(out string line))
            {
                // Do returns false only for quit, and returning here ends the program.
                if (!Do(line.Trim())) return;
            }
            else
            {
                // With no line waiting, Host.Run gets 0.001 seconds, and the loop polls again
                // instead of blocking on the queue.
                Host.Run(0.001f);
            }
        }
    }

    // One typed line; false to quit.
    public static bool Do(string line)
    {
        // Empty entries are dropped, so "  press   A" gives ["press", "A"], and a blank line does
        // nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // Everything after the command word, trimmed, is the argument, so names with spaces stay
        // whole: "press Button Decoy" gives "Button Decoy".
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "quit":
                return false;
            case "screen":
                View.Print();
                return true;
            case "wait":
                // The invariant culture makes "0.5" parse the same under any locale. A bad number
                // prints the usage and the program goes on.
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Host.Run(seconds);
                else Host.Output("wait takes seconds: wait 5");
                return true;
            case "press":
                Press(rest);
                return true;
            case "drag":
                // The last two words are the point and everything between is the name: "drag Move
                // Stick 120 40" gives name "Move Stick" and point (120, 40). At least four words
                // are needed.
                if (words.Length >= 4
                    && float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                {
                    Drag(string.Join(" ", words, 1, words.Length - 3), new Vector2(x, y));
                }
                else Host.Output("drag takes a name and a screen point: drag NAME X Y");
                return true;
            case "release":
                Release(rest);
                return true;
        }
        // Command words are matched case-sensitively, so "Press" lands here.
        Host.Output("unknown: " + line + " (press NAME | drag NAME X Y | release NAME | wait SECONDS | screen | quit)");
        return true;
    }

    static GameObject Named(string name)
    {
        // GameObject.Find returns only active objects, so hidden ones count as missing.
        GameObject target = GameObject.Find(name);
        if (target == null) Host.Output("nothing named '" + name + "' on the screen");
        return target;
    }

    public static void Press(string name)
    {
        GameObject target = Named(name);
        if (target == null) return;
        Toggle toggle = target.GetComponent<Toggle>();
        // A toggle is checked before a button and is flipped rather than clicked. A
        // non-interactable toggle or button is ignored without a message.
        if (toggle != null)
        {
            if (toggle.interactable) toggle.isOn = !toggle.isOn;
            return;
        }
        Button button = target.GetComponent<Button>();
        if (button != null)
        {
            // The click listeners are invoked directly, with no pointer events.
            if (button.interactable) button.onClick.Invoke();
        }
        else Host.Output("'" + name + "' is not a button");
    }

    public static void Drag(string name, Vector2 point)
    {
        GameObject target = Named(name);
        if (target == null) return;
        // Built with no event system; only position, delta and pressPosition are filled in.
        PointerEventData data = new PointerEventData(null) { position = point };
        // On a repeated drag the delta is the move since the last point: from (100, 40) to (120,
        // 40) gives (20, 0).
        if (touches.TryGetValue(target, out Vector2 previous)) data.delta = point - previous;
        else
        {
            data.pressPosition = point;
            // On the first drag of an object, its own pointer-down handlers (not its parents') run
            // before the first OnDrag, with the press at the starting point.
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
        }
        touches[target] = point;
        foreach (IDragHandler handler in target.GetComponents<IDragHandler>()) handler.OnDrag(data);
    }

    public static void Release(string name)
    {
        GameObject target = Named(name);
        if (target == null) return;
        // With no drag in progress the point stays (0, 0), and pointer-up is still sent there.
        touches.TryGetValue(target, out Vector2 point);
        touches.Remove(target);
        PointerEventData data = new PointerEventData(null) { position = point };
        foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(data);
    }
}
