/*
 * Holds the global interaction Type and a TEST_VR constant.
 */
using UnityEngine;

public static class SVInteraction {
	public const bool TEST_VR = true;
	public static SVInteractionType Type { get; set; }
}
