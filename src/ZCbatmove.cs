/*
 * Runs the server-side movement and attack loop for a flying monster. Each frame it drifts toward
 * a random hover point and turns to face it, and every ten seconds it turns toward the fighter and
 * casts the "attack" skill. Start picks the first point and delays the first attack. On death it
 * adds a one-second tween down to ground height.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;

public class ZCbatmove:ZCZombie {
	private float movespeed;
	public Vector3 targetPosition;
	
	public Transform aimPos;
	
	private void Start() {
		animator = GetComponent<Animator>();
		monster = GetComponent<XRMonster>();
		target = FindObjectOfType<XRNetworkFighter>().transform;
		targetPosition = UnityEngine.Random.insideUnitSphere*2 + new Vector3(0, 2, 2);
		
		// The integer Range gives 4 to 7 seconds, and Update waits a further 10, so the first
		// attack comes 14 to 17 seconds after Start.
		lastAttack = Time.time + UnityEngine.Random.Range(4, 8);
		
		monster.OnEntityDied += MonsterDied;
		monster.OnEntityDied += (XRMonster b) => {
			ROK.TweenPosition pos = gameObject.AddComponent<ROK.TweenPosition>();
			pos.from = transform.position;
			pos.to = transform.position;
			pos.to.y = 0;
			pos.duration = 1f;
		};
	}
	
	protected void attack() {
		Vector3 lookVec = (target.position - aimPos.position);
		Quaternion wantAngle = Quaternion.LookRotation(lookVec);
		
		aimPos.localRotation = Quaternion.identity;
		transform.rotation = wantAngle;
		
		monster.BeginCastSkill("attack", false);
	}
	
	
	// Update is called once per frame
	void Update () {
		if (!isServer)
			return;
		
		
		float step = movespeed * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, targetPosition, step);
		
		Vector3 lookVec = targetPosition-transform.position;
		// Height is dropped, so turning is yaw-only and arrival is judged horizontally.
		lookVec.y = 0;
		
		if (lastAttack + 10 < Time.time) {
			attack();
			lastAttack = Time.time;
		}
		
		if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle") && !monster.OnSkill) {
			if (lookVec.magnitude > .5f) {
				movespeed = speed;
				transform.rotation = Quaternion.LookRotation(lookVec);
			} else {
				movespeed = 0;
				targetPosition = UnityEngine.Random.insideUnitSphere * approachDistance;
				targetPosition.y = Mathf.Max(targetPosition.y, 1.6f);
			}
		} else {
			// It holds still while a skill runs or the animator is outside an Idle-tagged state.
			movespeed = 0;
		}
	}
	
	void UNetVersion() {}
	
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		return base.OnSerialize(writer, forceAll);
	}
	
	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
	}
	
}
