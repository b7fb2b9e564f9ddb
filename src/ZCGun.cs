/*
 * Magazine weapon. Fire spends one bullet, plays the fire animation and effects, and schedules
 * ShootingTest after damageDelay. ShootingTest casts a ray from fxPos and passes the hit to a
 * medical kit, a clip pickup, a zombie or the miss effect. Reload moves spare bullets into the
 * magazine. Update reloads automatically when empty and clears `reloading` once enough time has
 * passed and the animator is back in an Idle-tagged state. CanFire requires that Idle state and no
 * reload.
 */
using UnityEngine;

public class ZCGun : MonoBehaviour {

    public Animator animator;

    public GameObject fx;
    public Transform fxPos;

    public AudioClip sound;
    public AudioClip empty;

    public int magazineSize = 10;
    public int spareBullets = 10;
    public int bullets = 10;

    public float damageDelay;

    public bool reloading;
    public float minReloadTime = 1;
    float reloadStart;

    public float distance = 9999;

    public AudioClip reloadSound;

    public int damage = 2;

    float delay = 1.2f;

    private void OnEnable() {
        if (!animator)
            animator = GetComponent<Animator>();
    }

    public void ShowFx() {
        if (fx) {
            var fxObj = Instantiate(fx);
            fxObj.transform.parent = fxPos;
            fxObj.transform.localPosition = Vector3.zero;
            fxObj.transform.localEulerAngles = Vector3.zero;
        }
        AudioSource.PlayClipAtPoint(sound, fxPos.position);
    }

    public bool CanFire {
        get { return animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle") && !reloading; }
    }

    public void Fire() {
        // A paused game (timeScale 0) ignores fire completely, including the empty click.
        if (Time.timeScale == 0) return;
        if (bullets > 0) {
            ShowGunFireFx();
            // The raycast runs damageDelay seconds later by method name, so it uses fxPos as it is
            // at that moment.
            Invoke("ShootingTest", damageDelay);
            bullets--;
        }
        else {
            AudioSource.PlayClipAtPoint(empty, fxPos.position);
        }
    }

    public void EffectOnly() {
        ShowGunFireFx();
    }
    void Update() {
        if (reloading) {
            // A reload ends only after minReloadTime has passed and the base layer has reached an
            // Idle-tagged state.
            if (reloadStart + minReloadTime < Time.time ) {
                if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle")) {
                    reloading = false;
                }
            }
            return;
        }
        // An empty magazine tries to reload every frame; Reload returns at once when no spares are
        // left.
        if (bullets <= 0) {
            Reload();
        }
    }

    public void Reload() {
        // Nothing happens while a reload is already running or when the magazine is full.
        if (reloading || bullets >= magazineSize) return;

        // With no spare ammo there is nothing to reload, so reloading stays off.
        if (spareBullets == 0) return;
        reloading = true;
        reloadStart = Time.time;
        ShowReloadFx();

        // Example with magazineSize 10 and bullets 3: 20 spare leaves 13 spare and 10 bullets; 5
        // spare gives 8 bullets and 0 spare. Exactly 7 spare takes the else branch and still fills
        // the magazine.
        if (spareBullets > magazineSize - bullets) {
            spareBullets = spareBullets - (magazineSize - bullets);
            bullets = magazineSize;
        }
        else {
            bullets += spareBullets;
            spareBullets = 0;
        }
    }

    protected virtual void ShootingTest() {
        Ray ray = new Ray(fxPos.position, fxPos.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distance)) {
            // A single hit can notify a medical kit and a clip pickup, and then either damage a
            // zombie or show the miss effect. Anything that is not a zombie, pickups included,
            // gets the miss effect.
            if (hit.collider.GetComponent<ZCMedicalKit>()) {
                hit.collider.GetComponent<ZCMedicalKit>().GetHit(GetComponentInParent<XRMonster>());
            }

            if (hit.collider.GetComponent<ZCClips>()) {
                hit.collider.GetComponent<ZCClips>().GetHit(GetComponentInParent<XRMonster>());
            }
            
            if (hit.collider.GetComponent<ZCZombie>()) {
                hit.collider.GetComponent<ZCZombie>().GetHit(damage, hit.point, ray.direction);
            }
            else {
                GetComponentInParent<SVShooter>().RpcMissedOn(hit.point, ray.direction);
            }
        }
    }

    private void ShowReloadFx() {
        // The reload animation starts at once, and its sound plays `delay` (1.2 s) later.
        Invoke("ReloadSFX", delay);
        animator.SetTrigger("Reload");
    }

    void ReloadSFX() {
        AudioSource.PlayClipAtPoint(reloadSound, fxPos.position);
    }

    private void ShowGunFireFx() {
        animator.SetTrigger("Fire");
        ShowFx();
    }
}
