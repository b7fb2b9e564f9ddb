/*
 * Fakes forward motion by scrolling a chain of level pieces toward negative z. Start places three
 * pieces generateInterval apart. FixedUpdate eases the speed toward moveSpeed or toward zero,
 * depending on the synced moving flag. It then moves every piece back by that frame's distance and
 * adds a new piece once the last one comes close enough. Only the newest maxBuffer pieces are
 * kept.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;


public class XRLevelGenerator : NetworkBehaviour {
	public static XRLevelGenerator Instance { get; set; }

	void Awake()
	{
		Instance = this;
	}
	public GameObject[] levelPrefabs;
	public GameObject LastLevel
	{
		get{
			return lastGenerate;
		}
	}
	float currentMeter;

	[SyncVar]
	public bool moving;

	GameObject lastGenerate;
	
	public float generateInterval = 10;

	public int maxBuffer = 6;

	List<GameObject> levels = new List<GameObject>();

	void GenerateRandomLevel()
	{
		
		Vector3 genPosition = new Vector3();
		if (lastGenerate)
			genPosition = lastGenerate.transform.position + generateInterval * Vector3.forward;
		
		GameObject newGO = (GameObject)Instantiate(levelPrefabs[0], genPosition, Quaternion.identity);
		levels.Add(newGO);
		newGO.transform.parent = transform;
		while (levels.Count > maxBuffer)
		{
			Destroy(levels[0]);
			levels.RemoveAt(0);
		}
		lastGenerate = newGO;
	}

	void Start () {
		for (int i = 0 ; i < 3; i ++)
			GenerateRandomLevel();
	}

	public float moveSpeed = 10;
	public float speedFactor = 1;

	public float CurrentMoveSpeed
	{
		get
		{
			return currentMoveSpeed;
		}
	}

	float currentMoveSpeed;


	public float newLevelTrigger = 100;

	void FixedUpdate () {

		currentMoveSpeed = Mathf.MoveTowards(currentMoveSpeed, moving?moveSpeed:0, 15 * Time.deltaTime);

		float val = currentMoveSpeed * speedFactor * Time.deltaTime;

		currentMeter += val;
		// With the defaults, a piece is added once the last one's z falls below 90, so the new
		// piece lands short of 100.
		if (lastGenerate.transform.position.z + generateInterval < newLevelTrigger)
		{
			GenerateRandomLevel();
		}

		foreach (var level in levels)
		{
			level.transform.position -= Vector3.forward * val;
		}
	}
}
