/*
 * Holds synced hit points: they start at maxHp, GetDamage lowers them toward zero and then calls
 * OnDamage, and Recover raises them no higher than maxHp.
 */
using UnityEngine;
using UnityEngine.Networking;

public class XRDamageEntity : NetworkBehaviour {

	public float maxHp = 100;

	[SyncVar]
	protected float currentHp;

	public float CurrentHp {
		get { return currentHp; }
	}

	public void Recover(float amount) {
		currentHp = Mathf.MoveTowards(currentHp, maxHp, amount);
	}

	protected virtual void Start() {
		currentHp = maxHp;
	}

	public void GetDamage(Skill skill) {
		// MoveTowards stops at zero, so 5 hp hit for 8 becomes 0, not -3.
		currentHp = Mathf.MoveTowards(currentHp, 0, skill.damage);
		OnDamage(skill);
	}

	protected virtual void OnDamage(Skill skill) {
	}
}
