/*
 * Applies hits when colliders leave this blade's trigger, dealing 2 damage to zombies or passing
 * the nearest parent XRMonster to clips.
 */
using UnityEngine;

public class ZCPhysicalBlade : MonoBehaviour
{
    Rigidbody rigid;
	void Start ()
	{
        rigid = GetComponent<Rigidbody>();
	}

    void FixedUpdate()
    {
        // Pulls the rigidbody to the transform's current position every physics step.
        rigid.MovePosition(transform.position);
    }

    void OnTriggerExit(Collider c)
	{
        if (c.GetComponent<ZCZombie>())
        {
            c.GetComponent<ZCZombie>().GetHit(2,transform.TransformPoint(GetComponent<BoxCollider>().center),transform.forward );
        }
        if (c.GetComponent<ZCClips>())
        {
            c.GetComponent<ZCClips>().GetHit(GetComponentInParent<XRMonster>());
        }
    }
}
