/*
 * Drives a networked zombie: on the server, Update walks it toward the scene's XRNetworkFighter
 * and calls Action once it is within approachDistance. Hits become Skill damage on the attached
 * XRMonster, with blood shown locally and sent to clients by RPC. When that monster dies, the
 * component removes itself and the object is destroyed three seconds later.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ZCZombie : NetworkBehaviour {

    public float approachDistance = 1;
    public float height = 1.5f;
    public float speed = 2;
    public float spawnHeight;
    public GameObject bloodFx;
    public GameObject deadFx;
    public AudioClip dieSFX;
    public bool notReport;
    bool reported;

    protected XRMonster monster;
    protected Animator animator;
    CharacterController controller;
    bool tracking;
    protected Transform target;
    protected XRMonster player;
    protected float lastAttack;
    /// <summary>
    /// Ignored until Start has cached monster. The RPC goes out only from an instance that is not
    /// also a client, such as a dedicated server.
    /// </summary>
    public virtual void GetHit(int damage, Vector3 point, Vector3 direction)
    {
        if (!monster)
        {
            return;
        }
        LocalHitFx(point);
        if (!isClient)
        {
            RpcHit(point);
        }

        Skill skill = new Skill();
        skill.damage = damage;
        monster.GetDamage(skill);
    }

    [ClientRpc]
    void RpcHit(Vector3 point)
    {
        LocalHitFx(point);
    }

    [ClientRpc]
    protected void RpcDie(Vector3 point)
    {
        LocalDeadFx(point);
    }

    void LocalHitFx(Vector3 point)
    {
        if (bloodFx)
        {
            Instantiate(bloodFx, point, bloodFx.transform.rotation);
        }
    }

    protected void LocalDeadFx(Vector3 point)
    {
        if (dieSFX)
        {
            AudioSource.PlayClipAtPoint(dieSFX, transform.position);
        }
        if (deadFx)
        {
            Instantiate(deadFx, point, deadFx.transform.rotation);
        }
    }

    /// <summary>
    /// OnEntityDied handler: the collider goes so no more hits land, while the body lingers three
    /// seconds before the whole object is destroyed.
    /// </summary>
    protected void MonsterDied(XRMonster m)
    {
        Destroy(this);
        Destroy(gameObject, 3);
        Destroy(GetComponent<Collider>());
        LocalDeadFx(transform.position);
    }

    void Start()
    {
        animator = GetComponent<Animator>();
        controller = GetComponent<CharacterController>();
        monster = GetComponent<XRMonster>();
        monster.OnEntityDied += MonsterDied;
        target = FindObjectOfType<XRNetworkFighter>().transform;
        tracking = target;
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        (XRGameController.Instance as ZCZombieSpawner).RegisterZombie(GetComponent<XRMonster>());
    }

    /// <summary>
    /// Attacks only from an Idle-tagged animator state and more than one second after the last
    /// cast, e.g. a cast at 10.0 s allows the next only after 11.0 s.
    /// </summary>
    protected virtual void Action()
    {
        animator.SetFloat("Speed", 0);
        if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle")
            && lastAttack + 1 < Time.time)
        {
            lastAttack = Time.time;
            monster.BeginCastSkill("attack", false);
        }
    }

    void Update () {
        if (!isServer)
        {
            return;
        }
        if (!tracking)
        {
            return;
        }
        target = FindObjectOfType<XRNetworkFighter>().transform;
        Vector3 d = target.position - transform.position;
        // Zeroing y keeps the zombie upright and measures reach on the ground plane.
        d.y = 0;
        if (d.magnitude > approachDistance)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, 
                Quaternion.LookRotation(d), 180 * Time.deltaTime);

            // Speed rises toward 1 by one unit per second, blending in the walk.
            animator.SetFloat("Speed", Mathf.MoveTowards(animator.GetFloat("Speed"), 1, Time.deltaTime));
            transform.position += d.normalized * speed * Time.deltaTime;
        }
        else
        {
            Action();
        }
	}
}
