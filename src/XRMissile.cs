using UnityEngine;

/// <summary>
/// Marks a projectile that obstacles react to.
/// </summary>
public class XRMissile : MonoBehaviour
{
}
