/*
 * Points the SteamVR tracked object's origin at the root transform, so its pose is applied
 * relative to the rig root.
 */
using UnityEngine;

public class ZCControllerLocator : MonoBehaviour {

	
	void Start () {
        GetComponent<SteamVR_TrackedObject>().origin = transform.root;
	}
}
