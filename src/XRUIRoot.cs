using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's UI: initial texts, fireballs warning, credits and the end screens.
/// </summary>
public class XRUIRoot : MonoBehaviour
{
	public static XRUIRoot Instance { get; private set; }

	public Text[] initialTexts;
	public GameObject fireballsWarning;
	public GameObject credits;
	public XRUIGameOver gameOver;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Shows the warning for the given number of seconds.
	/// </summary>
	public void ShowFireballsWarning(float seconds)
	{
		fireballsWarning.SetActive(true);
		Invoke("HideFireballsWarning", seconds);
	}

	void HideFireballsWarning()
	{
		fireballsWarning.SetActive(false);
	}

	public void TurnCredits()
	{
		credits.SetActive(!credits.activeSelf);
	}

	public void ShowGameOverScreen()
	{
		gameOver.ShowFail();
	}

	void ShowVictoryScreen()
	{
		gameOver.ShowVictory();
	}
}
