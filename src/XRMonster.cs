/*
 * Runs a networked monster's skill casts, hit reactions and death on top of the damage entity
 * base. The server starts a cast with BeginCastSkill, which runs CastSkill as a coroutine. That
 * coroutine plays the animation locally and by RPC, waits the skill delay, spawns the skill prefab
 * the same way, then polls until the animator is back in an Idle-tagged state. During a cast
 * CurrentStable holds the skill's stability, and OnDamage stops the cast when a hit's power
 * exceeds it. Death is announced once per life, and Reset clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class XRMonster : XRDamageEntity
{
	public GameObject meleeFx;
	public GameObject healingFx;
	public GameObject getBulletFx;
	/// <summary>
	/// Set in Start when a camera sits under this object; the three effect methods do nothing while
	/// it is false.
	/// </summary>
	private bool fps;
	/// <summary>
	/// Resting stability that CurrentStable returns to after a cast ends or is stopped.
	/// </summary>
	public int stable;

	public Skill[] skills;
	private Animator animator;
	private bool onSkill;
	private Coroutine skillCoroutine;
	private bool died;

	/// <summary>
	/// Filled in Awake, keyed by skill name; a later skill with the same name replaces an earlier
	/// one.
	/// </summary>
	private Dictionary<string, Skill> skillDict = new Dictionary<string, Skill>();
	private bool hasAnimator = true;

	public void GetMeleeAttack()
	{
		if(!fps)
		{
			return;
		}
		Transform cam = Camera.main.transform;
		GameObject fx = Instantiate(meleeFx);
		// Up to 20 degrees of pitch and 40 of yaw off the view line, one unit out; parenting to
		// the camera keeps it fixed on screen.
		fx.transform.position = cam.position + Quaternion.Euler(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-40, 40), 0) * cam.forward;
		fx.transform.LookAt(cam.position);
		fx.transform.parent = cam;
		Destroy(fx, 2);
	}

	public void GetHealing()
	{
		if(!fps)
		{
			return;
		}
		Transform cam = Camera.main.transform;
		GameObject fx = Instantiate(healingFx);
		fx.transform.position = cam.position + cam.forward * 0.3f;
		Destroy(fx, 2);
	}

	public void GetBullet()
	{
		if(!fps)
		{
			return;
		}
		Transform t = transform;
		GameObject fx = Instantiate(getBulletFx);
		fx.transform.position = t.position + t.forward * 0.3f;
		Destroy(fx, 2);
	}

	protected override void Start()
	{
		base.Start();
		fps = GetComponentInChildren<Camera>();
	}

	public void Reset()
	{
		died = false;
		currentHp = maxHp;
	}

	public Action<XRMonster> OnEntityDied { get; set; }

	private void Awake()
	{
		animator = GetComponentInChildren<Animator>();
		hasAnimator = animator;
		foreach(Skill skill in skills)
		{
			skillDict[skill.name] = skill;
		}
		CurrentStable = stable;
	}

	public bool OnSkill { get { return onSkill; } }

	public bool BeginCastSkill(string name, bool force = false)
	{
		if(died)
		{
			return false;
		}
		if(!isServer)
		{
			return false;
		}
		foreach(Skill skill in skills)
		{
			if(skill.name == name)
			{
				return BeginCastSkill(skill, force);
			}
		}

		return false;
	}

	public bool BeginCastSkill(Skill s, bool force)
	{
		if(!isServer)
		{
			return false;
		}
		// if skill is forced, then start immediatly
		if(force || (!onSkill && (!hasAnimator || !animator.IsInTransition(0) && animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))))
		{
			// Reached when forced, or when no cast is running and, if there is an animator, layer
			// 0 is not in transition and its state is tagged Idle.
			skillCoroutine = StartCoroutine(CastSkill(s));
			return true;
		}

		return false;
	}

	public int CurrentStable { get; private set; }

	private IEnumerator CastSkill(Skill s)
	{
		AudioSource audio = GetComponent<AudioSource>();
		if(audio)
		{
			audio.clip = s.sound;
			if(s.sound)
			{
				audio.Play();
			}
		}
		
		onSkill = true;
		
		LocalPlayAnimation(s.name);
		RpcPlayAnimation(s.name);
		
		// The skill's stability decides interruptions from the first frame of the cast until it
		// ends or is stopped.
		CurrentStable = s.stable;
		
		// delay for certain time for starting deal damage.
		yield return new WaitForSeconds(s.delay);

		// if hp is 0 or below, the monster has died already.
		if(currentHp <= 0)
		{
			// A monster that dies during the delay stops here, so onSkill stays true and
			// CurrentStable keeps the skill's value.
			yield break;
		}

		// spawn object
		if(s.prefab)
		{
			LocalCastSkillObject(s.name, s.initialPosition.position, s.initialPosition.forward, s.initialPosition.rotation);
			RpcCastSkillObject(s.name, s.initialPosition.position, s.initialPosition.forward, s.initialPosition.rotation);
		}

		// wait for the animator to goes back to normal.
		while(hasAnimator && !animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
		{
			// Polled every 0.1 seconds; without an animator the cast ends right after the spawn
			// step.
			yield return new WaitForSeconds(0.1f);
		}
		onSkill = false;
		CurrentStable = stable;

		skillCoroutine = null;
	}

	[ClientRpc]
	private void RpcPlayAnimation(string skill)
	{
		// The server, host included, already played it locally in CastSkill.
		if(isServer)
		{
			return;
		}
		LocalPlayAnimation(skill);
	}

	private void LocalPlayAnimation(string skill)
	{
		if(!hasAnimator)
		{
			return;
		}
		if(skillDict.ContainsKey(skill))
		{
			var data = skillDict[skill];
			animator.SetTrigger("Skill");
			animator.SetInteger("SkillId", data.animationTrigger);
		}
	}

	[ClientRpc]
	private void RpcCastSkillObject(string skill, Vector3 position, Vector3 forward, Quaternion rotation)
	{
		if(isServer)
		{
			return;
		}
		if(!skillDict.ContainsKey(skill))
		{
			return;
		}
		LocalCastSkillObject(skill, position, forward, rotation);
	}

	private void LocalCastSkillObject(string skill, Vector3 position, Vector3 forward, Quaternion rotation)
	{
		var data = skillDict[skill];
		// Spawned with no target; only prefabs carrying an XRSkillObject get the skill data and
		// direction.
		GameObject skillObj = Instantiate(data.prefab, position, rotation) as GameObject;
		XRSkillObject so = skillObj.GetComponent<XRSkillObject>();
		if(so)
		{
			so.Cast(data, forward, null);
		}
	}

	public void StopCurrentSkill()
	{
		if(skillCoroutine != null)
		{
			// CastSkill's own cleanup never runs once stopped, so the flags are reset here.
			StopCoroutine(skillCoroutine);
			onSkill = false;
			CurrentStable = stable;
		}
	}

	[ClientRpc]
	private void RpcDie()
	{
		LocalDie();
	}

	private void LocalDie()
	{
		if(animator)
		{
			animator.SetBool("Died", true);
		}

		if(OnEntityDied != null)
			OnEntityDied(this);
	}

	public Action<float> OnEntityDamage { get; set; }

	protected override void OnDamage(Skill skill)
	{
		if(!isServer)
		{
			return;
		}
		base.OnDamage(skill);
		if(OnEntityDamage != null)
			OnEntityDamage(skill.damage);
		if(currentHp <= 0)
		{
			// The died flag keeps death from firing again when further hits land at zero hp.
			if(!died)
			{
				died = true;
				// A ClientRpc runs only on clients, so a server with no local client calls
				// LocalDie itself; on a host the RPC covers it.
				if(isServer && !isClient)
				{
					LocalDie();
				}
				RpcDie();
			}
		}
		else if(skill.power > CurrentStable)
		{
			// A hit with power 3 against stability 2 interrupts the cast and plays Hit; equal
			// power does not.
			StopCurrentSkill();
			if(hasAnimator)
			{
				animator.SetTrigger("Hit");
			}
		}
	}
}
