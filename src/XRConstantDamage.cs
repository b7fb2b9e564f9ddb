/*
 * Acts as a damage zone: triggers track the colliders that carry an XRDamageEntity, and the server
 * damages each tracked entity once per interval.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class XRConstantDamage : NetworkBehaviour {

	Skill skill;
	public float interval = .5f;
	public float damage = 1f;

	Dictionary<Collider, XRDamageEntity> entities = new Dictionary<Collider, XRDamageEntity>();

	// Use this for initialization
	void Start () {
		skill = new Skill();
		skill.damage = damage;
	}

	void OnTriggerExit(Collider c) {
		if (entities.ContainsKey(c)) {
			entities.Remove(c);
		}
	}

	void OnTriggerEnter(Collider c) {
		// A repeated enter for the same collider adds nothing.
		if (entities.ContainsKey(c)) {
			return;
		}
		XRDamageEntity dmgEntity = c.GetComponent<XRDamageEntity>();
		if (dmgEntity) {
			entities[c] = dmgEntity;
		}
	}

	float lastDamage;

	// Update is called once per frame
	void Update () {
		if (!isServer) { return; }
		// With an interval of 0.5, tracked entities are hit at most twice a second, and only on
		// frames after the interval has passed.
		if (lastDamage + interval < Time.time) {
			lastDamage = Time.time;
			foreach (XRDamageEntity entity in entities.Values) {
				entity.GetDamage(skill);
			}
		}
	}
}
