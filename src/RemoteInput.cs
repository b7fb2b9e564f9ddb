/*
 * Static snapshot of the latest phone input. SVControlHost writes it every frame, and any script
 * can read it without holding a reference.
 */
using UnityEngine;

public class RemoteInput {
    public static Vector2 Position { get; set; }
    public static Vector3 Acceleration { get; set; }
    public static Quaternion GyroAttitude { get; set; }
    public static float Magnetic { get; set; }
    public static bool Touch { get; set; }
    public static bool TouchDown { get; set; }
    public static bool TouchUp { get; set; }
}
