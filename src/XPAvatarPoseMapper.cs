using UnityEngine;

/// <summary>
/// Pose data that Unity.GeneratedNetworkCode reads and writes.
/// </summary>
public class XPAvatarPoseMapper
{
	public struct PoseJoint
	{
		public HumanBodyBones type;
		public Quaternion rotation;
	}

	public struct PoseFrame
	{
		public float time;
		public PoseJoint[] joints;
	}
}
