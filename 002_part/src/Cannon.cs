/*
 * Launches the player. Entering the trigger snaps the player to the cannon's position and up axis,
 * then the cannon either fires at once or, with requireTap, holds the player kinematic and
 * parented until any key press. Fire waits one frame, releases the player and sets its velocity to
 * transform.up * speed.
 */
using UnityEngine;
using System.Collections;

public class Cannon : MonoBehaviour
{
	public AudioClip sound;
	
	public bool requireTap = false;
	public float speed;	
	public ParticleSystem particles;	

	private GameObject player;
	private GameObject gameController;
	private float lastFired;


	void Start ()
	{
		gameController = GameObject.FindGameObjectWithTag("GameController");
	}

	
	void  Update ()
	{
		if(player && requireTap && Input.anyKeyDown){
			StartCoroutine(Fire());
		}
	}


	void  OnTriggerEnter ( Collider other  )
	{
			
		if(other.CompareTag("Player")){
		
			// Entries within 0.1 s of the last catch or shot are ignored, so a player just
			// launched out of the trigger is not caught again.
			if(Time.time - lastFired <= 0.1f) return; 
			
			lastFired = Time.time; 
			player = other.gameObject;
			player.SendMessage("SetCanDoubleJump", false);
			
			player.transform.up = transform.up;
			player.transform.position = this.transform.position;
			
		
			if(!requireTap) StartCoroutine(Fire());	
			else{
				player.rigidbody.isKinematic = true;
				player.transform.parent = transform;		
			}		
		}		
	}


	IEnumerator  Fire ()
	{
		yield return null;
		
		player.SendMessage("VoiceOverLowPriority", VoiceSample.Jump);
		player.rigidbody.isKinematic = false;
		player.SendMessage("Cannon");
		player.transform.parent = null;
		player.rigidbody.velocity = transform.up * speed;

		// Clearing player stops Update from firing again on the next key press.
		player = null;
		particles.Emit(40);

		gameController.audio.PlayOneShot(sound);

		lastFired = Time.time;		
	}
}
