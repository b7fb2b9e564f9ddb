/*
 * Base for skill-spawned objects, given skill, direction and target.
 */
using UnityEngine;

public abstract class XRSkillObject : MonoBehaviour
{
	public abstract void Cast(Skill skill, Vector3 direction, GameObject target);
}
