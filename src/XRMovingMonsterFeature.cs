/*
 * On the server, moves the monster to targetPosition, whose x Start randomizes within ±2, and
 * enables its controller on arrival. After that, every randomMoveIntervel seconds it tweens the
 * monster to a random x within 2.5 units of that target, unless OnSkill is set. On death it
 * removes itself and sinks the body 10 units over 2 seconds.
 */
using UnityEngine;
using ROK;
using UnityEngine.Networking;

public class XRMovingMonsterFeature : XRGameFeature {
	public Vector3 targetPosition;
	public float speed = 16;
	public XRMonsterController monster;

	bool arrived;
	float nextMoveTime;
	float randomMoveIntervel = 2;

	void Start()
	{
		GetComponent<XRMonster>().OnEntityDied += MonsterDied;
		targetPosition.x = UnityEngine.Random.Range(-2f, 2f);
	}

	void MonsterDied(XRMonster m)
	{
		Destroy(this);
		var tween = gameObject.AddComponent<TweenPosition>();
		tween.from = transform.position;
		tween.to = transform.position + Vector3.down * 10;
		tween.duration = 2;
	}

	void RandomMove()
	{
		// Every call adds a separate TweenPosition component to the object.
		var tween = gameObject.AddComponent<TweenPosition>();
		tween.from = transform.position;
		float random = UnityEngine.Random.Range(-2.5f, 2.5f);
		tween.to = targetPosition + new Vector3(random, 0, 0);
		tween.duration = 1;
	}
	
	void Update () {

		if (!isServer)
			return;

		if (Input.GetKeyDown(KeyCode.G))
		{
			Skill s = new Skill();
			s.damage = 5;
			GetComponent<XRMonster>().GetDamage(s);
		}
		
		if (arrived)
		{
			// The interval starts only after a move is made, so time spent in a skill pushes the
			// next move back.
			if (nextMoveTime < Time.time && !GetComponent<XRMonster>().OnSkill)
			{
				RandomMove();

				nextMoveTime = Time.time + randomMoveIntervel;
			}
			return;
		}		
		if (Vector3.Distance(transform.position, targetPosition) < .1f)
		{
			monster.enabled = true;
			arrived = true;
		}
		else
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
	}
}
