using UnityEngine;
using UnityEngine.Networking;
namespace Unity
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        public static XPAvatarPoseMapper.PoseJoint _ReadPoseJoint_XPAvatarPoseMapper(NetworkReader reader)
        {
            // Initializers run in order, so type is read before rotation, matching the write order
            // below.
            return new XPAvatarPoseMapper.PoseJoint(){type = (UnityEngine.HumanBodyBones)reader.ReadInt32(), rotation = reader.ReadQuaternion()};
        }
        
        public static XPAvatarPoseMapper.PoseJoint[] _ReadArrayPoseJoint_None(NetworkReader reader)
        {
            ushort num = reader.ReadUInt16();
            if (num == 0)
            {
                return new XPAvatarPoseMapper.PoseJoint[0];
            }
            XPAvatarPoseMapper.PoseJoint[] array = new XPAvatarPoseMapper.PoseJoint[(int)num];
            for (int i = 0; i < (int)num; i++)
            {
                array[i] = GeneratedNetworkCode._ReadPoseJoint_XPAvatarPoseMapper(reader);
            }
            return array;
        }
        
        public static XPAvatarPoseMapper.PoseFrame _ReadPoseFrame_XPAvatarPoseMapper(NetworkReader reader)
        {
            // Wire order is time, then a ushort joint count, then each joint; reads must keep this
            // order.
            return new XPAvatarPoseMapper.PoseFrame(){time = reader.ReadSingle(), joints = GeneratedNetworkCode._ReadArrayPoseJoint_None(reader)};
        }
        
        public static void _WritePoseJoint_XPAvatarPoseMapper(NetworkWriter writer, XPAvatarPoseMapper.PoseJoint value)
        {
            // The bone enum travels as its Int32 value, so both ends must agree on its numbering.
            writer.Write((int)value.type);
            writer.Write(value.rotation);
        }
        
        public static void _WriteArrayPoseJoint_None(NetworkWriter writer, XPAvatarPoseMapper.PoseJoint[] value)
        {
            // A null array is sent as count zero, so it comes back as an empty array, never null.
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            ushort num = (ushort)value.Length;
            writer.Write(num);
            ushort num2 = 0;
            while ((int)num2 < value.Length)
            {
                GeneratedNetworkCode._WritePoseJoint_XPAvatarPoseMapper(writer, value[(int)num2]);
                num2 += 1;
            }
        }
        
        public static void _WritePoseFrame_XPAvatarPoseMapper(NetworkWriter writer, XPAvatarPoseMapper.PoseFrame value)
        {
            writer.Write(value.time);
            GeneratedNetworkCode._WriteArrayPoseJoint_None(writer, value.joints);
        }
    }
}
