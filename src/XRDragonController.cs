using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Casts the dragon's skill on the server: once nextSkillTime has passed and no cast runs, features
/// pause and OnSkillStart is called; ProcessSkill runs each frame of the cast until QuitSkill.
/// </summary>
public class XRDragonController : NetworkBehaviour
{
	public float skillInterval = 10;

	protected bool isCasting;
	protected float nextSkillTime;

	protected virtual void Start()
	{
	}

	protected virtual void OnSkillStart()
	{
	}

	protected virtual void ProcessSkill()
	{
	}

	void Update()
	{
		if (!isServer)
			return;
		if (isCasting)
		{
			ProcessSkill();
			return;
		}
		// A dead dragon casts no more.
		if (nextSkillTime < Time.time && GetComponent<XRMonster>().CurrentHp > 0)
		{
			isCasting = true;
			DRGameController game = XRGameController.Instance as DRGameController;
			game.featurePaused = true;
			game.dragonCasting = true;
			OnSkillStart();
		}
	}

	void QuitSkill()
	{
		isCasting = false;
		nextSkillTime = Time.time + skillInterval;
	}
}
