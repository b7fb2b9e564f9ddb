/*
 * Plays whole rounds in the Zombie scene: the first trigger starts music and waves, zombies bite
 * the player, shots wound and kill, key N kills every zombie, cleared waves bring the boss, and
 * the end screens show the rate and grade and allow a restart. Audio and network activity are
 * checked by counting printed lines such as "audio: Game".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieGameTests : Play
{
    public ZombieGameTests() : base(Scenes.Zombie) { }

    static ZCZombieSpawner Spawner => (ZCZombieSpawner)XRGameController.Instance;
    static ZCUIGameOver Screen => (ZCUIGameOver)XRUIRoot.Instance.gameOver;

    [Fact]
    public void FirstTriggerStartsWavesWhoseZombiesBiteThePlayer()
    {
        // Leaving one zombie type keeps the spawned kinds predictable.
        Spawner.zombies = new[] { Spawner.zombies[0] };
        Run("wait 0.1", "trigger");
        Assert.True(Spawner.Started);
        Assert.Equal(1, Count("audio: Game"));
        Wait(2.1f);
        // At 2.1 s two spawn containers exist; over the next seconds they fade, drop to 0 HP,
        // release two live zombies and disappear.
        Assert.Equal(2, All<ZCSpawnContainer>().Length);
        Wait(1.3f);
        Assert.NotEmpty(All<TweenAlphaSprite>());
        Wait(1);
        Assert.All(All<ZCSpawnContainer>(), c => Assert.Equal(0, c.GetComponent<XRMonster>().CurrentHp));
        Assert.Equal(2, All<ZCZombie>().Count(z => z is not ZCSpawnContainer && z.enabled));
        Wait(4);
        Assert.Empty(All<ZCSpawnContainer>());
        Assert.True(Player.CurrentHp < 20);
    }

    [Fact]
    public void AimedShotsBloodyAndKillAZombieThatIsGoneThreeSecondsLater()
    {
        Run("trigger", "wait 0.2");
        var gun = One<ZCGun>();
        var zombie = Spawn(Spawner.zombies[0], new Vector3(0, 0, 6));
        Run("aim 0 1 6", "click");
        // The "trigger" command fires too, so this click is the second shot and leaves 4 rounds.
        // Each hit takes 2 of the zombie's 4 HP.
        Assert.Equal(4, gun.bullets);
        Assert.NotNull(Named("BloodFx(Clone)"));
        Assert.Equal(2, zombie.GetComponent<XRMonster>().CurrentHp);
        Run("click");
        Assert.Equal(0, zombie.GetComponent<XRMonster>().CurrentHp);
        // The dead zombie must still exist at 2.9 s and be gone by 3.1 s.
        Wait(2.9f);
        Assert.True(zombie);
        Wait(0.2f);
        Assert.False(zombie);
        // Aiming at the ground and firing must show the miss effect.
        Run("aim 0 0 3", "trigger");
        Assert.NotNull(Named("MissFx(Clone)"));
    }

    [Fact]
    public void KeyNKillsEveryZombie()
    {
        Run("trigger");
        var zombies = new[] { Spawn(Spawner.zombies[0], new Vector3(0, 0, 6)), Spawn(Spawner.zombies[0], new Vector3(5, 0, 3)) };
        Run("key N");
        Assert.All(zombies, z => Assert.Equal(0, z.GetComponent<XRMonster>().CurrentHp));
    }

    [Fact]
    public void ClearedWavesBringTheBossWhoseDeathShowsVictoryThreeSecondsLater()
    {
        Run("trigger");
        // Kills everything every half second, for up to 60 rounds, until the boss's ZCDeath
        // appears.
        for (int i = 0; i < 60 && !One<ZCDeath>(); i++) Run("key N", "wait 0.5");
        Assert.Equal(1, Count("audio: Boss"));
        Run("key N");
        Wait(2.9f);
        Assert.False(Screen.winStamp.activeSelf);
        Wait(0.2f);
        // Victory shows about 3 s after the boss dies, at a 100% rate. Damage taken afterwards
        // must not show the fail screen or play its sound.
        Assert.True(Screen.victory.activeSelf && Screen.winStamp.activeSelf);
        Assert.Equal("100%", Screen.rateText.text);
        Assert.Equal(1, Count("audio: Win"));
        Player.GetDamage(Hit(100));
        Wait(1);
        Assert.False(Screen.fail.activeSelf);
        Assert.Equal(0, Count("audio: Fail"));
    }

    [Fact]
    public void DeathShowsGameOverWithTheGradeOfTheRateOnceAndEndsTheWaves()
    {
        Run("trigger", "wait 2.1");
        Spawner.DownZombie = 2;
        Player.GetDamage(Hit(100));
        Assert.False(XRUIRoot.Instance.initialTexts[0].enabled);
        Assert.True(Screen.panel.activeSelf && Screen.fail.activeSelf);
        // With DownZombie set to 2, the screen is expected to read "66.6%" and show the grade
        // stamp at index 2.
        Assert.Equal("66.6%", Screen.rateText.text);
        Assert.True(Screen.gradeStamps[2].activeSelf);
        Assert.Equal(1, Count("audio: Fail"));
        Player.GetDamage(Hit(100));
        Run("key N", "wait 3", "key N", "wait 3", "key N", "wait 4");
        // A second death and later waves must not replay the fail sound, spawn containers or bring
        // the boss.
        Assert.Equal(1, Count("audio: Fail"));
        Assert.Empty(All<ZCSpawnContainer>());
        Assert.Null(One<ZCDeath>());
        Assert.False(Screen.victory.activeSelf);
    }

    [Fact]
    public void ClickOnTheEndScreenAfterTwoSecondsRestartsTheScene()
    {
        Run("trigger");
        var old = Spawner;
        Player.GetDamage(Hit(100));
        // A trigger within the first second of the end screen must not restart; a click after more
        // than two seconds must.
        Run("wait 1", "trigger");
        Assert.Same(old, XRGameController.Instance);
        Run("wait 1.1", "click");
        Assert.NotSame(old, XRGameController.Instance);
        Assert.False(Spawner.Started);
        Assert.False(XRUIRoot.Instance.gameOver.panel.activeSelf);
        // "network: host" is printed once for the first load and once for the reload.
        Assert.Equal(2, Count("network: host"));
    }
}
