/*
 * Base for networked game controllers. It keeps a static Instance, and StartGame registers each
 * XRNetworkFighter's monster, subscribes to its death, then hands off to the subclass's
 * OnGameStart. When the last registered player falls, or a subclass calls GameVictory, it runs the
 * subclass's OnGameOver coroutine and tells clients by Rpc. The server activates Camera and
 * clients deactivate it.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VR;

public abstract class XRGameController : NetworkBehaviour {
    public GameObject Camera;
    protected HashSet<XRMonster> players = new HashSet<XRMonster>();
    protected bool gameOver = false;
    public bool Started { get; protected set; }
    protected float startTime;


    protected abstract void OnGameStart();
    protected abstract IEnumerator OnGameOver();

    public static XRGameController Instance { get; set; }
    void Awake()
    {
        // Each Awake overwrites Instance, so the most recently awakened controller is the one
        // referenced.
        XRGameController.Instance = this;
    }
    void RecordStartData()
    {
        // Counts starts per scene in PlayerPrefs, keyed by scene name; a missing key yields 1
        // after the increment.
        int score = 0;
        if (PlayerPrefs.HasKey(SceneManager.GetActiveScene().name))
        {
            score = PlayerPrefs.GetInt(SceneManager.GetActiveScene().name);
        }
        score++;
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, score);
    }

    public void StartGame()
    {
        gameOver = false;
        startTime = Time.time;
        Started = true;
        foreach (var player in FindObjectsOfType<XRNetworkFighter>())
        {
            var monster = player.GetComponent<XRMonster>();
            players.Add(monster);

            monster.OnEntityDied += PlayerFall;
            player.GameStart();
            InputTracking.Recenter();
        }
        

        OnGameStart();
    }

    private void PlayerFall(XRMonster p)
    {
        // Once the game has ended, later falls cannot trigger a second game over.
        if(gameOver)
            return;
        players.Remove(p);
        // The game fails only when every registered player has fallen.
        if (players.Count == 0)
        {
            StartCoroutine(OnGameOver());
            RpcGameFailed();
        }
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        Camera.SetActive(true);
    }
    public override void OnStartClient()
    {
        base.OnStartClient();
        Camera.SetActive(false);
    }

    protected void GameVictory()
    {
        StartCoroutine(OnGameOver());
        RpcGameVictory();
    }

    [ClientRpc]
    void RpcGameVictory()
    {
        // Invoke calls the method by name, so the victory screen appears 3 seconds after the Rpc
        // arrives.
        if(XRUIRoot.Instance)
            XRUIRoot.Instance.Invoke("ShowVictoryScreen",3);
    }

    [ClientRpc]
    public void RpcGameFailed()
    {
        foreach (var w in XRUIRoot.Instance.initialTexts)
        {
            w.enabled = false;
        }
        XRUIRoot.Instance.ShowGameOverScreen();
    }
}
