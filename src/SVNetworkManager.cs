/*
 * Starts Unity networking as host, server or client after Start reads an optional ip.txt address,
 * and starts it again each time the object is re-enabled after that. When a client disconnects on
 * the server side, it waits 0.4 seconds, stops the server, destroys itself and reloads the active
 * scene. A disconnect seen by the client only destroys this object.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;


public class SVNetworkManager : NetworkManager {
	
	public bool alwaysHost;
	public bool server;
	public bool host;
	public bool local;

	public bool share;

	bool started;

	public bool ConnectionDropped { get; set; }

	private void OnEnable()
	{
		if (!started)
			return;
		StartNetwork();
	}

	private void Start()
	{
		ReadIpSettings();

		started = true;
		StartNetwork();
	}

	public string defaultIp;

	void ReadIpSettings()
	{
		if (File.Exists("ip.txt"))
		{
			// When the file exists, alwaysHost is turned off, so the host, server and local flags
			// decide the role.
			alwaysHost = false;
			StreamReader sr = new StreamReader("ip.txt");
			defaultIp = sr.ReadToEnd().Trim();
			print( defaultIp);
			sr.Close();
		}
	}

	private void StartNetwork()
	{
		networkAddress = defaultIp;
		if (alwaysHost)
		{
			StartHost();
            return;
		}

		if (host)
			StartHost();
		else if (server)
			StartServer();
        else if (local)
        {
            networkAddress = "localhost";
            StartClient();
        }
			
		else
		{
			StartClient();
		}
	}

	public override void OnServerDisconnect(NetworkConnection conn)
	{
		base.OnServerDisconnect(conn);
		Debug.Log("destroy");
		Invoke("Restart", 0.4f);
	}

	public override void OnClientDisconnect(NetworkConnection conn)
	{
		base.OnClientDisconnect(conn);
		Destroy(gameObject);
	}

	void Restart()
	{
		StopServer();
		Destroy(gameObject);
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
}
