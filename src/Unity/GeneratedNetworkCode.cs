/*
 * Serializes pose frames to and from Unity networking streams in a fixed field order: frame time
 * as a float, a 16-bit joint count, then each joint's bone as a 32-bit integer followed by its
 * rotation quaternion. The read and write methods mirror each other, so any change to one side's
 * order must be repeated on the other.
 */
using UnityEngine;
using UnityEngine.Networking;
namespace Unity
{
    public class GeneratedNetworkCode
    {
        public static XPAvatarPoseMapper.PoseJoint _ReadPoseJoint_XPAvatarPoseMapper(NetworkReader reader)
        {
            return new XPAvatarPoseMapper.PoseJoint(){type = (UnityEngine.HumanBodyBones)reader.ReadInt32(), rotation = reader.ReadQuaternion()};
        }
        
        public static XPAvatarPoseMapper.PoseJoint[] _ReadArrayPoseJoint_None(NetworkReader reader)
        {
            // A count of 0 yields an empty array, so a null written by the writer comes back as
            // empty, not null.
            ushort count = reader.ReadUInt16();
            if (count == 0)
            {
                return new XPAvatarPoseMapper.PoseJoint[0];
            }
            XPAvatarPoseMapper.PoseJoint[] array = new XPAvatarPoseMapper.PoseJoint[count];
            for (int i = 0; i < count; i++)
            {
                array[i] = _ReadPoseJoint_XPAvatarPoseMapper(reader);
            }
            return array;
        }
        
        public static XPAvatarPoseMapper.PoseFrame _ReadPoseFrame_XPAvatarPoseMapper(NetworkReader reader)
        {
            return new XPAvatarPoseMapper.PoseFrame(){time = reader.ReadSingle(), joints = _ReadArrayPoseJoint_None(reader)};
        }
        
        public static void _WritePoseJoint_XPAvatarPoseMapper(NetworkWriter writer, XPAvatarPoseMapper.PoseJoint value)
        {
            // The bone enum is sent as its integer value, and the reader casts it back to
            // HumanBodyBones.
            writer.Write((int)value.type);
            writer.Write(value.rotation);
        }
        
        public static void _WriteArrayPoseJoint_None(NetworkWriter writer, XPAvatarPoseMapper.PoseJoint[] value)
        {
            if (value == null)
            {
                // Null is encoded as a zero count with no joint data following.
                writer.Write((ushort)0);
                return;
            }
            ushort count = (ushort)value.Length;
            writer.Write(count);
            ushort index = 0;
            while (index < value.Length)
            {
                _WritePoseJoint_XPAvatarPoseMapper(writer, value[index]);
                index += 1;
            }
        }
        
        public static void _WritePoseFrame_XPAvatarPoseMapper(NetworkWriter writer, XPAvatarPoseMapper.PoseFrame value)
        {
            writer.Write(value.time);
            _WriteArrayPoseJoint_None(writer, value.joints);
        }
    }
}
