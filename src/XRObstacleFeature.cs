/*
 * Moves a networked obstacle toward negative z at the level speed: the server uses physics from
 * its own clock, clients set the position from network time. On the server, the first monster to
 * touch it, or a missile if it is wood, triggers one replicated explosion, and a monster also
 * takes damage.
 */
using UnityEngine;
using UnityEngine.Networking;

public class XRObstacleFeature : XRGameFeature
{
	public int damage = 2;

	Rigidbody rigid;

	public GameObject explodeObj;
	public GameObject fx;
	public Transform fxPosition;
	public bool exploded;
	public bool isWood;

	void Start()
	{
		rigid = GetComponent<Rigidbody>();
	}

	void FixedUpdate()
	{
		if (isServer)
		{
			rigid.MovePosition(startPosition - Vector3.forward * (Time.time - startTime) * XRLevelGenerator.Instance.moveSpeed);
		}
		else
		{
			transform.position = startPosition - Vector3.forward * (NetworkTime.time - startTime) * XRLevelGenerator.Instance.moveSpeed;
		}

		if (transform.position.z < -10 && isServer)
		{
			Destroy(gameObject);
		}
	}

	[ClientRpc]
	protected void RpcExplode()
	{
		Explode();
	}

	protected void Explode()
	{
		//HACK 서버에게도 이펙트와 박스 제거
		if (explodeObj)
		{
			if (fx)
				(Instantiate(fx, fxPosition.position, fxPosition.rotation) as GameObject).transform.parent = transform;

			Destroy(explodeObj);
		}
	}

	void OnTriggerEnter(Collider c)
	{
		//서버에서만 처리

		if (!isServer)
			return;

		if (exploded)
			return;

		XRMonster monster = c.GetComponent<XRMonster>();
		XRMissile missile = c.GetComponent<XRMissile>();

		if (!monster && !missile)
			return;

		// A missile hitting a non-wood obstacle does nothing and leaves it unexploded.
		if (monster || (missile && isWood))
		{
			// A host also runs the RPC locally, so only a dedicated server calls Explode directly.
			if(!isClient)	//HACK
				Explode();

			RpcExplode();
			exploded = true;
		}

		//여기는 서버
		if (monster)
		{
			Skill skill = new Skill();
			skill.damage = damage;
			monster.GetDamage(skill);
		}
	}
}
