using UnityEngine;

/// <summary>
/// Fades its SpriteRenderer's alpha from one value to the other over duration, then removes itself.
/// </summary>
public class TweenAlphaSprite : MonoBehaviour
{
	public float from;
	public float to;
	public float duration;

	float elapsed;

	void Update()
	{
		elapsed += Time.deltaTime;
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		Color c = sprite.color;
		c.a = Mathf.Lerp(from, to, duration > 0 ? elapsed / duration : 1);
		sprite.color = c;
		if (elapsed >= duration)
			Destroy(this);
	}
}
