using UnityEngine;
using UnityEngine.Networking;

public class XRMonsterController : NetworkBehaviour {

	[System.Serializable]
	public class WeightedSkill
	{
		public string name;
		public int weight = 100;
		public int interval = 5;
	}

	public WeightedSkill[] skills;
	protected XRMonster monster;

	int totalWeight;
	float nextSkillTime;
	string nextSkill;
	/**
	 *	randomly cast skill 
	 */
	protected virtual void Start ()
	{
		monster = GetComponent<XRMonster>();
		totalWeight = 0;
		foreach(WeightedSkill s in skills)
		{
			totalWeight += s.weight;
		}
		RandomNextSkill();
	}

	/**
	 *	update the nextSkill variable
	 */
	private void RandomNextSkill()
	{
		// r ranges from 0 to totalWeight - 1. With weights 100 and 50, r = 0..99 picks the first
		// and r = 100..149 the second.
		int r = Random.Range(0, totalWeight);
		foreach(WeightedSkill s in skills)
		{	
			if(r < s.weight)
			{
				nextSkill = s.name;
				nextSkillTime = Time.time + s.interval;
				return;
			}
			r -= s.weight;
		}
	}
	protected virtual void Update () 
	{
		if(!isServer)
		{
			return;
		}

		// Each skill's interval is the wait before that skill is tried; a failed attempt still
		// moves on to a new pick.
		if(nextSkillTime < Time.time)
		{
			// try to cast the skill, then pick the next one.
			monster.BeginCastSkill(nextSkill);
			RandomNextSkill();
		}
	}
}
