/*
 * Drives the dragon scene through Play's Run and Wait and checks the game flow that F3 starts:
 * level scrolling, feature spawning and cooldowns, obstacle and barricade hits, the order of
 * dragons, victory, defeat and restart. The constructor makes every dragon prefab's interval 1000
 * and disables the scene's XRMonsterController, so dragon attacks and monster skills stay out of
 * each test unless it brings them back. Only narrows the controller's feature list and is called
 * before F3, so spawning already uses the narrowed list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DragonGameTests : Play
{
    public DragonGameTests() : base(Scenes.Dragon)
    {
        foreach (var d in Game.dragonPrefab) d.prefab.GetComponent<XRBeamDragonController>().interval = 1000;
        One<XRMonsterController>().enabled = false;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the scene's controller is not a DRGameController.
    /// </summary>
    static DRGameController Game => (DRGameController)XRGameController.Instance;
    static XRLevelGenerator Level => One<XRLevelGenerator>();

    /// <summary>
    /// Where keeps the controller's own order, not the order of the names, so features[0] and
    /// features[1] below follow the original array.
    /// </summary>
    void Only(params string[] names) => Game.features = Game.features.Where(f => names.Contains(f.feature.name)).ToArray();

    [Fact]
    public void F3ClearsTheEndScreenMovesTheLevelAndBringsTheFirstDragon()
    {
        // Showing the game-over screen and disabling the first initial text first lets the asserts
        // below see F3 undo both.
        XRUIRoot.Instance.ShowGameOverScreen();
        XRUIRoot.Instance.initialTexts[0].enabled = false;
        Run("wait 0.1");
        // The oldest level child and the current LastLevel are kept so that, 2 s after F3, the
        // test can see the oldest destroyed, a new last piece added and the count back at 6.
        var oldest = Level.transform.GetChild(0).gameObject;
        var last = Level.LastLevel;
        Run("key F3");
        Assert.False(XRUIRoot.Instance.gameOver.panel.activeSelf || XRUIRoot.Instance.gameOver.fail.activeSelf);
        Assert.True(XRUIRoot.Instance.initialTexts[0].enabled && Level.moving);
        var dragon = One<XRBeamDragonController>().transform;
        Assert.Equal("DragonInit(Clone)", dragon.parent.name);
        Assert.Equal(Game.dragonPosition.position, dragon.position);
        // An angle under 1 degree means the new dragon faces -z.
        Assert.True(Angle(dragon.forward, -Vector3.forward) < 1);
        Wait(2);
        Assert.NotSame(last, Level.LastLevel);
        Assert.False(oldest);
        Assert.Equal(6, Level.transform.childCount);
    }

    [Fact]
    public void StaticFeaturesComeEveryIntervalWhileAMovingOneHoldsTheNextUntilItPassesAndGoesFiveSecondsLater()
    {
        Only("Obstacle", "Ogre");
        // The obstacle is then due every 2; the ogre's current is preset to 2 so the two kinds
        // take turns.
        Game.features[0].repeatAfter = 2;
        Game.features[1].current = 2;
        Run("key F3", "wait 3.1");
        var obstacle = One<XRObstacleFeature>();
        // Traced: z is 38 to 40 at 3.1 s and 8 to 10 three seconds later, so the obstacle has
        // moved about 30 units toward -z.
        Assert.InRange(obstacle.transform.position.z, 38, 40);
        Wait(3);
        Assert.InRange(obstacle.transform.position.z, 8, 10);
        var ogre = One<XRMonsterFeature>();
        Wait(6);
        // With the ogre still alive, no obstacle is left 6 s later; once the ogre takes 100
        // damage, an obstacle is back within 3.1 s and the ogre's object is gone 2 s after that.
        Assert.Empty(All<XRObstacleFeature>());
        ogre.GetComponent<XRMonster>().GetDamage(Hit(100));
        Wait(3.1f);
        Assert.NotNull(One<XRObstacleFeature>());
        Wait(2);
        Assert.False(ogre.gameObject);
    }

    [Fact]
    public void FeaturesAreDealtOutByCooldown()
    {
        Only("Obstacle", "Barricade");
        foreach (var f in Game.features) f.repeatAfter = 2;
        Run("key F3");
        var kinds = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 4; i++)
        {
            Wait(i == 0 ? 3.1f : 3);
            // The feature with the largest z is the one spawned most recently, since features move
            // toward -z.
            kinds.Add(All<XRGameFeature>().OrderBy(f => f.transform.position.z).Last().GetType().Name);
        }
        Assert.NotEqual(kinds[0], kinds[1]);
        // Kinds must alternate, as A, B, A, B: the first two differ and the last two repeat them.
        Assert.Equal(kinds.Take(2), kinds.Skip(2));
    }

    [Fact]
    public void ObstacleHitsThePlayerAndExplodesOnceThenGoesBehind()
    {
        Only("Obstacle");
        Run("key F3", "wait 7.4");
        var obstacle = All<XRObstacleFeature>().OrderBy(o => o.transform.position.z).First();
        // The player starts at 20 health, so 18 means one obstacle hit for 2; the barricade test
        // below expects 17, a loss of 3.
        Assert.Equal(18, Player.CurrentHp);
        Assert.False(obstacle.explodeObj);
        // Exactly one explosion child shows that the obstacle exploded once and not on every
        // touch.
        Assert.Single(obstacle.GetComponentsInChildren<Transform>(), t => t.name == "ExplosionFx(Clone)");
        Wait(1);
        Assert.False(obstacle);
    }

    [Fact]
    public void BarricadePartThatReachesThePlayerExplodes()
    {
        Only("Barricade");
        Run("key F3", "wait 7.4");
        var first = All<XRCombinedFeature>().OrderBy(f => f.transform.position.z).First();
        Assert.Equal(17, Player.CurrentHp);
        // Of the barricade's parts only one plank is left, with one explosion beside it.
        Assert.Single(first.GetComponentsInChildren<Transform>(), t => t.name == "Plank");
        Assert.Single(first.GetComponentsInChildren<Transform>(), t => t.name == "ExplosionFx(Clone)");
    }

    [Fact]
    public void DragonsComeInTurnTheLastOnesDeathIsVictoryAndF3StartsAfresh()
    {
        Run("key F3", "wait 3.1");
        var red = One<XRBeamDragonController>().gameObject;
        Assert.NotEmpty(All<XRGameFeature>());
        red.GetComponent<XRMonster>().GetDamage(Hit(100));
        // One short step lets the dragon's death take effect before the feature and level checks.
        Run("wait 0.02");
        Assert.Empty(All<XRGameFeature>());
        Assert.False(Level.moving);
        Wait(3);
        Assert.False(red);
        Wait(2);
        var black = One<XRBeamDragonController>();
        Assert.StartsWith("BlackDragon", black.name);
        black.GetComponent<XRMonster>().GetDamage(Hit(100));
        // Victory must not show at 2.9 s after the black dragon's death but must show by 3.1 s.
        Wait(2.9f);
        Assert.False(XRUIRoot.Instance.gameOver.victory.activeSelf);
        Wait(0.2f);
        Assert.True(XRUIRoot.Instance.gameOver.victory.activeSelf);
        Run("key F3");
        Assert.False(XRUIRoot.Instance.gameOver.victory.activeSelf || black);
        Assert.StartsWith("RedDragon", Assert.Single(All<XRBeamDragonController>()).name);
        Assert.Empty(All<XRGameFeature>());
    }

    [Fact]
    public void PlayerDeathShowsGameOverAndClearsFeaturesASecondLater()
    {
        Run("key F3", "wait 3.1");
        Player.GetDamage(Hit(100));
        Assert.False(XRUIRoot.Instance.initialTexts[0].enabled);
        Assert.True(XRUIRoot.Instance.gameOver.fail.activeSelf);
        Assert.False(Level.moving);
        Assert.NotEmpty(All<XRGameFeature>());
        Wait(1.1f);
        Assert.Empty(All<XRGameFeature>());
    }

    /// <summary>
    /// First half: the dragon and the player die in the same frame, and 6 s later no black dragon
    /// has come. Second half: F3 one second after the dragon's death still yields only one red
    /// dragon.
    /// </summary>
    [Fact]
    public void NoNextDragonComesAfterADefeatOrARestartBetweenDragons()
    {
        Run("key F3", "wait 1");
        One<XRBeamDragonController>().GetComponent<XRMonster>().GetDamage(Hit(100));
        Player.GetDamage(Hit(100));
        Wait(6);
        Assert.Empty(All<XRBeamDragonController>());
        Assert.False(Level.moving);
        Run("key F3", "wait 1");
        One<XRBeamDragonController>().GetComponent<XRMonster>().GetDamage(Hit(100));
        Run("wait 1", "key F3");
        Wait(6);
        Assert.StartsWith("RedDragon", Assert.Single(All<XRBeamDragonController>()).name);
    }
}
