/*
 * Mirrors the gun's loaded rounds on the HUD by showing the first gun.bullets images under
 * bulletParent. It redraws them only when the count changes. Spare ammo is shown every frame as
 * spareBullets/10.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZCUIBulletsChecker : MonoBehaviour {

	public ZCGun		gun;
	public GameObject	bulletParent;
	public Text			spareBullets;

	public Image[]		bulletPictures;
	int					lastBullet;

	
	void Start () {
	
		bulletPictures	= bulletParent.GetComponentsInChildren<Image>();
	}
	
	
	void Update () {
	
		if ( lastBullet != gun.bullets )
		{
			Refresh();
		}

		spareBullets.text		= (gun.spareBullets/10).ToString();
	}

	void Refresh()
	{
		for ( int i = 0; i < bulletPictures.Length; i ++ )
		{
			bulletPictures[i].gameObject.SetActive( i < gun.bullets );
		}

		lastBullet				= gun.bullets;
	}
}
