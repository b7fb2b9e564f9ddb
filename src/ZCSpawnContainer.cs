/*
 * Spawns a zombie with a short lead-in. On Start it places an eye prefab at the synced eyeHeight.
 * After a randomized delay it fades the eye out over one second. On the server it then spawns a
 * disabled zombie at the stored start position. One second later it enables that zombie and kills
 * this container with an oversized damage Skill. eyeHeight is synchronized by hand-written
 * serialization under dirty bit 1.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ZCSpawnContainer : ZCZombie {
	
	[SyncVar]	public float			eyeHeight;

	public float			eyeDelay = 3f;
	public GameObject		eyePrefab;
	public GameObject		zombiePrefab;

	GameObject				eye;
	Vector3					spawnPosition;
	bool					started;
	ZCZombie				zombieController;

	void Start()
	{
		spawnPosition					= transform.position;
		animator						= GetComponent<Animator>();
		monster							= GetComponent<XRMonster>();
		monster.OnEntityDied			+= MonsterDied;
		target							= GameObject.FindObjectOfType<XRNetworkFighter>().transform;
		eye								= Instantiate( eyePrefab, transform.position + Vector3.up * eyeHeight, transform.rotation ) as GameObject;
		GetComponent<SphereCollider>().center = new Vector3( 0f, eyeHeight, 0f );


		eye.transform.parent		= transform;
		
		// The delay varies by 20 percent: an eyeDelay of 3 gives between 2.4 and 3.6 seconds.
		Invoke( "StartTween", Random.Range( eyeDelay * 0.8f, eyeDelay * 1.2f ) );
	}

	void OnDestroy()
	{
		// If this object is destroyed before End runs, the spawned zombie still gets enabled here.
		if ( started && zombieController )
			zombieController.enabled	= true;
		
		if ( eye )
			Destroy( eye );
	}
	
	void StartTween()
	{
		started							= true;


		var spriteRenderers					= eye.GetComponentsInChildren<SpriteRenderer>();
		foreach ( var s in spriteRenderers )
		{
			var tas							= s.gameObject.AddComponent<TweenAlphaSprite>();
			tas.from						= 1f;
			tas.to							= 0f;
			tas.duration					= 1f;
			Destroy( GetComponent<Collider>() );
		}
		Destroy( eye, 1f );



		if ( isServer )
		{
			var newObject					= Instantiate( zombiePrefab, spawnPosition + spawnHeight * Vector3.up, transform.rotation ) as GameObject;
			
			NetworkServer.Spawn( newObject );
			
			zombieController				= newObject.GetComponent<ZCZombie>();
			// Stays disabled until End runs one second later, while the eye fades.
			zombieController.enabled		= false;
			Invoke( "End", 1f );
		}
	}

	void End()
	{
		zombieController.enabled	= true;


		var sk						= new Skill();
		sk.damage						= 100000f;
		monster.GetDamage( sk );
	}



	// Tons Of Codes Referenced From NetworkBehaviour
	private void UNetVersion()
	{
	}

	public float NetworkeyeHeight
	{
		get
		{
			return eyeHeight;
		}
		set
		{
			// Dirty bit 1U marks eyeHeight for the next delta update.
			base.SetSyncVar<float>( value, ref eyeHeight, 1U );
		}
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool baseWritten = base.OnSerialize(writer, forceAll);
		// A full write sends eyeHeight without a dirty mask, matching the initialState branch of
		// OnDeserialize.
		if (forceAll)
		{
			writer.Write( eyeHeight );
			return true;
		}
		bool dirtyBitsWritten = false;
		if ((base.syncVarDirtyBits & 1U) != 0U)
		{
			if (!dirtyBitsWritten)
			{
				writer.WritePackedUInt32( base.syncVarDirtyBits );
				dirtyBitsWritten = true;
			}
			writer.Write( eyeHeight );
		}
		if (!dirtyBitsWritten)
		{
			writer.WritePackedUInt32( base.syncVarDirtyBits );
		}
		return dirtyBitsWritten || baseWritten;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
		if (initialState)
		{
			eyeHeight = reader.ReadSingle();
			return;
		}
		// Delta updates start with the dirty mask, and bit 1 means an eyeHeight float follows.
		int dirtyBits = (int)reader.ReadPackedUInt32();
		if ((dirtyBits & 1) != 0)
		{
			eyeHeight = reader.ReadSingle();
		}
	}
}
