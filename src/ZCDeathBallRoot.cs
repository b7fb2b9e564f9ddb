/*
 * Spawns a ring of death balls through the network server around the point one unit in front of
 * this object, then destroys itself after two seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ZCDeathBallRoot : XRSkillObject
{
	
	public GameObject ballPrefab;

	public int min = 5;
	public int max = 9;

	/// <summary>
	/// Shared by all roots: each spawn raises it by one, capped at max, so later waves grow.
	/// </summary>
	private static int number = 5;
	public override void Cast(Skill skill, Vector3 direction, GameObject target)
	{
		// Called right after Instantiate and before Start, so the ring is laid out facing the cast
		// direction.
		transform.rotation = Quaternion.LookRotation(direction);
	}
	void Start () 
	{
		float offset = UnityEngine.Random.Range(0, 360);
		// The upper bound is exclusive: with number 5 this gives 4, 5 or 6 balls.
		int count = UnityEngine.Random.Range(number - 1, number + 2);
		for(int i = 0; i < count; i++)
		{
			GameObject ball = Instantiate(ballPrefab);
			// Evenly spaced around the ring: 5 balls are 72 degrees apart.
			float angle = offset + 360f / count * i;
			ball.GetComponent<ZCDeathBall>().targetPosition = transform.position + transform.forward + Mathf.Sin(angle * Mathf.Deg2Rad) * transform.up + Mathf.Cos(angle * Mathf.Deg2Rad) * transform.right;
			ball.transform.position = transform.position;
			NetworkServer.Spawn(ball);
		}
		Destroy(gameObject, 2);
		number = Mathf.Min(number + 1, max);
	}
}
