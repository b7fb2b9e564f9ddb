// The host's part: the two scenes, built in code as Unity's editor would hold them. Values are
// small so that a whole game fits in about a minute.
using System.Linq;
using ROK;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Build indices given to Engine.RegisterScene; LoadScene looks a scene up by this number.
    /// </summary>
    public const int Zombie = 0, Dragon = 1;

    public static void Register()
    {
        Engine.RegisterScene(Zombie, "zombie", BuildZombie);
        Engine.RegisterScene(Dragon, "dragon", BuildDragon);
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y, z are relative to the parent, or world
    /// coordinates when there is none; the active flag is applied last.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Engine.Prefab marks the object as a prefab root, so Roots skips it and LoadScene does not
    /// wake components on it; it serves as a template for Instantiate.
    /// </summary>
    static GameObject Prefab(string name) => Engine.Prefab(name);
    /// <summary>
    /// Each call makes a separate clip object carrying only the name, so two clips with the same
    /// name are still distinct objects.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// y lifts the collider's centre above the pivot, so a radius 0.4 sphere at y 1 spans heights
    /// 0.6 to 1.4.
    /// </summary>
    static void Sphere(GameObject g, float radius, float y = 0, bool trigger = false)
    {
        var c = g.AddComponent<SphereCollider>();
        c.radius = radius;
        c.center = new Vector3(0, y, 0);
        c.isTrigger = trigger;
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        var t = Obj(name, parent, active: active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// layerMask is stored as given, as a bit mask: callers pass Player, which is already shifted,
    /// 1 &lt;&lt; Dragons, or -1 for every layer.
    /// </summary>
    static GameObject Hitter(string name, float radius, int layerMask)
    {
        var g = Prefab(name);
        var h = g.AddComponent<XRMeleeHitter>();
        h.radius = radius;
        h.hitLayer = layerMask;
        return g;
    }

    /// <summary>
    /// Named defaults give a 0.2 s delay and zero power and stable unless a caller overrides them,
    /// as the dragon scene does with stable: 2 and the swipe does with power 2.
    /// </summary>
    static Skill Skill(string name, GameObject prefab, Transform from, float damage, float delay = 0.2f, int power = 0, int stable = 0) =>
        new Skill { name = name, prefab = prefab, initialPosition = from, damage = damage, delay = delay, power = power, stable = stable };

    /// <summary>
    /// Player is a bit mask while Dragons is a bare layer index: Dragons is assigned to
    /// GameObject.layer directly and shifted only where a mask is needed. If Player were layer 8,
    /// Player would be 256.
    /// </summary>
    static int Player => 1 << LayerMask.NameToLayer("Player");
    static int Dragons => LayerMask.NameToLayer("Dragon");

    /// <summary>Network, phone host with its QR code, the player rig and the spectator camera.</summary>
    static XRNetworkFighter Common(out GameObject spectator, out Transform ui)
    {
        // Both builders start here, so each scene gets its own network manager, control host and
        // canvas. alwaysHost and the other fields are set before any component wakes, because
        // LoadScene wakes components only after the build returns.
        Obj("Network").AddComponent<SVNetworkManager>().alwaysHost = true;
        Obj("ControlHost").AddComponent<SVControlHost>();
        var canvas = Obj("UI");
        ui = canvas.transform;
        var qr = Obj("QRCode", ui, 0, 1.6f, 2, active: false);
        qr.layer = LayerMask.NameToLayer("UI");
        canvas.AddComponent<SVUIQRCodeShower>().image = qr.AddComponent<Image>();

        var player = Obj("Player");
        player.layer = LayerMask.NameToLayer("Player");
        Sphere(player, 0.4f, 1);
        var monster = player.AddComponent<XRMonster>();
        monster.maxHp = 20;
        monster.meleeFx = Prefab("MeleeFx");
        monster.healingFx = Prefab("HealingFx");
        monster.getBulletFx = Prefab("GetBulletFx");
        var fighter = player.AddComponent<XRNetworkFighter>();
        fighter.cameraRoot = Obj("CameraRoot", player.transform).transform;
        // Head is the first and only child of CameraRoot. BuildDragon finds it with GetChild(0),
        // so adding another child ahead of it would change what that call returns.
        Obj("Head", fighter.cameraRoot, 0, 1.6f).AddComponent<Camera>();
        // The spectator camera sits at (0, 5, -8), behind and above the origin; the builders hand
        // it to the spawner or game controller through their Camera field.
        spectator = Obj("Spectator", null, 0, 5, -8);
        spectator.AddComponent<Camera>();
        return fighter;
    }

    /// <summary>The UI root with its initial text, credits, warning and end screen.</summary>
    static XRUIRoot UIRoot<T>(Transform ui, string start, out T gameOver) where T : XRUIGameOver
    {
        // T lets each scene add its own game-over component to the canvas while the shared panel,
        // fail and victory fields are filled here. Every label but the title starts hidden, and
        // fail and victory sit under the hidden panel.
        var root = ui.gameObject.AddComponent<XRUIRoot>();
        root.initialTexts = new[] { Label("Title", ui, start) };
        root.credits = Label("Credits", ui, "Credits: the zombie and dragon team", false).gameObject;
        root.fireballsWarning = Label("FireballsWarning", ui, "Fireballs!", false).gameObject;
        var panel = Obj("GameOver", ui, active: false);
        gameOver = ui.gameObject.AddComponent<T>();
        gameOver.panel = panel;
        gameOver.fail = Label("Fail", panel.transform, "GAME OVER", false).gameObject;
        gameOver.victory = Label("Victory", panel.transform, "VICTORY", false).gameObject;
        root.gameOver = gameOver;
        return root;
    }

    /// <summary>
    /// The player gets a gun and a machete on one tracked hand, plus a HUD and end screen. A Game
    /// object's spawner holds every enemy, pickup and boss template built below. The local Enemy
    /// helper makes all enemies share the same blood and death effect prefabs.
    /// </summary>
    static void BuildZombie()
    {
        var fighter = Common(out var spectator, out var ui);
        var player = fighter.gameObject;
        var shooter = player.AddComponent<SVShooter>();
        shooter.hitMissFx = Prefab("MissFx");
        shooter.hand = Obj("Hand", player.transform, 0.25f, 1.3f, 0.3f).transform;
        shooter.hand.gameObject.AddComponent<SteamVR_TrackedController>();
        shooter.hand.gameObject.AddComponent<SteamVR_TrackedObject>();
        shooter.hand.gameObject.AddComponent<ZCControllerLocator>();
        shooter.hand.gameObject.AddComponent<SVNetworkPosition>();

        var gun = Obj("Gun", shooter.hand).AddComponent<ZCGun>();
        gun.gameObject.AddComponent<Animator>();
        gun.fxPos = Obj("FxPos", gun.transform, 0, 0, 0.2f).transform;
        gun.fx = Prefab("MuzzleFx");
        gun.fx.AddComponent<ZCMuzzle>();
        gun.sound = Clip("Shot");
        gun.empty = Clip("Empty");
        gun.reloadSound = Clip("Reload");
        // The chained assignment starts the magazine full: magazineSize and bullets are both 6,
        // with 12 spare rounds.
        gun.magazineSize = gun.bullets = 6;
        gun.spareBullets = 12;
        gun.distance = 100;
        shooter.gun = gun;

        // The machete is a second ZCGun with 99 rounds and a reach of 2. It starts inactive and is
        // listed after the gun in ZCWeaponChanger, so only the gun is active at the start.
        var machete = Obj("Machete", shooter.hand, active: false).AddComponent<ZCMachete>();
        machete.gameObject.AddComponent<Animator>();
        machete.fxPos = Obj("FxPos", machete.transform, 0, 0, 0.2f).transform;
        machete.magazineSize = machete.bullets = 99;
        machete.distance = 2;
        machete.distanceRange = 1.5f;
        machete.angleRange = 60;
        // The blade's trigger box is 0.8 long along z and centred 0.6 ahead of the machete, so it
        // covers z 0.2 to 1.0.
        var blade = Obj("Blade", machete.transform, 0, 0, 0.6f);
        blade.AddComponent<ZCPhysicalBlade>();
        blade.AddComponent<Rigidbody>();
        var box = blade.AddComponent<BoxCollider>();
        box.size = new Vector3(0.1f, 0.1f, 0.8f);
        box.isTrigger = true;
        player.AddComponent<ZCWeaponChanger>().weapons = new ZCGun[] { gun, machete };

        var root = UIRoot<ZCUIGameOver>(ui, "Pull the trigger to start", out var gameOver);
        gameOver.panel.AddComponent<ZCReloadChecker>();
        var panel = gameOver.panel.transform;
        gameOver.rateText = Label("Rate", panel, "", false);
        gameOver.gradeText = Label("Grade", panel, "GRADE", false).gameObject;
        // One hidden label per grade, kept in gradeStamps in the order F, C, B, A.
        gameOver.gradeStamps = new[] { "F", "C", "B", "A" }.Select(s => Label("Stamp" + s, panel, s, false).gameObject).ToArray();
        gameOver.winStamp = Label("WinStamp", panel, "CLEAR", false).gameObject;
        ui.gameObject.AddComponent<ZCPauseMenu>().obj = Label("Pause", ui, "PAUSED", false).gameObject;
        var hud = ui.gameObject.AddComponent<ZCUIBulletsChecker>();
        hud.gun = gun;
        hud.bulletParent = Obj("Bullets", ui);
        // One Image per magazine round, six here, made from magazineSize at build time; changing
        // the magazine size afterwards does not add or remove images.
        for (int i = 0; i < gun.magazineSize; i++) Obj("Round" + i, hud.bulletParent.transform).AddComponent<Image>();
        hud.spareBullets = Label("Spare", ui, "");

        // A 40 by 40 box one unit thick, centred at y -0.5, so its top face lies at y 0, where the
        // spawn points stand.
        Obj("Ground", null, 0, -0.5f).AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
        var game = Obj("Game");
        game.AddComponent<AudioSource>();
        // Four clips, in the order game, boss, win, fail.
        game.AddComponent<Jukebox>().clips = new[] { Clip("Game"), Clip("Boss"), Clip("Win"), Clip("Fail") };
        game.AddComponent<ZCScreenshots>();
        var spawner = game.AddComponent<ZCZombieSpawner>();
        spawner.Camera = spectator;
        spawner.interval = 2;
        spawner.clipInterval = 8;
        spawner.waveNumbers = new[] { 2, 1 };
        spawner.bossLevel = 2;
        spawner.healthKitEvery = 2;
        // Three spawn points: one 6 units ahead, and two 5 to either side at z 3, all at ground
        // level. The pickups below spawn 1 unit up and 1.5 to either side.
        spawner.spawnPoints = new[] { Obj("Spawn0", null, 0, 0, 6), Obj("Spawn1", null, 5, 0, 3), Obj("Spawn2", null, -5, 0, 3) }.Select(g => g.transform).ToArray();
        spawner.clipSpawnPoints = new[] { Obj("ClipSpawn", null, 1.5f, 1, 1.5f).transform };
        spawner.healthKitSpawnPoints = new[] { Obj("KitSpawn", null, -1.5f, 1, 1.5f).transform };
        spawner.clip = Prefab("Clip");
        // Pickups use trigger spheres of radius 0.3, so they report overlaps without blocking
        // movement.
        Sphere(spawner.clip, 0.3f, 0, true);
        spawner.clip.AddComponent<ZCClips>();
        spawner.healthKit = Prefab("HealthKit");
        Sphere(spawner.healthKit, 0.3f, 0, true);
        spawner.healthKit.AddComponent<ZCMedicalKit>().recoverAmount = 10;

        var blood = Prefab("BloodFx");
        var dead = Prefab("DeadFx");
        var alpha = new Material { name = "Alpha" };
        // Each enemy gets an Animator, a CharacterController, a radius 0.4 sphere raised 1 unit,
        // an XRMonster with the given hp, and a T holding the shared blood and death prefabs. The
        // helper returns the base type, so callers cast to reach subtype fields.
        ZCZombie Enemy<T>(string name, float hp) where T : ZCZombie
        {
            var g = Prefab(name);
            g.AddComponent<Animator>();
            g.AddComponent<CharacterController>();
            Sphere(g, 0.4f, 1);
            g.AddComponent<XRMonster>().maxHp = hp;
            var z = g.AddComponent<T>();
            z.bloodFx = blood;
            z.deadFx = dead;
            z.dieSFX = Clip("ZombieDie");
            return z;
        }
        var zombie = Enemy<ZCZombie>("Zombie", 4);
        var front = Obj("Front", zombie.transform, 0, 1, 0.8f).transform;
        // The bite comes from Front, 0.8 ahead and 1 up, and hits only the Player layer, for 2
        // damage.
        zombie.GetComponent<XRMonster>().skills = new[] { Skill("attack", Hitter("Bite", 0.8f, Player), front, 2) };
        var appear = zombie.gameObject.AddComponent<ZCGraduallyAppear>();
        appear.alphaMaterial = alpha;
        appear.appearTime = 1;
        Obj("Body", zombie.transform).AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material { name = "Skin", mainTexture = new Texture2D(1, 1) };

        var bomb = Enemy<ZCZombieBomb>("BombZombie", 2);
        // The cast succeeds because Enemy<ZCbatmove> returns the ZCbatmove component it added,
        // typed as ZCZombie.
        var bat = (ZCbatmove)Enemy<ZCbatmove>("Bat", 2);
        bat.approachDistance = 3;
        bat.aimPos = Obj("Aim", bat.transform, 0, 0, 0.3f).transform;
        bat.GetComponent<XRMonster>().skills = new[] { Skill("attack", Hitter("BatBite", 0.5f, Player), bat.aimPos, 1) };
        // Three templates: the plain zombie with 4 hp, and the bomb and the bat with 2 each.
        spawner.zombies = new[] { zombie.gameObject, bomb.gameObject, bat.gameObject };

        var container = Prefab("SpawnContainer");
        // The container is a 1 hp monster, so a single hit of 1 damage or more uses up all its
        // health.
        Sphere(container, 0.5f);
        container.AddComponent<Animator>();
        container.AddComponent<XRMonster>().maxHp = 1;
        var spawn = container.AddComponent<ZCSpawnContainer>();
        spawn.eyeDelay = 1;
        spawn.eyePrefab = Prefab("Eye");
        Obj("LeftEye", spawn.eyePrefab.transform, -0.1f).AddComponent<SpriteRenderer>();
        Obj("RightEye", spawn.eyePrefab.transform, 0.1f).AddComponent<SpriteRenderer>();
        spawner.spawnContainerPrefab = container;

        // The zombie wave is a 1 hp target with a ZCZombie of speed 0 and a cap of 3 zombies. The
        // same object serves as zombieWavePrefab and as level 1's unique prefab.
        var wave = Prefab("ZombieWave");
        Sphere(wave, 0.5f, 1);
        wave.AddComponent<Animator>();
        var waveMonster = wave.AddComponent<ZCZombieWave>();
        waveMonster.maxHp = 1;
        waveMonster.maxZombie = 3;
        wave.AddComponent<ZCZombie>().speed = 0;
        spawner.zombieWavePrefab = wave;
        spawner.specialLevels = new[] { new ZCZombieSpawner.SpecialLevel { level = 1, uniquePrefab = wave } };

        // rangeSkill is "range", the name given to the boss's only skill at the end of this
        // method.
        var boss = (ZCDeath)Enemy<ZCDeath>("Death", 6);
        boss.rangeSkill = "range";
        boss.interval = 4;
        boss.zombieInterval = 5;
        var ballRoot = Prefab("DeathBallRoot").AddComponent<ZCDeathBallRoot>();
        var ball = Prefab("DeathBall");
        Sphere(ball, 0.2f);
        // BallShot reaches 8 units, far wider than Bite's 0.8, and hits only the Player layer, for
        // 1 damage.
        var ballShot = Hitter("BallShot", 8, Player);
        ball.AddComponent<XRMonster>().skills = new[] { Skill("Attack", ballShot, ball.transform, 1) };
        var deathBall = ball.AddComponent<ZCDeathBall>();
        deathBall.interval = 2;
        deathBall.speed = 3;
        ballRoot.ballPrefab = ball;
        var hands = Obj("Hands", boss.transform, 0, 1.5f, 0.5f).transform;
        // The range skill spawns the ball root from Hands, 1.5 up and 0.5 ahead, with 0 damage of
        // its own; the 1 damage sits on the ball's own Attack skill.
        boss.GetComponent<XRMonster>().skills = new[] { Skill("range", ballRoot.gameObject, hands, 0) };
        spawner.bossPrefab = boss.gameObject;
    }

    /// <summary>
    /// The player aims with the head camera and a virtual wand, and a start button calls
    /// AutoStartGame. DRGameController gets a level generator, two dragon templates and four
    /// feature templates. A damage zone stands on the features' way in.
    /// </summary>
    static void BuildDragon()
    {
        var fighter = Common(out var spectator, out var ui);
        var player = fighter.gameObject;
        // GetChild(0) is the Head camera made in Common, which gets the focus raycaster.
        var head = fighter.cameraRoot.GetChild(0).gameObject;
        head.AddComponent<SVFocusRaycaster>();
        var calibrator = player.AddComponent<XRCameraCalibrator>();
        calibrator.cameraRoot = fighter.cameraRoot;
        calibrator.bodyRoot = player.transform;
        var wand = Obj("Wand", player.transform, 0.2f, 1.2f, 0.2f).AddComponent<SVVirtualWand>();
        wand.endPoint = Obj("EndPoint", wand.transform, 0, 0, 2).transform;
        // The start button sits on the UI layer, 3 units ahead at height 1.4, with a 1 by 0.6 box
        // collider that a raycast can hit.
        var button = Obj("StartButton", ui, 0, 1.4f, 3);
        button.layer = LayerMask.NameToLayer("UI");
        button.AddComponent<BoxCollider>().size = new Vector3(1, 0.6f, 0.1f);
        button.AddComponent<Button>().onClick.AddListener(fighter.AutoStartGame);
        // The generic game-over component needs no extra fields here, so the out value is
        // discarded.
        UIRoot<XRUIGameOver>(ui, "Press F3 to start", out _);

        var level = Obj("Level").AddComponent<XRLevelGenerator>();
        level.levelPrefabs = new[] { Prefab("Piece") };
        Obj("Truck").AddComponent<XRTruck>();

        var game = Obj("Game").AddComponent<DRGameController>();
        game.Camera = spectator;
        game.level = level;
        game.featureInterval = 2;
        game.featureGenerateDistance = 40;
        game.dragonPosition = Obj("DragonPosition", null, 0, 4, 30).transform;
        // A yaw of 180 turns the marker to face -z, towards the origin 30 units away.
        game.dragonPosition.rotation = Quaternion.Euler(0, 180, 0);
        // The wrapper's own pose puts each dragon at dragonPosition, facing the player.
        game.dragonInit = Prefab("DragonInit");
        game.dragonInit.transform.position = game.dragonPosition.position;
        game.dragonInit.transform.rotation = game.dragonPosition.rotation;
        // The player wears the dragons down: every 2 s a hit at dragonPosition on their layer, which
        // a monster's swipe (power 2) does not break off.
        player.GetComponent<XRMonster>().skills = new[] { Skill("wear", Hitter("DragonHit", 1, 1 << Dragons), game.dragonPosition, 3, stable: 2) };
        player.AddComponent<XRMonsterController>().skills = new[] { new XRMonsterController.WeightedSkill { name = "wear", interval = 2 } };
        // On the monster features' way in, clear of the dragons.
        var zone = Obj("DamageZone", null, 0, 2.5f, 26);
        // A radius of 2 around z 26 spans z 24 to 28, clear of a dragon's radius 1 sphere at z 29
        // to 31. The zone's interval is 0.1 s.
        Sphere(zone, 2, 0, true);
        zone.AddComponent<XRConstantDamage>().interval = 0.1f;

        // Makes each dragon template on the Dragons layer, with a radius 1 sphere, the given hp,
        // and a beam controller with a 3 s interval.
        GameObject Dragon(string name, float hp)
        {
            var g = Prefab(name);
            g.layer = Dragons;
            Sphere(g, 1);
            g.AddComponent<Animator>();
            g.AddComponent<XRMonster>().maxHp = hp;
            var d = g.AddComponent<XRBeamDragonController>();
            d.interval = 3;
            d.beamPrefab = Prefab("Beam");
            d.beamHitPrefab = Prefab("BeamHit");
            d.aimPosition = Obj("Aim", g.transform).transform;
            var mouth = Obj("Mouth", g.transform, 0, 0, 1).transform;
            // Local points: with the dragon at (0, 4, 30) turned round, these sweep across the player.
            d.beams = new[] { (3f, -3f), (-3f, 3f) }.Select(b => new XRBeamDragonController.Beam
            {
                initialPosition = mouth,
                beamStartPosition = Obj("BeamStart", g.transform, b.Item1, -3, 30).transform,
                beamEndPosition = Obj("BeamEnd", g.transform, b.Item2, -3, 30).transform,
                duration = 1,
                damage = 5,
            }).ToArray();
            return g;
        }
        // Red has 12 hp and its own featureInterval of 1 against the scene's 2; Black has 16 hp
        // and keeps the default.
        game.dragonPrefab = new[]
        {
            new DRGameController.DragonSettings { prefab = Dragon("RedDragon", 12), move = true, featureInterval = 1 },
            new DRGameController.DragonSettings { prefab = Dragon("BlackDragon", 16), move = true },
        };

        // The obstacle's trigger box is raised 1 unit to match the crate and fx point. Its
        // explosion prefab is reused by the barricade parts below.
        var obstacle = Prefab("Obstacle");
        obstacle.AddComponent<Rigidbody>();
        var obstacleBox = obstacle.AddComponent<BoxCollider>();
        obstacleBox.center = new Vector3(0, 1, 0);
        obstacleBox.isTrigger = true;
        var o = obstacle.AddComponent<XRObstacleFeature>();
        o.explodeObj = Obj("Crate", obstacle.transform, 0, 1);
        o.fx = Prefab("ExplosionFx");
        o.fxPosition = Obj("FxPosition", obstacle.transform, 0, 1).transform;

        var combined = Prefab("Barricade");
        combined.AddComponent<Rigidbody>();
        var c = combined.AddComponent<XRCombinedFeature>();
        c.damage = 3;
        // Two parts 3 units apart share one XRCombinedFeature and the obstacle's fx prefab. Each
        // has its own plank and uses its own transform as the fx position.
        foreach (var x in new[] { 0f, 3f })
        {
            var part = Obj("Part", combined.transform, x, 1);
            part.AddComponent<Rigidbody>();
            part.AddComponent<BoxCollider>().isTrigger = true;
            var a = part.AddComponent<XRTriggerAnnouncer>();
            a.feature = c;
            a.explodeObj = Obj("Plank", part.transform);
            a.fx = o.fx;
            a.fxPosition = part.transform;
        }

        // Makes each walking monster feature: an XRMonster with 10 hp and stable 1, plus a swipe
        // skill. The swipe's hitLayer of -1 sets every bit, so it can hit any layer, for 3 damage
        // with power 2. The feature is set to move.
        GameObject Monster<TFeature, TController>(string name, float skillZ) where TFeature : XRGameFeature where TController : XRMonsterController
        {
            var g = Prefab(name);
            Sphere(g, 0.5f, 1);
            var m = g.AddComponent<XRMonster>();
            m.maxHp = 10;
            m.stable = 1;
            // The skill point is 2 below the pivot and skillZ along z: +11 for the ogre, -11 for
            // the harpy.
            var from = Obj("SkillPoint", g.transform, 0, -2, skillZ).transform;
            m.skills = new[] { Skill("swipe", Hitter("Swipe", 1.5f, -1), from, 3, 0.2f, 2) };
            var controller = g.AddComponent<TController>();
            // The controller starts disabled, so the engine sends it no Update until something
            // enables it.
            controller.enabled = false;
            controller.skills = new[] { new XRMonsterController.WeightedSkill { name = "swipe", interval = 1 } };
            var f = g.AddComponent<TFeature>();
            f.move = true;
            return g;
        }
        var monsterFeature = Monster<XRMonsterFeature, XRCommonMonsterController>("Ogre", 11);
        monsterFeature.GetComponent<XRMonsterFeature>().targetPosition = new Vector3(0, 3, 12);
        // GetComponent<XRMonsterController> finds the XRCommonMonsterController the helper added,
        // since the type constraint makes it a subclass.
        monsterFeature.GetComponent<XRMonsterFeature>().monster = monsterFeature.GetComponent<XRMonsterController>();
        var movingFeature = Monster<XRMovingMonsterFeature, XRMonsterController>("Harpy", -11);
        movingFeature.GetComponent<XRMovingMonsterFeature>().targetPosition = new Vector3(0, 3, 12);
        movingFeature.GetComponent<XRMovingMonsterFeature>().monster = movingFeature.GetComponent<XRMonsterController>();
        // repeatAfter is 1, 2, 4 and 4 for the obstacle, barricade, ogre and harpy.
        game.features = new[]
        {
            new DRGameController.Feature { feature = obstacle, repeatAfter = 1 },
            new DRGameController.Feature { feature = combined, repeatAfter = 2 },
            new DRGameController.Feature { feature = monsterFeature, repeatAfter = 4 },
            new DRGameController.Feature { feature = movingFeature, repeatAfter = 4 },
        };
    }
}
