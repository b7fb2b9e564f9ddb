/*
 * Acts as a spawner enemy: on the server it force-spawns one-hit zombies every interval seconds,
 * and after maxZombie of them damages itself by 1000.
 */
using UnityEngine;

public class ZCZombieWave : XRMonster {
    public int maxZombie = 30;
    public float interval = 0.5f;

    int currentZombie;
    float lastSpawn;

	public override void OnStartServer()
	{
        base.OnStartServer();
        (XRGameController.Instance as ZCZombieSpawner).RegisterZombie(GetComponent<XRMonster>());
        // The first spawn waits about 3 + interval seconds, e.g. 3.5 s by default.
        lastSpawn = Time.time + 3;
    }

	void Update ()
    {
        if (!isServer)
        {
            return;
        }
        // Once maxZombie is reached, spawning stops for good.
        if (currentZombie == maxZombie)
        {
            return;
        }
        if (lastSpawn + interval < Time.time)
        {
            currentZombie++;
            lastSpawn = Time.time;
            var zombie = (XRGameController.Instance as ZCZombieSpawner).ForceGenerateRandomZombie();
            zombie.GetComponent<XRMonster>().maxHp = 1;
            if (currentZombie == maxZombie)
            {
                Skill skill = new Skill();
                skill.damage = 1000;
                GetDamage(skill);
            }
        }
	}
}
