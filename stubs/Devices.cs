// Stand-ins for SteamVR 1.x (SteamVR_TrackedController, SteamVR_TrackedObject, SteamVR_Controller,
// Valve.VR), Steamworks and the standard assets' CrossPlatformInputManager: not their code. No
// headset or Steam here: the host reports the controller's buttons and aim; SteamAPI.Init fails.
using System.Collections.Generic;
using UnityEngine;

public struct ClickedEventArgs
{
    public uint controllerIndex;
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);

public class SteamVR_TrackedController : MonoBehaviour
{
    internal static HashSet<string> pressed = new HashSet<string>(), next = new HashSet<string>();
    public uint controllerIndex;
    public event ClickedEventHandler TriggerClicked, Gripped, MenuButtonClicked;

    /// <summary>Host side: "trigger", "grip" or "menu" is clicked in the next frame.</summary>
    public static void Press(string button) => next.Add(button);
    internal static void BeginFrame() { (pressed, next) = (next, pressed); next.Clear(); }

    void Update()
    {
        var e = new ClickedEventArgs { controllerIndex = controllerIndex };
        if (pressed.Contains("trigger")) TriggerClicked?.Invoke(this, e);
        if (pressed.Contains("grip")) Gripped?.Invoke(this, e);
        if (pressed.Contains("menu")) MenuButtonClicked?.Invoke(this, e);
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    internal static Vector3? aim;
    public Transform origin;

    /// <summary>Host side: the tracked controller turns to face this world point.</summary>
    public static void Aim(Vector3 point) => aim = point;

    void Update()
    {
        if (aim.HasValue) transform.rotation = Quaternion.LookRotation(aim.Value - transform.position);
    }
}

public class SteamVR_Controller
{
    public static Device Input(int deviceIndex) => new Device();

    public class Device
    {
        public void TriggerHapticPulse(ushort durationMicroSec, Valve.VR.EVRButtonId buttonId) { }
    }
}

namespace Valve.VR
{
    public enum EVRButtonId { k_EButton_Axis0 = 32 }
}

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => false;
        public static void Shutdown() { }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();
        public static void RegisterVirtualAxis(VirtualAxis axis) => axes[axis.name] = axis;
        public static float GetAxis(string name) => axes.TryGetValue(name, out var a) ? a.GetValue : 0;

        public class VirtualAxis
        {
            public string name { get; }
            public float GetValue { get; private set; }
            public VirtualAxis(string name) { this.name = name; }
            public void Update(float value) => GetValue = value;
        }
    }
}
