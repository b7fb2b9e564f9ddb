/*
 * On a left click, rotates cameraRoot about Y by the body's yaw minus its first child's local yaw,
 * negated when reverse is set.
 */
using UnityEngine;

public class XRCameraCalibrator : MonoBehaviour {

	public bool reverse;
	public Transform cameraRoot;
	public Transform bodyRoot;

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			float a = bodyRoot.localEulerAngles.y - cameraRoot.GetChild(0).transform.localEulerAngles.y;
			cameraRoot.transform.localEulerAngles = new Vector3(0f, reverse ? -a : a, 0f);
		}
	}
}
