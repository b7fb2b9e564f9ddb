/*
 * Moves a networked obstacle backwards along z at the level generator's speed, measured from a
 * start position and start time. On the server it also handles trigger hits passed on by an
 * announcer. A monster hit sets off an explosion and deals damage, while a missile sets it off
 * only when isWood is set. The server tells clients by RPC to destroy the explode object and spawn
 * the effect.
 */
using UnityEngine;

using UnityEngine.Networking;
public class XRCombinedFeature : XRGameFeature
{
    public GameObject explodeObj;
    public GameObject fx;
    public Transform fxPosition;

    public float damage;

    public bool isWood;

	private Rigidbody rigid;
    void Start()
    {


        this.rigid = this.GetComponent<Rigidbody>();

    }
    
    bool exploded;
    void FixedUpdate()
    {
        if (isServer)
        {
            // The server moves the rigidbody using local elapsed time, while clients set the
            // position from NetworkTime so they follow without physics; with speed 5 and 2 seconds
            // elapsed the object sits 10 units back.
            this.rigid.MovePosition(startPosition - Vector3.forward * (Time.time - startTime) * XRLevelGenerator.Instance.moveSpeed);
        }
        else
        {
            transform.position = startPosition - Vector3.forward * (NetworkTime.time - startTime) * XRLevelGenerator.Instance.moveSpeed;
        }

        // Only the server destroys the object once it passes z = -10.
        if (transform.position.z < -10 && isServer)
        {
            Destroy(gameObject);
        }
    }


    
    public void ReceiveCollision(XRTriggerAnnouncer a, Collider c)
    {
        // These references are copied on every peer before the server check, so the Explode run by
        // the RPC has this announcer's objects.
        explodeObj = a.explodeObj;
        fx = a.fx;
        fxPosition = a.fxPosition;

        if (!isServer)
        {
            return;
        }

        // This flag stops a second explosion and a second round of damage from the same announcer.
        if (a.exploded)
        {
            return;
        }
        XRMonster xm = c.GetComponent<XRMonster>();
        XRMissile xmissile = c.GetComponent<XRMissile>();
        if (!xm && !xmissile)
        {
            return;
        }
        if (xm || (xmissile && isWood))
        {
            // A host is also a client and receives the RPC, so skipping this call avoids exploding
            // twice.
            if (!isClient)
            {
                Explode();
            }
            RpcExplode();
            a.exploded = true;
        }


        // Only monsters take damage, not missiles.
        if (xm)
        {
            Skill skill = new Skill();
            skill.damage = damage;

            xm.GetDamage(skill);
        }
    }

    [ClientRpc]
    void RpcExplode()
    {
        Explode();
    }


    void Explode()
    {
        // If the explode object is already gone, nothing happens; fxPosition must be set whenever
        // fx is set.
        if (explodeObj)
        {
            if (fx)
            {
                var tempFx = Instantiate(fx, fxPosition.position, fxPosition.rotation) as GameObject;
                tempFx.transform.parent = transform;
            }
            Destroy(explodeObj);
        }
    }


}
