/*
 * Replaces the attack with a blast: the fighter's XRMonster takes 10 damage, death effects play
 * 1.5 units up, then the bomb damages itself heavily.
 */
using UnityEngine;

public class ZCZombieBomb : ZCZombie
{
    protected override void Action()
    {
        player = FindObjectOfType<XRNetworkFighter>().gameObject.GetComponentInChildren<XRMonster>();
        Skill skill = new Skill();
        skill.damage = 10;
        player.GetDamage(skill);
        

        LocalDeadFx(gameObject.transform.position + Vector3.up * 1.5f);
        if (!isClient)
        {
            RpcDie(gameObject.transform.position + Vector3.up * 1.5f);
        }
        // Same Skill object, reused for the self-damage.
        skill.damage = 100000;
        monster.GetDamage(skill);

        animator.SetFloat("Speed", Mathf.MoveTowards(animator.GetFloat("Speed"), 0, Time.deltaTime));
    }
}
