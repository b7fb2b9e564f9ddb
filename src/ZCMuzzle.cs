/*
 * Sets a random uniform scale between 1 and max every frame.
 */
using UnityEngine;

public class ZCMuzzle : MonoBehaviour {

	public float max = 3f;

	void Update()
	{
		transform.localScale = Vector3.one * Random.Range(1f, max);
	}
}
