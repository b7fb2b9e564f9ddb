using UnityEngine;

namespace ROK
{
	/// <summary>
	/// Destroys its object.
	/// </summary>
	public class DestroyParticle : MonoBehaviour
	{
		void Start()
		{
			Destroy(gameObject);
		}
	}
}
