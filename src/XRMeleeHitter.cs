/*
 * Cast damages each XRMonster collider within radius, filtered by hitLayer, and then destroys the
 * hitter.
 */
using UnityEngine;

public class XRMeleeHitter : XRSkillObject {
	public LayerMask hitLayer;
	public GameObject fpsFx;
	public float radius = 0.5f;

	public override void Cast(Skill skill, Vector3 direction, GameObject target)
	{
		foreach (var collider in Physics.OverlapSphere(transform.position, radius))
		{
			var entity = collider.GetComponent<XRMonster>();
			if (entity)
			{
				// A hitLayer of -1 (Everything) skips the layer check.
				if (hitLayer != -1 && (hitLayer & 1<<collider.gameObject.layer) == 0 )
					continue;

				entity.GetDamage(skill);
				entity.GetMeleeAttack();
			}
		}
		Destroy(gameObject);
	}
}
