using UnityEngine;

public class ZCWeaponChanger : MonoBehaviour {

	public ZCGun[] weapons;

	int currentIndex;
	bool tapped;
	bool changed;
	Vector2 tapStartPos;

	// Update is called once per frame
	void Update () {

		if ( tapped == false )
		{
			if ( Input.GetMouseButton( 0 ) )
			{
				tapped		= true;
				changed		= false;
				tapStartPos	= Input.mousePosition;
			}
		}

		else
		{

			// Releasing the press resets the gesture so the next press can swipe again.
			if ( Input.GetMouseButton( 0 ) == false )
			{
				tapped		= false;
				return;
			}


			// A drag longer than 100 pixels switches weapon once per press, however far it goes.
			if ( changed == false && Vector2.Distance( tapStartPos, Input.mousePosition ) > 100 )
			{
				changed		= true;
				ChangeWeapon();
			}
		}
	}

	void ChangeWeapon()
	{
		// Hide Current Weapon
		weapons[currentIndex].gameObject.SetActive(false);


		// Get Next Weapon
		if ( ++ currentIndex >= weapons.Length )
			currentIndex			= 0;


		// Bring Up New Weapon
		weapons[currentIndex].gameObject.SetActive(true);
		// The shooter is pointed at the new gun so firing uses the active weapon.
		weapons[currentIndex].GetComponent<Animator>().SetTrigger("Take");


		// Edit SVShooter script variables
		GetComponent<SVShooter>().gun		= weapons[currentIndex].GetComponent<ZCGun>();
	}
}
