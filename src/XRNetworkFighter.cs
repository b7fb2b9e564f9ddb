using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The player on the network; it carries the player's XRMonster.
/// </summary>
public class XRNetworkFighter : NetworkBehaviour
{
	/// <summary>
	/// Its first child is the tracked camera.
	/// </summary>
	public Transform cameraRoot;

	public Quaternion HeadRot
	{
		get { return cameraRoot.GetChild(0).rotation; }
	}

	/// <summary>
	/// Hides the end screens and shows the initial texts again.
	/// </summary>
	[ClientRpc]
	public void RpcClearUI()
	{
		if (!XRUIRoot.Instance)
			return;
		foreach (var w in XRUIRoot.Instance.initialTexts)
		{
			w.enabled = true;
		}
		XRUIRoot.Instance.gameOver.Hide();
	}

	/// <summary>
	/// Revives the player for a new game.
	/// </summary>
	public void GameStart()
	{
		GetComponent<XRMonster>().Reset();
	}

	public void AutoStartGame()
	{
		if (!XRGameController.Instance.Started)
			XRGameController.Instance.StartGame();
	}
}
