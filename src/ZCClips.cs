/*
 * Ammo pickup that works when touched by a collider carrying a ZCGun, or when shot. It notifies
 * that XRMonster and adds 20 spare bullets to every weapon in its ZCWeaponChanger, capped at 40.
 * It then destroys itself.
 */
using UnityEngine;

public class ZCClips : MonoBehaviour {
	
	void OnTriggerEnter (Collider other) {
        var w = other.GetComponentInChildren<ZCGun>();
        if (w) {
           
            other.gameObject.GetComponent<XRMonster>().GetBullet();

            var changer = other.gameObject.GetComponent<ZCWeaponChanger>();
            foreach (var gun in changer.weapons) {
                // Example: 30 spare + 20 = 50, capped to 40. A gun with 40 spare gains nothing.
                gun.spareBullets = Mathf.Min(gun.spareBullets + 20, 40);
            }
            Destroy(gameObject);
        }
	}

    /// <summary>
    /// Same effect as the trigger path, but entered from ZCGun's shot raycast with the shooter's
    /// XRMonster.
    /// </summary>
    public void GetHit(XRMonster m) {
        var w = m.GetComponentInChildren<ZCGun>();
        if (w) {
            m.GetComponent<XRMonster>().GetBullet();

            var changer = m.gameObject.GetComponent<ZCWeaponChanger>();
            foreach (var gun in changer.weapons) {
                gun.spareBullets = Mathf.Min(gun.spareBullets + 20, 40);
            }
            Destroy(gameObject);
        }
    }
}
