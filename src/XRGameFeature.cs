/*
 * Base class for spawned game pieces with a synced start time and position; it reports its own
 * destruction through the static OnFeaturePassed callback.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using ROK;


public class XRGameFeature : NetworkBehaviour {
	[SyncVar]
	public float startTime;
	[SyncVar]
	public Vector3 startPosition;

	private void OnDestroy() {
		if (OnFeaturePassed != null)
			OnFeaturePassed(this);
	}

	public bool move;

	public static Action<XRGameFeature> OnFeaturePassed { get; set; }

}
