using UnityEngine;

/// <summary>
/// End screen: its panel with the fail or the victory object.
/// </summary>
public class XRUIGameOver : MonoBehaviour
{
	public GameObject panel;
	public GameObject fail;
	public GameObject victory;

	public virtual void ShowFail()
	{
		panel.SetActive(true);
		fail.SetActive(true);
	}

	public virtual void ShowVictory()
	{
		panel.SetActive(true);
		victory.SetActive(true);
	}

	public void Hide()
	{
		panel.SetActive(false);
		fail.SetActive(false);
		victory.SetActive(false);
	}
}
