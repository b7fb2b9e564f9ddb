/*
 * On the server, keeps turning the monster toward the first XRNetworkFighter found at start,
 * except while its monster is using a skill.
 */
using UnityEngine;
using UnityEngine.Networking;

public class XRCommonMonsterController : XRMonsterController {

	Transform target;
	bool tracking;

	protected override void Start() {
		base.Start();
		XRNetworkFighter fighter = FindObjectOfType<XRNetworkFighter>();
		target = fighter ? fighter.transform : null;
		tracking = target;
	}

	protected override void Update() {
		if (isServer && tracking && target) {
			if (!monster.OnSkill) {
				Vector3 targetPosition = target.position - transform.position;
				// Zeroing the height keeps the rotation level, so the monster never tilts toward a
				// target.
				targetPosition.y = 0;
				transform.rotation = Quaternion.LookRotation(targetPosition);
			}
		}

		base.Update();
	}
}
