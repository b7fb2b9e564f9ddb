/*
 * Heals an XRMonster on the server: on trigger contact with one, or through GetHit, it calls
 * GetHealing and Recover with recoverAmount, then destroys the kit.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ZCMedicalKit : NetworkBehaviour {

	public float recoverAmount = 30f;

	void OnTriggerEnter( Collider c )
	{
		// Clients return early, so healing and destroying the kit happen only on the server.
		if ( !isServer )
			return;
		
		var m = c.GetComponent<XRMonster>();
		if ( !m )
			return;

		m.GetComponent<XRMonster>().GetHealing();
		m.GetComponent<XRMonster>().Recover(recoverAmount);
		Destroy(gameObject);
	}

	public void GetHit( XRMonster m )
	{
		if ( !isServer )
			return;

		m.GetComponent<XRMonster>().GetHealing();
		m.GetComponent<XRMonster>().Recover(recoverAmount);
		Destroy(gameObject);
	}

	private void UNetVersion()
	{
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		return false;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
	}
}
