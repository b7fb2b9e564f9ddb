// The host's part: typed device commands, one a line, each run on the next frame(s); "dump"
// prints the active scene.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>"wait" runs in real time, so that a phone can connect meanwhile.</summary>
    public static bool Paced;

    /// <summary>
    /// Splits on spaces and drops empty entries, so extra spaces are harmless and a blank line does
    /// nothing. Commands that break out of the switch end with one Engine.Step, so each takes
    /// effect on the next frame. wait, dump and unknown commands return early and add no frame of
    /// their own.
    /// </summary>
    public static void Run(string line)
    {
        var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) return;
        // Parses with the invariant culture, so "0.5" reads the same whatever the machine's locale
        // is; a missing argument throws from the array index.
        float F(int i) => float.Parse(p[i], CultureInfo.InvariantCulture);
        Vector3 V() => new Vector3(F(1), F(2), F(3));
        switch (p[0])
        {
            case "key": if (!Enum.TryParse(p[1], out KeyCode key)) goto default; Input.PressKey(key); break;
            // The frame between press and release lets the press be seen; with the closing step
            // below, a click spans two frames.
            case "click": Input.SetMouseButton(true); Engine.Step(); Input.SetMouseButton(false); break;
            case "down": Input.SetMouseButton(true); break;
            case "up": Input.SetMouseButton(false); break;
            case "move": Input.MoveMouse(F(1), F(2)); break;
            case "axis": Input.SetAxes(F(1), F(2)); break;
            case "trigger": case "grip": case "menu": SteamVR_TrackedController.Press(p[0]); break;
            case "aim": SteamVR_TrackedObject.Aim(V()); break;
            case "look":
                var head = Camera.main.transform;
                head.rotation = Quaternion.LookRotation(V() - head.position);
                break;
            case "drop": if (NetworkManager.singleton) NetworkManager.singleton.DropConnection(); break;
            case "wait": Wait(F(1)); return;
            case "dump": Dump(); return;
            default: Console.WriteLine("unknown command: " + line); return;
        }
        Engine.Step();
    }

    public static void Wait(float seconds)
    {
        // Rounds to whole frames: 1 s at 0.02 s a frame gives 50 steps, and anything under 0.01 s
        // gives none. When Paced, each step also sleeps 20 ms of wall time.
        for (int i = (int)Math.Round(seconds / Engine.FixedStep); i > 0; i--)
        {
            Engine.Step();
            if (Paced) Thread.Sleep((int)(Engine.FixedStep * 1000));
        }
    }

    static void Dump()
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "scene {0} at {1:F2} s", SceneManager.GetActiveScene().name, Time.time));
        foreach (var root in Engine.Roots()) Print(root, 1);
    }

    static void Print(GameObject g, int depth)
    {
        // Leaves out Transforms and disabled Behaviours, appends the text of enabled Text
        // components, and descends only into children that are active in themselves.
        var types = g.GetComponents<Component>().Where(c => c is not Transform && (c is not Behaviour b || b.enabled)).Select(c => c.GetType().Name);
        var texts = g.GetComponents<Text>().Where(t => t.enabled).Select(t => " \"" + t.text + "\"");
        Console.WriteLine(new string(' ', 2 * depth) + g.name + " " + g.transform.position + " [" + string.Join(", ", types) + "]" + string.Concat(texts));
        for (int i = 0; i < g.transform.childCount; i++)
            if (g.transform.GetChild(i).gameObject.activeSelf) Print(g.transform.GetChild(i).gameObject, depth + 1);
    }
}
