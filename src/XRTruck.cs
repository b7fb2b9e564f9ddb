/*
 * Server only: copies obj at position, keeping the prefab's rotation, and spawns it on all
 * clients.
 */
using UnityEngine;
using ROK;
using UnityEngine.Networking;

public class XRTruck : NetworkBehaviour {
	public void GenerateStateObject(GameObject obj, Vector3 position)
	{
		if (!isServer)
			return;
		GameObject newGO = (GameObject)Instantiate(obj, position, obj.transform.rotation);
		NetworkServer.Spawn(newGO);
	}
}
