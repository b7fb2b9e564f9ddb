/*
 * Pressing P saves a screenshot named after the current game time.
 */
using UnityEngine;

public class ZCScreenshots : MonoBehaviour {

	void Update () {

		if ( Input.GetKeyDown(KeyCode.P) )
		{
			Application.CaptureScreenshot( Time.time + ".png" );
		}
	}
}
