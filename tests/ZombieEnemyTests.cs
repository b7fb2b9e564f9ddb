/*
 * Checks single enemies of the Zombie scene: the bomb zombie, the bat, the boss with its rings of
 * death balls, the zombie wave and the fade-in. Most tests set a huge spawner interval and fire
 * "trigger" to start the game. They then spawn one prefab by hand and advance game time with Wait
 * or stepped waits while watching its state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieEnemyTests : Play
{
    public ZombieEnemyTests() : base(Scenes.Zombie) { }

    static ZCZombieSpawner Spawner => (ZCZombieSpawner)XRGameController.Instance;

    [Fact]
    public void BombZombieBlowsUpOnReachingThePlayer()
    {
        // A huge interval keeps scheduled spawning out of the few seconds this test runs.
        Spawner.interval = 1000;
        Run("trigger");
        var bomb = Spawn(Spawner.zombies[1], new Vector3(0, 0, 2)).GetComponent<XRMonster>();
        Wait(1);
        // The player starts at 20 HP, so the blast is expected to take 10.
        Assert.Equal(10, Player.CurrentHp);
        Assert.Equal(0, bomb.CurrentHp);
        Assert.NotNull(Named("DeadFx(Clone)"));
    }

    [Fact]
    public void BatFliesHighFacingItsWayAttacksEveryTenSecondsAndDropsWhenKilled()
    {
        Spawner.interval = 1000;
        Run("trigger");
        var bat = Spawn(Spawner.zombies[2], new Vector3(0, 2, 3)).GetComponent<ZCbatmove>();
        var monster = bat.GetComponent<XRMonster>();
        Vector3 target = default;
        bool attacked = false;
        // The loop covers 900 steps of 0.02 s, or 18 s of game time, enough for at least one
        // attack at a ten-second pace.
        for (int i = 0; i < 900; i++)
        {
            Run("wait 0.02");
            // Every new target the bat picks must be at least 1.6 high.
            if (i > 0 && bat.targetPosition != target) Assert.True(bat.targetPosition.y >= 1.6f);
            target = bat.targetPosition;
            if (monster.OnSkill && !attacked)
            {
                attacked = true;
                // Only the first attack is checked: the bat must face the player to within 10°.
                Assert.True(Angle(bat.transform.forward, Player.transform.position - bat.transform.position) < 10);
            }
        }
        Assert.True(attacked);
        monster.GetDamage(Hit(5));
        Wait(1.1f);
        Assert.Equal(0, bat.transform.position.y, 3);
    }

    [Fact]
    public void BossSpawnsZombiesVanishesReappearsAndCastsARingOfDeathBalls()
    {
        Spawner.interval = 1000;
        Run("trigger");
        var boss = Spawn(Spawner.bossPrefab, Vector3.forward * 5);
        Wait(4.1f);
        // The boss is expected to vanish by being moved above 1000, then to return 4 to 6 units
        // from the origin and within 60° of forward.
        Assert.True(boss.transform.position.y > 1000);
        Wait(1);
        var p = boss.transform.position;
        Assert.InRange(p.magnitude, 4, 6);
        Assert.InRange(Angle(Vector3.forward, p), 0, 60);
        // Only plain zombies, bombs and bats count here, so the boss's own types and containers do
        // not.
        Assert.Single(All<ZCZombie>(), z => z.GetType() == typeof(ZCZombie) || z is ZCZombieBomb || z is ZCbatmove);
        Wait(2);
        var balls = All<ZCDeathBall>();
        Assert.InRange(balls.Length, 4, 10);
        Wait(2.5f);
        // Each ball that came out must have cost the player at least 1 HP.
        Assert.True(Player.CurrentHp <= 20 - balls.Length);
        balls[0].GetHit(2, Vector3.zero, Vector3.forward);
        Wait(0.1f);
        Assert.False(balls[0].gameObject);
    }

    [Fact]
    public void DeathBallRingsAreEvenlySpacedAroundTheirCentres()
    {
        var root = Spawner.bossPrefab.GetComponent<XRMonster>().skills[0].prefab;
        for (int ring = 0; ring < 5; ring++)
        {
            var centre = new Vector3(10 * ring, 1, 0);
            Spawn(root, centre, 0);
            Run("wait 0.02");
            // Rings are spawned 10 apart, so the filter keeping offsets within about 1 unit of the
            // centre drops balls from earlier rings. Angles are measured in the x–y plane.
            var angles = All<ZCDeathBall>().Select(b => b.targetPosition - centre - Vector3.forward).Where(d => d.magnitude < 1.01f)
                .Select(d => System.Math.Atan2(d.y, d.x) * 180 / System.Math.PI).OrderBy(a => a).ToArray();
            Assert.InRange(angles.Length, 4, 10);
            for (int i = 0; i < angles.Length; i++)
                Assert.Equal(360.0 / angles.Length, (angles[(i + 1) % angles.Length] - angles[i] + 360) % 360, 1);
        }
    }

    [Fact]
    public void ZombieWaveHoldsTheNextWaveAndSpawnsOneHpZombiesThenDies()
    {
        Run("trigger");
        var wave = Spawn(Spawner.zombieWavePrefab, new Vector3(0, 0, 6)).GetComponent<ZCZombieWave>();
        Wait(2.1f);
        // At 2.1 s the wave must still be holding back the next wave's containers.
        Assert.Empty(All<ZCSpawnContainer>());
        Wait(1.5f);
        // At 3.6 s exactly one 1-HP zombie outside a container should exist; at 4.6 s three
        // should, and the wave itself must be dead.
        Assert.Single(All<XRMonster>(), m => m.maxHp == 1 && m != wave && !m.GetComponent<ZCSpawnContainer>());
        Wait(1);
        var spawned = All<XRMonster>().Where(m => m.maxHp == 1 && m != wave).ToArray();
        Assert.Equal(3, spawned.Length);
        Assert.All(spawned, m => Assert.Equal(1, m.CurrentHp));
        Assert.Equal(0, wave.CurrentHp);
    }

    [Fact]
    public void ZombieFadesInWithACopyOfTheAlphaMaterial()
    {
        var zombie = Spawn(Spawner.zombies[0], new Vector3(0, 0, 6));
        var mesh = zombie.GetComponentInChildren<SkinnedMeshRenderer>();
        var skin = mesh.sharedMaterial;
        Wait(0.5f);
        // During the fade the renderer uses a clone of the Alpha material at about half opacity.
        // After 1.1 s the original skin and no fade component must remain.
        Assert.Equal("Alpha(Clone)", mesh.sharedMaterial.name);
        Assert.InRange(mesh.sharedMaterial.color.a, 0.4f, 0.6f);
        Wait(0.6f);
        Assert.Same(skin, mesh.sharedMaterial);
        Assert.Null(zombie.GetComponent<ZCGraduallyAppear>());
    }
}
