using UnityEngine;

/// <summary>
/// Plays the clip of a given name on the AudioSource beside it.
/// </summary>
public class Jukebox : MonoBehaviour
{
	public static Jukebox Instance { get; private set; }

	public AudioClip[] clips;

	void Awake()
	{
		Instance = this;
	}

	public void ChangeMusic(string name)
	{
		AudioSource source = GetComponent<AudioSource>();
		foreach (AudioClip clip in clips)
		{
			if (clip.name == name)
			{
				source.clip = clip;
				source.Play();
			}
		}
	}
}
