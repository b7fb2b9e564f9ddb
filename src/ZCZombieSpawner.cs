/*
 * Runs the wave game on the server: whenever no registered zombies remain and interval seconds
 * have passed, it spawns the next wave through spawn containers at distinct random points, or the
 * boss when wave equals bossLevel. Zombies and wave objects call RegisterZombie, and their
 * OnEntityDied removes them from existZombies, which gates the next wave. Clips and health kits
 * spawn on timers, and OnGameOver turns the count of cleared zombies into FinishRate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ZCZombieSpawner : XRGameController {
    public float interval = 8;
    public float clipInterval = 30;
    public SpecialLevel[] specialLevels;
    public GameObject[] zombies;
    public Transform[] spawnPoints;
    /// <summary>
    /// Zombies per wave, indexed by wave; Update reads it for every wave below bossLevel, so it
    /// needs at least bossLevel entries.
    /// </summary>
    public int[] waveNumbers;

    public GameObject clip;
    public Transform[] clipSpawnPoints;
    public GameObject spawnContainerPrefab;

    /// <summary>
    /// Zombies in cleared waves; a wave's count is added only when the next wave starts.
    /// </summary>
    public int DownZombie { get; set; }

    float lastSpawn;
    public Transform[] healthKitSpawnPoints;
    public int waveAppears = 20;
    public int bossLevel = 20;

    float lastClipSpawn;
    public GameObject healthKit;
    public int startGroupNumber = 3;
    public int maxGroupNumber = 7;
    int currentGroupNumber;

    public GameObject zombieWavePrefab;
    public GameObject bossPrefab;

    /// <summary>
    /// Live registered enemies, filled only on the server; a new wave waits until it is empty.
    /// </summary>
    HashSet<GameObject> existZombies = new HashSet<GameObject>();
    Dictionary<int, SpecialLevel> specialLevelDict = new Dictionary<int, SpecialLevel>();
    GameObject lastClip;

    public int healthKitEvery = 4;
    public int increaseEvery = 2;
    int increaseStep;
    int wave = 0;

    void OnEnable()
    {
        Steamworks.SteamAPI.Init();
    }

    void OnApplicationQuit()
    {
        Steamworks.SteamAPI.Shutdown();
    }

    public void RegisterZombie(XRMonster monster)
    {
        existZombies.Add(monster.gameObject);
        monster.OnEntityDied += OnZombieDied;
    }

    void OnZombieDied(XRMonster m)
    {
        existZombies.Remove(m.gameObject);
    }

	void Update () {
        // Checked before the server test, so N deals 200 damage to every zombie in this instance's
        // set, which only the server fills.
        if (Input.GetKeyDown(KeyCode.N))
        {
            // A copy, because a zombie that dies here leaves existZombies at once. A death ball that
            // was shot is removed without dying, so it stays registered and is skipped.
            foreach (var zombie in new List<GameObject>(existZombies))
            {
                if (zombie && zombie.GetComponent<ZCZombie>())
                    zombie.GetComponent<ZCZombie>().GetHit(200, Vector3.zero, Vector3.forward);
            }
        }

        if (!isServer)
        {
            return;
        }
        if (!Started)
        {
            return;
        }
        if (lastSpawn + interval < Time.time
            && existZombies.Count < 1)
        {
            // Past bossLevel this return also skips the clip timer below.
            if (wave > bossLevel)
            {
                return;
            }
            lastSpawn = Time.time;

            if (wave > 0)
            {
                DownZombie += currentGroupNumber;
            }

            if (wave == bossLevel)
            {
                Jukebox.Instance.ChangeMusic("Boss");
                // The boss stands 5 units along world forward, turned to face the origin, and its
                // death triggers the victory.
                GameObject newObject = Instantiate(bossPrefab, Vector3.forward * 5, Quaternion.Euler(0, 180, 0)) as GameObject;
                NetworkServer.Spawn(newObject);
                newObject.GetComponent<XRMonster>().OnEntityDied += (XRMonster gg) =>
                {
                    GameVictory();
                };
            }
            else
            {
                currentGroupNumber = waveNumbers[wave];
                bool special = false;
                GameObject uniquePrefab = null;
                if (specialLevelDict.ContainsKey(wave))
                {
                    special = true;
                    uniquePrefab = specialLevelDict[wave].uniquePrefab;
                }
                // Each chosen point is removed from this copy, so zombies in a wave never share a
                // point and currentGroupNumber must not exceed spawnPoints.Length.
                List<Transform> points = new List<Transform>(spawnPoints);
                for (int i = 0; i < currentGroupNumber; i++)
                {
                    int randam = Random.Range(0, points.Count);
                    var prefab = special ? uniquePrefab : zombies[Random.Range(0, zombies.Length)];
                    var point = points[randam];
                    // Horizontal direction from the point to the world origin, used as the facing.
                    Vector3 look = -point.position;
                    look.y = 0;
                    GameObject newObject = Instantiate(spawnContainerPrefab, point.position, Quaternion.LookRotation(look)) as GameObject;

                    newObject.GetComponent<ZCSpawnContainer>().zombiePrefab = prefab;
                    newObject.GetComponent<ZCSpawnContainer>().NetworkeyeHeight = prefab.GetComponent<ZCZombie>().height;
                    newObject.GetComponent<ZCSpawnContainer>().spawnHeight = prefab.GetComponent<ZCZombie>().spawnHeight;
                    NetworkServer.Spawn(newObject);

                    points.RemoveAt(randam);
                }
            }
            

            

            wave++;

            // wave is already incremented: with healthKitEvery 4 a kit appears three seconds after
            // the 3rd, 7th, 11th wave spawns; zero here would divide by zero.
            if (wave % healthKitEvery == healthKitEvery - 1)
            {
                Invoke("GenerateHealthKit", 3);
            }
        }
        if (lastClipSpawn + clipInterval < Time.time)
        {
            lastClipSpawn = Time.time;

            // A new clip spawns only once the previous one is gone, so this spawner keeps at most
            // one alive.
            if (!lastClip)
            {
                var point = clipSpawnPoints[Random.Range(0, clipSpawnPoints.Length)];
                lastClip = Instantiate(clip, point.position, point.rotation) as GameObject;
                NetworkServer.Spawn(lastClip);
            }
        }
	}

    void GenerateHealthKit()
    {
        var point = healthKitSpawnPoints[Random.Range(0, healthKitSpawnPoints.Length)];
        GameObject newObject = Instantiate(healthKit, point.position, point.rotation) as GameObject;
        NetworkServer.Spawn(newObject);
    }

    /// <summary>
    /// Spawns one random prefab directly, without a container, at any spawn point facing the
    /// origin; repeated calls may reuse a point.
    /// </summary>
    public GameObject ForceGenerateRandomZombie()
    {
        int randam = Random.Range(0, spawnPoints.Length);
        var prefab = zombies[Random.Range(0, zombies.Length)];
        var point = spawnPoints[randam];
        Vector3 look = -point.position;
        look.y = 0;
        GameObject newObject = Instantiate(prefab, point.position, Quaternion.LookRotation(look)) as GameObject;
        NetworkServer.Spawn(newObject);
        return newObject;
    }

    protected override void OnGameStart()
    {
        specialLevelDict.Clear();
        foreach(var l in specialLevels)
        {
            specialLevelDict[l.level] = l;
        }
        Cursor.lockState = CursorLockMode.Locked;
        lastSpawn = Time.time;
        lastClipSpawn = Time.time;
        currentGroupNumber = waveNumbers[0];
        wave = 0;
        GetComponent<Jukebox>().ChangeMusic("Game");
    }

    public float FinishRate { get; private set; }

    /// <summary>
    /// FinishRate is cleared zombies over the sum of waveNumbers, e.g. 12 of 40 gives 0.3; the wave
    /// still in progress is not counted.
    /// </summary>
    protected override IEnumerator OnGameOver()
    {
        gameOver = true;
        Started = false;
        int total = 0;
        foreach(int i in waveNumbers)
        {
            total += i;
        }
        FinishRate = (float)DownZombie / (float)total;
        yield break;
    }

    /// <summary>
    /// Per-wave override: every zombie spawned in that wave uses uniquePrefab instead of a random
    /// choice.
    /// </summary>
    [System.Serializable]
    public class SpecialLevel
    {
        public int level;
        public GameObject uniquePrefab;
    }
}
