/*
 * Checks what dragons and monsters do in the dragon scene: a beam dragon's warning and cast,
 * feature monsters waking, moving, casting, taking damage and sinking, a melee hitter's layer
 * filter, a damage zone and the truck's server-only spawning. Only narrows the features to one
 * name and, like the other dragon fixture, slows dragon attacks and disables the monster
 * controller; tests that skip it keep every feature and an active dragon.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DragonSkillTests : Play
{
    public DragonSkillTests() : base(Scenes.Dragon) { }

    static DRGameController Game => (DRGameController)XRGameController.Instance;

    void Only(string name)
    {
        Game.features = Game.features.Where(f => f.feature.name == name).ToArray();
        foreach (var d in Game.dragonPrefab) d.prefab.GetComponent<XRBeamDragonController>().interval = 1000;
        One<XRMonsterController>().enabled = false;
    }

    [Fact]
    public void WaitingLosesTheDefeatStaysAndF3BringsOneFreshDragonThePlayerWearsDown()
    {
        // After 30 s with no input the player has lost; 20 s more leave the dragon's health and
        // the dragon count as they were, so a defeat holds still until F3.
        Run("key F3", "wait 30");
        Assert.True(XRUIRoot.Instance.gameOver.fail.activeSelf);
        var dragon = Assert.Single(All<XRBeamDragonController>()).GetComponent<XRMonster>();
        float hp = dragon.CurrentHp;
        Wait(20);
        Assert.Equal((hp, 1), (dragon.CurrentHp, All<XRBeamDragonController>().Length));
        Assert.False(XRUIRoot.Instance.gameOver.victory.activeSelf || One<XRLevelGenerator>().moving);
        Run("key F3", "wait 2.5");
        var fresh = Assert.Single(All<XRBeamDragonController>()).GetComponent<XRMonster>();
        Assert.StartsWith("RedDragon", fresh.name);
        // The fresh red dragon, 2.5 s after F3, must be alive but have between 1 and 9 health.
        Assert.InRange(fresh.CurrentHp, 1, 9);
    }

    [Fact]
    public void KillingEachMonsterWithGWinsTheGame()
    {
        Run("key F3");
        // At most 40 rounds of G then one second, stopping as soon as victory shows, so a game
        // that never ends fails instead of hanging.
        for (int i = 0; i < 40 && !XRUIRoot.Instance.gameOver.victory.activeSelf; i++) Run("key G", "wait 1");
        Assert.True(XRUIRoot.Instance.gameOver.victory.activeSelf);
        Assert.False(XRUIRoot.Instance.gameOver.fail.activeSelf);
    }

    [Fact]
    public void BeamDragonWarnsSweepsItsBeamsAcrossThePlayerAndWaitsForTheNextCast()
    {
        // A feature interval of 1000 keeps features from spawning during the cast.
        Game.featureInterval = 1000;
        Run("key F3", "wait 3.1");
        var animator = One<XRBeamDragonController>().GetComponent<Animator>();
        Assert.True(Game.featurePaused && Game.dragonCasting);
        Assert.True(XRUIRoot.Instance.fireballsWarning.activeSelf);
        // Timeline after F3: the Beam flag is off at 5.0 s and on at 5.2 s, the beam object
        // appears between 5.2 s and 5.7 s, and by 8.0 s the warning, the beam and all cast flags
        // are gone.
        Wait(1.9f);
        Assert.False(animator.GetBool("Beam"));
        Wait(0.2f);
        Assert.True(animator.GetBool("Beam"));
        Assert.Null(Named("Beam(Clone)"));
        Wait(0.5f);
        Assert.NotNull(Named("Beam(Clone)"));
        Wait(2.3f);
        Assert.False(XRUIRoot.Instance.fireballsWarning.activeSelf);
        Assert.Null(Named("Beam(Clone)"));
        Assert.False(animator.GetBool("Beam") || Game.featurePaused || Game.dragonCasting);
        // A health of 15 to 19.9 means the sweep hit the player at least once but not for more
        // than 5.
        Assert.InRange(Player.CurrentHp, 15, 19.9f);
        Wait(4);
        Assert.False(Game.featurePaused);
    }

    [Fact]
    public void FeatureMonsterArrivesWakesItsControllerAndSinksWhenKilledByG()
    {
        Only("Ogre");
        Run("key F3", "wait 3.1");
        var ogre = One<XRMonsterFeature>();
        Assert.False(ogre.monster.enabled);
        Wait(2);
        Assert.True(ogre.monster.enabled);
        float y = ogre.transform.position.y;
        // Compared to one decimal place; after the second G and 2.1 s the ogre must be exactly 10
        // lower, to three places.
        Assert.Equal(3, y, 1);
        Run("key G");
        Assert.Equal(2, ogre.GetComponent<XRMonster>().CurrentHp);
        Run("key G", "wait 2.1");
        Assert.Equal(y - 10, ogre.transform.position.y, 3);
    }

    [Fact]
    public void MovingFeatureMonsterShiftsSidewaysEveryTwoSeconds()
    {
        Only("Harpy");
        Run("key F3", "wait 5.2");
        var harpy = One<XRMovingMonsterFeature>();
        var xs = Enumerable.Range(0, 3).Select(_ => { Wait(2); return harpy.transform.position.x; }).ToArray();
        Assert.Equal(3, xs.Distinct().Count());
        // The three samples, 2 s apart, must all differ and stay within 2.5 of targetPosition.x,
        // while z stays at 12.
        Assert.All(xs, x => Assert.InRange(x - harpy.targetPosition.x, -2.5f, 2.5f));
        Assert.Equal(12, harpy.transform.position.z, 3);
    }

    [Fact]
    public void MonsterControllerFacesThePlayerAndCastsItsSkillWhichHitsAndShowsTheMeleeFx()
    {
        Only("Ogre");
        Run("key F3", "wait 8");
        var ogre = One<XRMonsterFeature>().transform;
        Vector3 toPlayer = Player.transform.position - ogre.position;
        // Zeroing y compares only the horizontal heading, so height differences do not count.
        toPlayer.y = 0;
        Assert.True(Angle(ogre.forward, toPlayer) < 1);
        // Down from 20 to 14: the cast hit for 6.
        Assert.Equal(14, Player.CurrentHp);
        Assert.NotNull(Named("MeleeFx(Clone)"));
    }

    [Fact]
    public void AHarderHitThanTheStableValueInterruptsTheCast()
    {
        Only("Ogre");
        Run("key F3");
        var ogre = (XRMonster)null;
        // Polls every 0.02 s, up to 500 times (10 s), until an ogre exists and is casting; if none
        // is found by then, the null ogre makes the next line throw and the test fails.
        for (int i = 0; i < 500 && (ogre == null || !ogre.OnSkill); i++) { Run("wait 0.02"); ogre = One<XRMonsterFeature>()?.GetComponent<XRMonster>(); }
        ogre.GetDamage(Hit(1, 1));
        Wait(0.5f);
        // Half a second after the interrupting hit the player is still at 20 and the ogre is no
        // longer casting; 1.5 s later a later cast has taken 3.
        Assert.Equal(20, Player.CurrentHp);
        Assert.False(ogre.OnSkill);
        Wait(1.5f);
        Assert.Equal(17, Player.CurrentHp);
    }

    [Fact]
    public void MeleeHitterSkipsMonstersOutsideItsLayersAndGoes()
    {
        // The hitter is the first skill prefab of the third feature's monster, placed at (0, 1,
        // 0).
        var hitter = (GameObject)Object.Instantiate(Game.features[2].feature.GetComponent<XRMonster>().skills[0].prefab, new Vector3(0, 1, 0), Quaternion.identity);
        hitter.GetComponent<XRMeleeHitter>().hitLayer = 1;
        hitter.GetComponent<XRMeleeHitter>().Cast(Hit(5), Vector3.forward, null);
        Run("wait 0.02");
        // With hitLayer set to 1, the player is not hit, and the hitter is gone after one step.
        Assert.Equal(20, Player.CurrentHp);
        Assert.False(hitter);
    }

    [Fact]
    public void DamageZoneHurtsWhatIsInsideEachIntervalUntilItLeaves()
    {
        Only("Ogre");
        Run("key F3", "wait 3.7");
        var ogre = One<XRMonsterFeature>().GetComponent<XRMonster>();
        // Ogre health is 10 at 3.7 s and 7 at 4.1 s, then still 7 a second later, once the ogre is
        // no longer in the zone.
        Assert.Equal(10, ogre.CurrentHp);
        Wait(0.4f);
        Assert.Equal(7, ogre.CurrentHp);
        Wait(1);
        Assert.Equal(7, ogre.CurrentHp);
    }

    [Fact]
    public void TruckSpawnsACopyOnTheServerOnly()
    {
        var truck = One<XRTruck>();
        Run("wait 0.1");
        truck.GenerateStateObject(Game.dragonInit, new Vector3(1, 2, 3));
        // While the host runs, the copy appears at the given position; after StopHost a second
        // call adds none.
        Assert.Equal(new Vector3(1, 2, 3), Named("DragonInit(Clone)").transform.position);
        UnityEngine.Networking.NetworkManager.singleton.StopHost();
        truck.GenerateStateObject(Game.dragonInit, new Vector3(1, 2, 3));
        Assert.Single(All<Transform>(), t => t.name == "DragonInit(Clone)");
    }
}
