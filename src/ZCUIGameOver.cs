/*
 * Adds a finish rate and a grade to the game-over screen. The rate is shown as a percent cut to
 * four characters, so 66.66667 shows as "66.6%". The music also changes, and a win shows the win
 * stamp.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZCUIGameOver : XRUIGameOver {

	public Text rateText;
	public GameObject gradeText;
	public GameObject[] gradeStamps;
	public GameObject winStamp;

	public override void ShowFail ()
	{
		base.ShowFail ();

		ShowRate();
		ShowGrade( false );
	}

	public override void ShowVictory ()
	{
		base.ShowVictory ();

		ShowRate();
		ShowGrade( true );
	}

	void ShowRate()
	{
		rateText.gameObject.SetActive( true );

		rateText.text = (XRGameController.Instance as ZCZombieSpawner).FinishRate * 100 + "";

		if ( rateText.text.Length > 4 )
			rateText.text = rateText.text.Substring( 0, 4 );

		rateText.text += "%";
	}

	void ShowGrade( bool win )
	{
		Jukebox.Instance.ChangeMusic( win ? "Win" : "Fail" );

		gradeText.SetActive( true );

		if ( win )
			winStamp.SetActive( true );

		else
		{
			float r = (XRGameController.Instance as ZCZombieSpawner).FinishRate * 100;

			// On a fail, a rate of 72 gives 3.2, so stamp 3; any rate of 40 or less is clamped to
			// stamp 0.
			gradeStamps[ (int)Mathf.Clamp( (r - 50) / 10 + 1, 0, gradeStamps.Length - 1 ) ].SetActive( true );
		}
	}
}
