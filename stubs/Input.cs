// Stand-in for UnityEngine's Time, Input, Screen, Cursor, Application, PlayerPrefs and Debug:
// not Unity's code. The host feeds the devices (keys, mouse, axes) before each frame.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { None, Escape, G, N, P, F3 }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        static bool held, heldNext, pressed, released;
        static Vector2 delta, deltaNext, axes;

        public static Vector3 mousePosition { get; private set; } = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only button 0 is modelled here, so any other button always reads false, unlike Unity,
        /// which also tracks the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;
        /// <summary>
        /// An unknown axis name gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axis) => axis switch
        {
            "Mouse X" => delta.x,
            "Mouse Y" => delta.y,
            "Horizontal" => axes.x,
            "Vertical" => axes.y,
            _ => 0,
        };

        // Host side: what the devices report for the next frame.
        public static void PressKey(KeyCode key) => next.Add(key);
        public static void SetMouseButton(bool down) => heldNext = down;
        public static void MoveMouse(float dx, float dy) => deltaNext = new Vector2(deltaNext.x + dx, deltaNext.y + dy);
        public static void SetAxes(float horizontal, float vertical) => axes = new Vector2(horizontal, vertical);

        internal static void BeginFrame()
        {
            (down, next) = (next, down);
            next.Clear();
            pressed = heldNext && !held;
            released = !heldNext && held;
            held = heldNext;
            delta = deltaNext;
            deltaNext = new Vector2(0, 0);
            mousePosition += (Vector3)delta;
        }

        internal static void Clear()
        {
            down.Clear(); next.Clear();
            held = heldNext = pressed = released = false;
            delta = deltaNext = axes = new Vector2(0, 0);
            mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, whereas Unity reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        /// <summary>No renderer: writes a blank placeholder image (a white 1x1 PNG).</summary>
        public static void CaptureScreenshot(string filename)
        {
            System.IO.File.WriteAllBytes(filename, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC"));
            Debug.Log("screenshot: " + filename);
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Convert.ToString(message, CultureInfo.InvariantCulture));
    }
}
