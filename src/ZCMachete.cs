/*
 * Melee version of ZCGun. ShootingTest hits the nearest zombie whose point at its height lies
 * within distanceRange horizontally of fxPos and within angleRange degrees of the blade's facing.
 */
using UnityEngine;

public class ZCMachete : ZCGun {
    public float angleRange = 25;
    public float distanceRange = 1;

    protected override void ShootingTest() {
        Ray ray = new Ray(fxPos.position, fxPos.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distance)) {
        }

        // 999 works as "no candidate yet"; any zombie in range is closer than that.
        float min = 999;
        bool found = false;
        ZCZombie final = null;

        foreach (ZCZombie z in FindObjectsOfType<ZCZombie>()) {
            // Distance ignores height, but the angle test below uses the full 3D direction to the
            // same point.
            Vector3 div = z.transform.position + Vector3.up * z.height - fxPos.position;
            div.y = 0;
            if (div.magnitude < distanceRange && Quaternion.Angle(fxPos.rotation, Quaternion.LookRotation(z.transform.position + z.height * Vector3.up - fxPos.position)) < angleRange
                && div.magnitude < min) {
                min = div.magnitude;
                found = true;
                final = z;
            }
        }

        if (found) {
            // The hit is reported at the blade position, not on the zombie.
            final.GetHit(damage, fxPos.position, ray.direction);
        }
    }
}
