/*
 * Each physics step, pushes rigidbodies in the trigger along this object's up axis; playerOnly
 * limits this to the player.
 */
using UnityEngine;

public class Fan : MonoBehaviour
{
	
	
	public float force = 100;
	public bool playerOnly = true;
	
	void  OnTriggerStay ( Collider other   )
	{
		if (playerOnly) {
			
			if (!other.CompareTag("Player"))
				return;
		}
		
		var rb = other.rigidbody;
		if (rb)
			rb.AddForce (transform.up * force);
	}
	
	
	void MuteSound ( bool b  )
	{
		if (audio)
			audio.mute = b;
	}
	
}
