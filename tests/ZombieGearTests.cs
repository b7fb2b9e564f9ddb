/*
 * Covers weapons and pickups in the Zombie scene: magazine and reload, the swipe between gun and
 * machete, ammo clips, medical kits, the pause and credits menu, and the screenshot key. Gun reads
 * the shooter's current weapon, so it follows each swap.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ZombieGearTests : Play
{
    public ZombieGearTests() : base(Scenes.Zombie) { }

    static ZCZombieSpawner Spawner => (ZCZombieSpawner)XRGameController.Instance;
    static ZCGun Gun => One<SVShooter>().gun;

    [Fact]
    public void EmptyMagazineReloadsItselfAndGripReloadsAPartUsedOne()
    {
        Spawner.interval = 1000;
        Run("trigger", "wait 0.2");
        var gun = Gun;
        // With the trigger's own shot, six shots empty the magazine. It then reloads by itself
        // from 12 spare rounds to (6, 6), and while reloading is true clicks fire nothing.
        for (int i = 0; i < 5; i++) Run("click");
        Run("wait 0.02");
        Assert.Equal((6, 6, true), (gun.bullets, gun.spareBullets, gun.reloading));
        Run("click");
        Assert.Equal(6, gun.bullets);
        // After the reload, one shot then grip tops the magazine up from the spares: 5 + 1 = 6,
        // leaving 5 spare.
        Run("wait 1.1", "click", "grip");
        Assert.Equal((6, 5), (gun.bullets, gun.spareBullets));
        var hud = One<ZCUIBulletsChecker>();
        Assert.Equal("0", hud.spareBullets.text);
        Run("wait 1.1", "click", "click", "wait 0.02");
        Assert.Equal(4, hud.bulletPictures.Count(p => p.gameObject.activeSelf));
        // With no spare rounds left, grip must leave the magazine as it is.
        gun.spareBullets = 0;
        Run("grip");
        Assert.Equal(4, gun.bullets);
    }

    [Fact]
    public void SwipeSwapsToTheMacheteOncePerPressWhichHitsTheNearestZombie()
    {
        Spawner.interval = 1000;
        Run("trigger", "wait 0.2");
        var gun = Gun;
        var muzzle = Named("MuzzleFx(Clone)").transform;
        var scale = muzzle.localScale.x;
        Run("wait 0.02");
        Assert.InRange(muzzle.localScale.x, 1, 3);
        // The muzzle flash scale must change each step while staying between 1 and 3.
        Assert.NotEqual(scale, muzzle.localScale.x);
        // Two moves within one press still swap weapons only once.
        Run("down", "move 150 0", "move 150 0", "up");
        var machete = One<ZCMachete>();
        Assert.False(gun.gameObject.activeSelf);
        Assert.Same(machete, Gun);
        var near = Spawn(Spawner.zombies[0], new Vector3(0.25f, 0, 1.5f)).GetComponent<XRMonster>();
        var far = Spawn(Spawner.zombies[0], new Vector3(0.25f, 0, 1.9f)).GetComponent<XRMonster>();
        Run("click");
        // The machete hits only the nearer zombie, taking 2 of its 4 HP.
        Assert.Equal((2, 4), (near.CurrentHp, far.CurrentHp));
        // For one step the far zombie is moved inside the machete's reach, and it must take a hit
        // there; moving it away again must not undo the damage.
        far.transform.position = new Vector3(0.25f, 0.3f, 0.9f);
        Run("wait 0.02");
        far.transform.position = new Vector3(5, 0, 5);
        Run("wait 0.02");
        Assert.Equal(2, far.CurrentHp);
        Run("down", "move 150 0", "up");
        Assert.Same(gun, Gun);
    }

    [Fact]
    public void AClipComesWhileNoneIsThereAndGivesEachWeaponRounds()
    {
        Spawner.interval = 1000;
        Run("trigger", "wait 8.1");
        var clip = One<ZCClips>();
        // The first clip arrives at 8.1 s, and no second one appears while it is still there.
        Assert.Equal(new Vector3(1.5f, 1, 1.5f), clip.transform.position);
        Run("wait 8");
        Assert.Single(All<ZCClips>());
        Run("aim 1.5 1 1.5", "click");
        Assert.False(clip);
        // Shooting the clip gives the current gun 32 spare rounds and the other weapon 30.
        Assert.Equal((32, 30), (Gun.spareBullets, One<ZCWeaponChanger>().weapons[1].spareBullets));
        Assert.NotNull(Named("GetBulletFx(Clone)"));
        Run("wait 8");
        // Moving the next clip onto the player picks it up, raising the gun's spares to 40.
        One<ZCClips>().transform.position = new Vector3(0, 1, 0);
        Run("wait 0.02");
        Assert.Empty(All<ZCClips>());
        Assert.Equal(40, Gun.spareBullets);
    }

    [Fact]
    public void AKitComesThreeSecondsAfterItsWaveAndHealsOnTouch()
    {
        // Two empty waves let the kit arrive about 5 s after the trigger.
        Spawner.waveNumbers = new[] { 0, 0 };
        Run("trigger");
        Player.GetDamage(Hit(15));
        Run("wait 4.9");
        Assert.Empty(All<ZCMedicalKit>());
        Run("wait 0.2");
        var kit = One<ZCMedicalKit>();
        Assert.Equal(new Vector3(-1.5f, 1, 1.5f), kit.transform.position);
        kit.transform.position = new Vector3(0, 1, 0);
        Run("wait 0.02");
        // The kit heals 10, taking the player from 5 HP to 15, and is then removed.
        Assert.Equal(15, Player.CurrentHp);
        Assert.NotNull(Named("HealingFx(Clone)"));
        Assert.False(kit);
    }

    [Fact]
    public void MenuTogglesCreditsBeforeTheGameAndPausesItAfter()
    {
        var pause = One<ZCPauseMenu>();
        // Before the game starts, Escape must not pause and the menu command toggles the credits
        // instead.
        Run("key Escape");
        Assert.False(pause.paused);
        Run("menu");
        Assert.True(XRUIRoot.Instance.credits.activeSelf);
        Run("menu", "trigger", "wait 0.2", "key Escape");
        Assert.False(XRUIRoot.Instance.credits.activeSelf);
        Assert.True(pause.paused && pause.obj.activeSelf);
        // While paused, time scale is 0 and clicks must not fire.
        Assert.Equal(0, Time.timeScale);
        int bullets = Gun.bullets;
        Run("click");
        Assert.Equal(bullets, Gun.bullets);
        Run("menu");
        Assert.Equal(1, Time.timeScale);
        Assert.False(pause.obj.activeSelf);
    }

    [Fact]
    public void KeyPWritesAScreenshotNamedByGameTime()
    {
        Run("wait 1", "key P");
        // The file name comes from the game time, formatted with the invariant culture Play sets.
        // The test deletes the file afterwards.
        var file = Time.time + ".png";
        Assert.True(File.Exists(file));
        File.Delete(file);
    }
}
