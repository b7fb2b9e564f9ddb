using UnityEngine;

/// <summary>
/// One skill of an XRMonster: its animation, the skill object it casts, and the hit it deals.
/// </summary>
[System.Serializable]
public class Skill
{
	public string name;
	public GameObject prefab;
	public Transform initialPosition;
	public float delay;
	public int animationTrigger;
	public float damage;
	public int stable;
	public int power;
	public AudioClip sound;
}
