using UnityEngine;

/// <summary>
/// The server's game time as this process sees it.
/// </summary>
public static class NetworkTime
{
	public static float time { get { return Time.time; } }
}
