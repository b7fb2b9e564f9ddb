/*
 * A zombie variant that moves to targetPosition, then casts the monster's Attack skill every
 * interval seconds, always facing a fighter found at Start.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ZCDeathBall : ZCZombie
{
	public Vector3 targetPosition;
	float lastShoot;
	public float interval = 4;

	public override void GetHit(int damage, Vector3 point, Vector3 direction)
    {
        // Any hit, whatever its damage, removes this script, so the ball stops moving and casting.
        Destroy(this);
        gameObject.AddComponent<ROK.DestroyParticle>();
    }

	void Start () 
	{
		lastShoot = Time.time;
		target = FindObjectOfType<XRNetworkFighter>().transform;
		monster = GetComponent<XRMonster>();
	}

	void Update () 
	{
		// Within 0.1 units counts as arrived.
		if(Vector3.Distance(targetPosition, transform.position) < 0.1f)
		{
			if(lastShoot + interval < Time.time)
			{
				lastShoot = Time.time;
				monster.BeginCastSkill("Attack");
			}
		}
		else
		{
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
		}
		transform.LookAt(target.position);
	}
}
