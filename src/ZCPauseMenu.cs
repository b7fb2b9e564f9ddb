/*
 * Escape toggles the pause state, but only once XRGameController reports the game has started.
 * Pausing shows obj and sets Time.timeScale to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
public class ZCPauseMenu : MonoBehaviour {
	public GameObject obj;
	void Start()
	{
		Instance = this;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			Pause(!paused);
	}

	public bool paused;

	public static ZCPauseMenu Instance { get; private set; }
	public void Pause(bool p)
	{
		if (!XRGameController.Instance.Started)
			return;
		paused = p;
		obj.SetActive(p);
		Time.timeScale = p?0:1;
	}
}
