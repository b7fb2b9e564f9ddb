/*
 * On the server, slides the monster toward targetPosition, whose x Start randomizes within ±2, and
 * enables its controller when it arrives. When the XRMonster dies, this component removes itself
 * and sinks the body with a tween.
 */
using UnityEngine;
using ROK;
using UnityEngine.Networking;

public class XRMonsterFeature : XRGameFeature {

	public Vector3 targetPosition;
	public float speed = 16;
	public XRMonsterController monster;

	bool arrived;

	void Start()
	{
		GetComponent<XRMonster>().OnEntityDied += MonsterDied;
		targetPosition.x = UnityEngine.Random.Range(-2f, 2f);
	}

	void MonsterDied(XRMonster m)
	{
		// Removing this component first stops Update from moving the body while the death
		// tween drops it 10 units over 2 seconds.
		Destroy(this);
		var tween = gameObject.AddComponent<TweenPosition>();
		tween.from = transform.position;
		tween.to = transform.position + Vector3.down * 10;
		tween.duration = 2;
	}
	
	void Update () {

		if (!isServer)
			return;

		// Pressing G on the server deals 5 damage to this monster.
		if (Input.GetKeyDown(KeyCode.G))
		{
			Skill s = new Skill();
			s.damage = 5;
			GetComponent<XRMonster>().GetDamage(s);
		}
		
		if (arrived)
			return;
		
		// Being within 0.1 units counts as arrival. The controller is enabled once and the
		// approach stops.
		if (Vector3.Distance(transform.position, targetPosition) < .1f)
		{
			monster.enabled = true;
			arrived = true;
		}
		else
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
	}

}
