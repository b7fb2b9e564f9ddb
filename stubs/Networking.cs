// Stand-in for UnityEngine.Networking (UNet) in one process: not Unity's code. StartHost makes
// server and local client active and starts every networked scene object; StartClient finds no
// server here, so its connection drops at once. There is no weaver: Rpc and Cmd methods run
// where they are called, and SyncVar fields are written directly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }

    public class NetworkIdentity : MonoBehaviour { }

    public class NetworkConnection { }

    public class NetworkBehaviour : MonoBehaviour
    {
        internal bool serverStarted, clientStarted;
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        /// <summary>
        /// True whenever the server is active, whichever client owns the object, unlike UNet, where
        /// client authority follows ownership.
        /// </summary>
        public bool hasAuthority => isServer;
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual float GetNetworkSendInterval() => 0.1f;
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
        protected uint syncVarDirtyBits { get; private set; }
        /// <summary>
        /// Sets the dirty bit even when the value is unchanged, unlike UNet, which marks only a
        /// changed value; no member here ever clears these bits.
        /// </summary>
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            fieldValue = value;
            syncVarDirtyBits |= dirtyBit;
        }
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }

        public static void Spawn(GameObject obj)
        {
            // Returns silently when the server is inactive, unlike UNet, which logs an error.
            if (!active) return;
            foreach (var g in obj.Subtree().Where(g => g.GetComponent<NetworkIdentity>() != null).ToList()) Start(g);
        }

        /// <summary>OnStartServer, then OnStartClient on a host, once each, on the object's NetworkBehaviours.</summary>
        internal static void Start(GameObject g)
        {
            var behaviours = g.GetComponents<NetworkBehaviour>();
            foreach (var b in behaviours.Where(b => active && !b.serverStarted)) { b.serverStarted = true; b.OnStartServer(); }
            foreach (var b in behaviours.Where(b => NetworkClient.active && !b.clientStarted)) { b.clientStarted = true; b.OnStartClient(); }
        }
    }

    public static class NetworkClient
    {
        public static bool active { get; internal set; }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; private set; }
        public string networkAddress = "localhost";

        void Awake() { singleton = this; }

        public void StartHost() { NetworkServer.active = NetworkClient.active = true; Debug.Log("network: host"); StartSceneObjects(); }
        public void StartServer() { NetworkServer.active = true; Debug.Log("network: server"); StartSceneObjects(); }
        public void StartClient()
        {
            Debug.Log("network: client to " + networkAddress + ", no server here: disconnected");
            OnClientDisconnect(new NetworkConnection());
        }
        public void StopServer()
        {
            NetworkServer.active = false;
            foreach (var b in Engine.components.OfType<NetworkBehaviour>()) b.serverStarted = false;
        }
        public void StopHost()
        {
            StopServer();
            NetworkClient.active = false;
            foreach (var b in Engine.components.OfType<NetworkBehaviour>()) b.clientStarted = false;
        }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnClientDisconnect(NetworkConnection conn) { NetworkClient.active = false; }

        /// <summary>Host side: the network reports a lost connection.</summary>
        public void DropConnection()
        {
            if (NetworkServer.active) OnServerDisconnect(new NetworkConnection());
            else OnClientDisconnect(new NetworkConnection());
        }

        static void StartSceneObjects()
        {
            foreach (var g in Engine.objects.Where(g => g.activeInHierarchy && !g.IsPrefab && g.GetComponent<NetworkIdentity>() != null).ToList())
                NetworkServer.Start(g);
        }
    }

    public class NetworkWriter
    {
        readonly List<byte> bytes = new List<byte>();
        public void Write(float value) => bytes.AddRange(BitConverter.GetBytes(value));
        public void Write(int value) => bytes.AddRange(BitConverter.GetBytes(value));
        public void Write(ushort value) => bytes.AddRange(BitConverter.GetBytes(value));
        public void Write(Quaternion q) { Write(q.x); Write(q.y); Write(q.z); Write(q.w); }
        /// <summary>
        /// Uses seven bits per byte with a high continuation bit, not UNet's own packed format, so
        /// the bytes differ from UNet's.
        /// </summary>
        public void WritePackedUInt32(uint value)
        {
            for (; value >= 0x80; value >>= 7) bytes.Add((byte)(value | 0x80));
            bytes.Add((byte)value);
        }
        public byte[] ToArray() => bytes.ToArray();
    }

    public class NetworkReader
    {
        readonly byte[] bytes;
        int position;
        public NetworkReader(byte[] buffer) { bytes = buffer; }
        byte[] Take(int n) { var r = new byte[n]; Array.Copy(bytes, position, r, 0, n); position += n; return r; }
        public float ReadSingle() => BitConverter.ToSingle(Take(4), 0);
        public int ReadInt32() => BitConverter.ToInt32(Take(4), 0);
        public ushort ReadUInt16() => BitConverter.ToUInt16(Take(2), 0);
        public Quaternion ReadQuaternion() => new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = Take(1)[0];
                value |= (uint)(b & 0x7f) << shift;
                if (b < 0x80) return value;
            }
        }
    }
}
