/*
 * Checks the SVNetworkManager start modes in the zombie scene and the sync of networked state.
 * StartWithIpFile writes ip.txt, lets the test set the manager's flags, runs one step so the
 * manager starts, and deletes the file in finally, so even a failed start leaves no file for the
 * next test. The remaining tests cover the default host mode, losing a connection, position sync
 * by authority, and serializing pose frames and synced fields.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests : Play
{
    public NetworkTests() : base(Scenes.Zombie) { }

    static SVNetworkManager Manager => One<SVNetworkManager>();
    static ZCZombieSpawner Spawner => (ZCZombieSpawner)XRGameController.Instance;

    void StartWithIpFile(System.Action<SVNetworkManager> flags)
    {
        // The address is padded with spaces and a newline.
        File.WriteAllText("ip.txt", " 127.0.0.1 \n");
        try { flags(Manager); Run("wait 0.02"); }
        finally { File.Delete("ip.txt"); }
    }

    [Fact]
    public void WithoutIpFileTheManagerAlwaysHostsAndReenablingStartsAgain()
    {
        Run("wait 0.02");
        Assert.True(Spawner.isServer && Spawner.isClient);
        Manager.StopHost();
        Manager.enabled = false;
        Manager.enabled = true;
        // Two host starts in total: one at scene start and one when the manager is enabled again.
        Assert.Equal(2, Count("network: host"));
    }

    [Fact]
    public void IpFileServerRunsTheGameLogicWithoutAClient()
    {
        StartWithIpFile(m => m.server = true);
        Assert.Equal(1, Count("127.0.0.1"));
        Assert.True(Spawner.isServer && !Spawner.isClient);
        Run("trigger", "wait 2.1");
        // The server alone runs the spawn logic: one trigger yields two spawn containers within
        // 2.1 s.
        Assert.Equal(2, All<ZCSpawnContainer>().Length);
    }

    [Fact]
    public void IpFileClientFindsNoServerLosesItsManagerAndRunsNoLogic()
    {
        StartWithIpFile(m => m.local = true);
        Assert.Equal(1, Count("network: client to localhost, no server here: disconnected"));
        Assert.Null(One<SVNetworkManager>());
        // After the failed connection the manager object is gone and the spawner is neither server
        // nor client, so the trigger spawns nothing.
        Assert.False(Spawner.isServer || Spawner.isClient);
        Run("trigger", "wait 2.1");
        Assert.Empty(All<ZCSpawnContainer>());
    }

    [Fact]
    public void ServerThatLosesAConnectionStopsAndReloadsTheScene()
    {
        Run("wait 0.02");
        var old = Spawner;
        Run("drop", "wait 0.3");
        // 0.3 s after the drop the spawner is still the same; by 0.5 s the scene has been
        // reloaded, with a new spawner and a second host start.
        Assert.Same(old, Spawner);
        Run("wait 0.2");
        Assert.NotSame(old, Spawner);
        Assert.Equal(2, Count("network: host"));
    }

    [Fact]
    public void AuthorityCopiesThePoseAndOthersFollowIt()
    {
        var sync = One<SVNetworkPosition>();
        Run("wait 0.02");
        sync.transform.localPosition = new Vector3(1, 2, 3);
        Run("wait 0.02");
        // While hosting, the component has authority and copies its local position into position.
        Assert.Equal(new Vector3(1, 2, 3), sync.position);
        Manager.StopHost();
        sync.position = new Vector3(1, 2, 10);
        Run("wait 0.02");
        // After StopHost it follows position instead: the jump from 3 to 10 in z lands at once,
        // but the step from 10 to 9 only gets partway, between 9 and 9.99, in one step.
        Assert.Equal(new Vector3(1, 2, 10), sync.transform.localPosition);
        sync.position = new Vector3(1, 2, 9);
        Run("wait 0.02");
        Assert.InRange(sync.transform.localPosition.z, 9, 9.99f);
    }

    [Fact]
    public void PoseFramesAndSyncedStateRoundTrip()
    {
        var frame = new XPAvatarPoseMapper.PoseFrame
        {
            time = 1.5f,
            joints = new[] { new XPAvatarPoseMapper.PoseJoint { type = HumanBodyBones.Head, rotation = Quaternion.Euler(10, 20, 30) } },
        };
        var writer = new NetworkWriter();
        Unity.GeneratedNetworkCode._WritePoseFrame_XPAvatarPoseMapper(writer, frame);
        Unity.GeneratedNetworkCode._WritePoseFrame_XPAvatarPoseMapper(writer, new XPAvatarPoseMapper.PoseFrame());
        var reader = new NetworkReader(writer.ToArray());
        var back = Unity.GeneratedNetworkCode._ReadPoseFrame_XPAvatarPoseMapper(reader);
        Assert.Equal((1.5f, HumanBodyBones.Head, frame.joints[0].rotation), (back.time, back.joints[0].type, back.joints[0].rotation));
        // A default frame written second reads back with an empty, non-null joints collection.
        Assert.Empty(Unity.GeneratedNetworkCode._ReadPoseFrame_XPAvatarPoseMapper(reader).joints);

        var source = Object.Instantiate(Spawner.spawnContainerPrefab).GetComponent<ZCSpawnContainer>();
        var copy = Object.Instantiate(Spawner.spawnContainerPrefab).GetComponent<ZCSpawnContainer>();
        var clean = new NetworkWriter();
        // Before any change, a delta write reports nothing to send.
        Assert.False(source.OnSerialize(clean, false));
        // Setting eyeHeight through the Network property is what makes the next delta write report
        // a change.
        source.NetworkeyeHeight = 1.7f;
        writer = new NetworkWriter();
        Assert.True(source.OnSerialize(writer, true));
        Assert.True(source.OnSerialize(writer, false));
        reader = new NetworkReader(writer.ToArray());
        // The initial read takes 1.7; the delta read restores 1.7 after the value is reset to 0;
        // the empty delta written before the change leaves it at 1.7.
        copy.OnDeserialize(reader, true);
        Assert.Equal(1.7f, copy.eyeHeight);
        copy.eyeHeight = 0;
        copy.OnDeserialize(reader, false);
        Assert.Equal(1.7f, copy.eyeHeight);
        copy.OnDeserialize(new NetworkReader(clean.ToArray()), false);
        Assert.Equal(1.7f, copy.eyeHeight);
    }
}
