/*
 * Runs a dragon's beam attack from the server and mirrors it on clients. OnSkillStart waits 2 s
 * before ReadyForBeam, which raises the "Beam" animator flag everywhere and 0.5 s later calls
 * StartBeam. StartBeam spawns the effects, repeats itself on clients through RpcCastBeam and
 * queues every Beam entry. FixedUpdate then works through the queue: the head beam raycasts and
 * sweeps aimPosition from its start point to its end point, and is dequeued once its duration has
 * passed. When the queue is empty, ProcessSkill clears the game controller's flags, lowers the
 * animation, hides the effects and calls QuitSkill after 2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class XRBeamDragonController : XRDragonController {

	[System.Serializable]
	public class Beam {
		public GameObject prefab;
		public Transform initialPosition;
		public Transform beamStartPosition;
		public Transform beamEndPosition;
		public float delay;
		public float duration;
		public int animationTrigger;
		public float damage;
		public int stable;
		public int power;
		public AudioClip sound;
		public bool isBeamEnd;
	}
	public GameObject beamHitPrefab;
	public GameObject beamPrefab;

	/// <summary>
	/// Played in array order; each entry's isBeamEnd is reset when it is queued.
	/// </summary>
	public Beam[] beams;

	public Transform aimPosition;

	GameObject beamFx;
	GameObject beamHitFx;
	bool beamStarted;
	int beamIndex;

	/// <summary>
	/// The head of the queue is the beam currently firing.
	/// </summary>
	Queue<Beam> beamQueue = new Queue<Beam>();

	public float interval;

	/// <summary>
	/// Start time of the current beam; CastBeam resets it when a beam ends, so the next beam gets
	/// its full duration.
	/// </summary>
	float beamStartTime;
	float beamEndTime;

	protected override void Start() {
		base.Start();
		isCasting = false;
		nextSkillTime = Time.time + interval;
	}

	void CastBeam(Beam beam) {
		RaycastHit hit;
		if (Physics.Raycast(beam.initialPosition.position, (aimPosition.position - beam.initialPosition.position),out hit, 888f, 1 << LayerMask.NameToLayer("Player"))) {
			XRMonster monster = hit.collider.GetComponent<XRMonster>();
			if (monster) {
				Skill s = new Skill();
				// damage per sec
				s.damage = beam.damage * Time.deltaTime;
				monster.GetDamage(s);
			}
		}


		// For example, a beam started at 10 s with a duration of 3 is flagged just after 13 s and
		// dequeued on the next step.
		if (beamStartTime + beam.duration < Time.time) {
			beamStartTime = Time.time;
			
			beam.isBeamEnd = true;
		}

		// The visual runs to the aim point, not to the raycast hit.
		UpdateBeam(beam.initialPosition.position, aimPosition.position);
	}

	void ShowBeam() {
		// Destroys the previous effects so that only one pair exists at a time.
		if (beamFx) {
			Destroy(beamFx);
		}

		if (beamHitFx) {
			Destroy(beamHitFx);
		}

		beamFx = Instantiate(beamPrefab);
		beamHitFx = Instantiate(beamHitPrefab);
	}

	void HideBeam() {
		Destroy(beamFx);
		Destroy(beamHitFx);
	}

	void UpdateBeam(Vector3 origin, Vector3 end) {
		beamFx.transform.rotation = Quaternion.LookRotation( end - origin);
		beamFx.transform.position = origin;
		beamHitFx.transform.position = end;
	}

	private void OnDrawGizmos() {
	}

	[ClientRpc]
	void RpcCastBeam() {
		// The host already ran StartBeam, so it skips this copy.
		if (isServer) { return; }
		beamStarted = true;
		aimPosition.position = beams[0].beamStartPosition.position;
		ShowBeam();
		beamQueue.Clear();
		for (int b = 0; b < beams.Length; b++) {
			beams[b].isBeamEnd = false;
			beamQueue.Enqueue(beams[b]);
		}
		nextSkillTime = Time.time;
		isCasting = true;
		beamStartTime = Time.time;
	}

	[ClientRpc]
	void RpcLocalPlayAnimation(bool beam) {
		if (isServer) { return; }
		// dragon animation specific
		GetComponent<Animator>().SetBool("Beam", beam);
	}

	protected override void OnSkillStart () {
		Invoke("ReadyForBeam", 2f);
	}

	void ReadyForBeam() {
		LocalPlayAnimation(true);
	Invoke("StartBeam", .5f);
	}

	void LocalPlayAnimation(bool beam) {
		// dragon animation specific
		if (GetComponent<Animator>().GetBool("Beam") == beam) {
			return;
		}

		RpcLocalPlayAnimation(beam);
		GetComponent<Animator>().SetBool("Beam", beam);
	}

	protected override void ProcessSkill() {
		// While beams remain in the queue this does nothing.
		if (!beamStarted) { return; }
		if (beamQueue.Count > 0) { // checkfor all beam queue empty
		}
		else { // skill all done.
			(XRGameController.Instance as DRGameController).featurePaused = false;
			(XRGameController.Instance as DRGameController).dragonCasting = false;
			if (isServer) {
				LocalPlayAnimation(false);
			}
			beamIndex = 0;
			beamStarted = false;
			HideBeam();
			RpcHideBeam();
			Invoke("QuitSkill", 2f);
		}
	}

	[ClientRpc]
	void RpcHideBeam() {
		if (isServer) { return; }
		HideBeam();
	}

	void FixedUpdate() {
		if (beamStarted) {
			if (beamQueue.Count > 0) {
				Beam beam = beamQueue.Peek();
				if (!beam.isBeamEnd) {
					CastBeam(beam);
					// Speed is path length divided by duration, so 6 units over 3 s moves 0.04 per
					// 0.02 s step and reaches the end point as the beam expires.
					aimPosition.position = Vector3.MoveTowards(aimPosition.position, beam.beamEndPosition.position, (beam.beamEndPosition.position - beam.beamStartPosition.position).magnitude/beam.duration * Time.deltaTime);
				}
				else {
					beamQueue.Dequeue();
				}
			}
		}
	}

	void StartBeam() {
		beamStarted = true;
		aimPosition.position = beams[0].beamStartPosition.position;
		RpcCastBeam();
		ShowBeam();
		beamQueue.Clear();
		for (int b = 0; b < beams.Length; b++) {
			beams[b].isBeamEnd = false;
			beamQueue.Enqueue(beams[b]);
		}
		beamStartTime = Time.time;
	}
}
