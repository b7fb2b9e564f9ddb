/*
 * Hands each trigger entry to the assigned feature along with itself and the collider, and keeps
 * its rigidbody moved to its own position every physics step.
 */
using UnityEngine;
public class XRTriggerAnnouncer : MonoBehaviour {

	public Transform fxPosition;
	public GameObject explodeObj;
	public GameObject fx;
	public XRCombinedFeature feature;
	public bool exploded;

	void Start () 
	{
		
	}

	void FixedUpdate()
	{
		// keep trigger at same position
		GetComponent<Rigidbody>().MovePosition(transform.position);
	}

	void OnTriggerEnter(Collider c)
	{
		feature.ReceiveCollision(this, c);
	}
}
