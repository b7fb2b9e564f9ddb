// Shared start for the tests: a fresh engine, the example's scenes, its typed commands run
// without real-time pacing, and what the scripts print.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    /// <summary>
    /// Keeps the real console writer so Dispose can put it back.
    /// </summary>
    readonly TextWriter stdout = Console.Out;
    /// <summary>
    /// Captures everything the scripts print; Count searches it.
    /// </summary>
    protected readonly StringWriter Out = new StringWriter();

    protected Play(int scene)
    {
        Engine.Reset();
        Scenes.Register();
        // The console is redirected before the scene loads, so lines printed while loading are
        // captured too. Invariant culture keeps printed and parsed numbers using a dot whatever
        // the machine's locale.
        Console.SetOut(Out);
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Engine.LoadScene(scene);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(stdout);
    }

    protected static void Run(params string[] commands) { foreach (var c in commands) Host.Run(c); }
    protected static void Wait(float seconds) => Host.Wait(seconds);
    protected static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    protected static T One<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    /// <summary>
    /// Returns the first match in FindObjectsOfType order, or null if no object has that name.
    /// </summary>
    protected static GameObject Named(string name) => All<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    protected static XRMonster Player => One<XRNetworkFighter>().GetComponent<XRMonster>();
    /// <summary>
    /// Counts every whole line whose trimmed text matches, so repeated prints are all counted.
    /// </summary>
    protected int Count(string printed) => Out.ToString().Split('\n').Count(l => l.Trim() == printed);

    /// <summary>
    /// Places the prefab at the given yaw (180 by default), then spawns it on the network server.
    /// </summary>
    protected static GameObject Spawn(GameObject prefab, Vector3 at, float yaw = 180)
    {
        var g = (GameObject)UnityEngine.Object.Instantiate(prefab, at, Quaternion.Euler(0, yaw, 0));
        UnityEngine.Networking.NetworkServer.Spawn(g);
        return g;
    }

    protected static Skill Hit(float damage, int power = 0) => new Skill { damage = damage, power = power };
    /// <summary>
    /// The clamp stops rounding from pushing the dot product just outside [−1, 1], where Acos would
    /// return NaN.
    /// </summary>
    protected static float Angle(Vector3 a, Vector3 b) => (float)(System.Math.Acos(System.Math.Clamp(Vector3.Dot(a.normalized, b.normalized), -1, 1)) * 180 / System.Math.PI);
}
