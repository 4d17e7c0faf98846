/*
 * An explosive crate registered with the GameController. On breaking it plays its break and
 * explosion effects, plays its sound and deactivates. A collision from an AI, the player or a
 * WheelCollider object passes the hit body to KillPlayer with 2 and reverses that body's velocity.
 * Any trigger entry also kills and breaks, but reverses velocity only for the player.
 */
using UnityEngine;

public class CrateTNT : MonoBehaviour
{

	public Vector3 direction = new Vector3(20, 10, 0);
	public bool breakable = true;
	public AudioClip sound;
	public ParticleSystem breakVfx;
	public ParticleSystem exploVfx;
	
	private GameController gameController;
	
	public void  Start ()
	{
		gameController = (GameController)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameController));
		gameController.AddTNT(this);
 
		breakVfx.Stop();
		exploVfx.Stop();
		breakVfx.transform.parent = transform;
		exploVfx.transform.parent = transform;
	}


	void  OnCollisionEnter ( Collision other   )
	{
		Debug.Log("Collide" + other.collider.name);
		if (breakable) {
			if ( other.collider.CompareTag("AI")  ||  other.collider.CompareTag("Player")  ||  other.collider.GetComponent(typeof(WheelCollider)) != null)
			{
				// A wheel's own collider is not the vehicle body, so the parent transform's
				// collider and rigidbody are used instead.
				if(other.collider.GetComponent(typeof(WheelCollider)) == null){
					gameController.KillPlayer (other.collider, 2);
					if(other.collider.rigidbody)  other.collider.rigidbody.velocity =  other.collider.rigidbody.velocity * -1;					
				}
				else{
					gameController.KillPlayer (other.collider.transform.parent.collider, 2);
					if(other.collider.transform.parent.rigidbody)  other.collider.transform.parent.rigidbody.velocity =  other.collider.transform.parent.rigidbody.velocity * -1;						
				}
					
				Break();
			}
		}
		
	}
	 

	void  OnTriggerEnter ( Collider other   )
	{
	 	Debug.Log("Trigger" + other.name);
		if(other.rigidbody && (other.CompareTag("Player"))){
			
			other.rigidbody.velocity =  other.rigidbody.velocity * -1;
		}
	
		
		gameController.KillPlayer (other, 2);
		Break();
	}
	
	
	void  Break (){
	
		breakVfx.transform.parent = null;
		breakVfx.Play();
		
		exploVfx.transform.parent = null;
		exploVfx.Play();

		if(sound) gameController.audio.PlayOneShot(sound);
		
		gameObject.SetActive(false);
	}
}
