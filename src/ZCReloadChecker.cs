/*
 * Restarts the game on a controller trigger click or a left mouse press. It stops the host,
 * destroys the NetworkManager object and reloads the active scene by its build index. The
 * controller is looked up in OnEnable and its event is removed in OnDisable.
 */
using UnityEngine;

public class ZCReloadChecker : MonoBehaviour {
	
	float allowReset;	
	SteamVR_TrackedController controller;
	
	void OnEnable()
	{
		// Earlier clicks are ignored: if the component is enabled at 10 seconds, resets are
		// allowed only after 12.
		allowReset = Time.time + 2f;

		controller = FindObjectOfType<SteamVR_TrackedController>();
		controller.TriggerClicked += ZCReloadChecker_TriggerClicked;
	}

	void OnDisable()
	{
		controller.TriggerClicked -= ZCReloadChecker_TriggerClicked;
	}

	void ZCReloadChecker_TriggerClicked (object sender, ClickedEventArgs e)
	{
		if ( allowReset < Time.time )
		{
			UnityEngine.Networking.NetworkManager.singleton.StopHost();
			GameObject.Destroy( UnityEngine.Networking.NetworkManager.singleton.gameObject );
			UnityEngine.SceneManagement.SceneManager.LoadScene( UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex );
		}
	}
	
	void Update ()
	{
		if ( Input.GetMouseButtonDown(0) )
		{		
			if ( allowReset < Time.time )
			{
				UnityEngine.Networking.NetworkManager.singleton.StopHost();
				GameObject.Destroy( UnityEngine.Networking.NetworkManager.singleton.gameObject );
				UnityEngine.SceneManagement.SceneManager.LoadScene( UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex );
			}
		}
	}
}
