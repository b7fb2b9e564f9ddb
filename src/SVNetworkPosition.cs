/*
 * Keeps an object's local position and rotation in sync through two SyncVars. The side with
 * authority copies its transform into them every frame. A client with authority also sends them to
 * the server by command, at most sendRate times per second. Every other copy eases its transform
 * toward the synced values in FixedUpdate.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class SVNetworkPosition : NetworkBehaviour {
	Animator animator;
	
	[Range(0, 100)]
    public int sendRate = 40;
	public float moveSpeed = 3;

	[SyncVar]
	public Vector3 position;
	[SyncVar]
	public Quaternion rotation;



	float lastSync;

	bool avatarCreated;

	public override void OnStartServer()
	{
		base.OnStartServer();
		position = transform.localPosition;
		rotation = transform.localRotation; 
	}
	
	override public void OnStartClient()
	{
		base.OnStartClient();

		transform.localPosition = position;
		transform.localRotation = rotation;
	}

	public override float GetNetworkSendInterval()
	{
		// The tiny addend prevents a divide by zero when sendRate is 0. A sendRate of 40 gives
		// about 0.025 seconds.
		return 1f / (sendRate + 1e-06f);
	}

	protected virtual void Update()
	{
		if (hasAuthority)
		{
			rotation = transform.localRotation;
			position = transform.localPosition;
			if (!isServer && lastSync + GetNetworkSendInterval() < Time.realtimeSinceStartup)
			{
				lastSync = Time.realtimeSinceStartup;
				CmdUpdateState(position, rotation);
			}
		}
	}


	[Command]
	void CmdUpdateState(Vector3 pos, Quaternion rot)
	{
		position = pos;
		rotation = rot;
	}

	void FixedUpdate()
	{
		if (hasAuthority)
			return;

		transform.localRotation = Quaternion.Lerp(transform.localRotation, rotation, 3 * Time.deltaTime);
		transform.localRotation = Quaternion.RotateTowards(transform.localRotation, rotation, 360 * Time.deltaTime);

		// A gap of more than 5 units snaps straight to the target, so a large jump does not slide
		// across the scene.
		if (Vector3.Distance(position, transform.localPosition) > 5)
		{
			transform.localPosition = position;
			return;
		}
		
		var p = transform.localPosition;
		p = Vector3.Lerp(p, position, 100 * Time.deltaTime);
		transform.localPosition = Vector3.MoveTowards(p, position, moveSpeed * .8f * Time.deltaTime);


	}

}
