/*
 * Server-side boss built on ZCZombie. Every zombieInterval seconds it makes the spawner create a
 * random zombie. Every interval seconds when it is not casting, it runs a coroutine that hides it
 * far above the scene, moves it to a new spot facing the fighter's line, and casts a skill. The
 * casting flag stops a second cast from starting while a coroutine runs. The melee variant appears
 * in front of the fighter's head and then returns to where it started.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System;

public class ZCDeath : ZCZombie {
    bool casting = false;

    public string meleeSkill;
    public string rangeSkill;

    public float interval = 5;
    int nextMelee;

    float lastSkill;

    public float zombieInterval = 6;
    float lastZombie;

    public override void OnStartServer()
    {
        base.OnStartServer();
        // Starting the timer here puts the first forced spawn zombieInterval seconds after the
        // server starts.
        lastZombie = Time.time;
    }

    void Update() {
        if (!isServer) return;

        if (lastZombie + zombieInterval < Time.time) {
            lastZombie = Time.time;
             ((ZCZombieSpawner)XRGameController.Instance).ForceGenerateRandomZombie();
        }

        // Zombie spawning continues during a cast; only the skill timer waits.
        if (casting) return;

        // lastSkill is set when a cast starts, so the 4-second cast counts toward the interval.
        // With interval 5, the next cast starts about 1 s after the previous one ends.
        if (lastSkill + interval < Time.time) {
            StartRange();
            nextMelee--;
            lastSkill = Time.time;
        }
    }

    XRNetworkFighter fighter;

    void StartRange() {
        fighter = FindObjectOfType<XRNetworkFighter>();
        StartCoroutine(RangeAttack());
    }

    IEnumerator RangeAttack() {
        float distance = UnityEngine.Random.Range(4f, 6f);
        float angle = UnityEngine.Random.Range(-60f, 60f);

        // Measured from the world origin, not the fighter. Angle 0 at distance 5 gives (0, 0, 5).
        Vector3 pos = Quaternion.Euler(0, angle, 0) * Vector3.forward * distance;

        casting = true;

        // Parked 100000 units up to stay out of view for a second before reappearing.
        transform.position = Vector3.up * 100000;
        yield return new WaitForSeconds(1.0f);

        transform.position = pos;
        var diff = fighter.transform.position - transform.position;
        diff.y = 0;
        // Turns to face along the flat direction from the fighter toward itself; height is
        // ignored.
        transform.rotation = Quaternion.LookRotation(-diff);

        yield return new WaitForSeconds(1.5f);

        // The range attack runs 1 + 1.5 + 1.5 = 4 s in total before casting clears.
        monster.BeginCastSkill(rangeSkill, false);
        yield return new WaitForSeconds(1.5f);

        casting = false;
    }

    void StartMelee() {
        fighter = FindObjectOfType<XRNetworkFighter>();
        StartCoroutine(MeleeAttack());
    }

    IEnumerator MeleeAttack() {
        
        Vector3 currentPos = transform.position;

        casting = true;

        transform.position = Vector3.up * 100000;
        yield return new WaitForSeconds(1.0f);

        Vector3 forward = (fighter.HeadRot * Vector3.forward);
        forward.y = 0;
        forward.Normalize();
        // Appears 1.3 units ahead of the fighter's head direction, flattened, and 1.5 below the
        // camera root.
        transform.position = fighter.cameraRoot.transform.position + forward * 1.3f - Vector3.up * 1.5f;
        var diff = fighter.transform.position - transform.position;
        diff.y = 0;
        transform.rotation = Quaternion.LookRotation(-diff);

        yield return new WaitForSeconds(0.3f);

        monster.BeginCastSkill("Melee", false);
        yield return new WaitForSeconds(1.5f);

        transform.position = Vector3.up * 100000;
        yield return new WaitForSeconds(1.0f);

        // After hiding again, it returns to the spot saved when the melee began.
        transform.position = currentPos;
        yield return new WaitForSeconds(1.0f);

        casting = false;
    }
}
