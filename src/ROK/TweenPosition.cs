using UnityEngine;

namespace ROK
{
	/// <summary>
	/// Moves its object from one position to the other over duration, then removes itself.
	/// </summary>
	public class TweenPosition : MonoBehaviour
	{
		public Vector3 from;
		public Vector3 to;
		public float duration;

		float elapsed;

		void Update()
		{
			elapsed += Time.deltaTime;
			transform.position = Vector3.Lerp(from, to, duration > 0 ? elapsed / duration : 1);
			if (elapsed >= duration)
				Destroy(this);
		}
	}
}
