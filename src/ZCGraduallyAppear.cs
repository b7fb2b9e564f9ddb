/*
 * Fades a skinned mesh in by swapping its material for a copy of alphaMaterial that keeps the
 * original texture. Alpha moves from `from` to target at 1/appearTime per second; for example, 0→1
 * with appearTime 2 rises 0.5 per second and takes 2 s. At the end it restores the original
 * material and removes the copy and itself.
 */
using UnityEngine;

public class ZCGraduallyAppear : MonoBehaviour {

    public Material alphaMaterial;

    Material previousMaterial;
    Material clone;

    SkinnedMeshRenderer smr;
    public float from;

    Color c;

    public float target = 1;
    public float appearTime = 2;

	void Start () {
        c = new Color(1, 1, 1, from);

        smr = GetComponentInChildren<SkinnedMeshRenderer>();
        previousMaterial = smr.sharedMaterial;

        clone = (Material)Instantiate(alphaMaterial);
        clone.mainTexture = previousMaterial.mainTexture;
        clone.color = c;

        smr.sharedMaterial = clone;
	}
	
	void Update () {
        c.a = Mathf.MoveTowards(c.a, target, 1.0f / appearTime * Time.deltaTime);
        clone.color = c;

        // MoveTowards returns exactly target on the last step, so this equality check is reached.
        if (c.a == target) {
            smr.sharedMaterial = previousMaterial;
            Destroy(clone);
            Destroy(this);
        }
	}
}
