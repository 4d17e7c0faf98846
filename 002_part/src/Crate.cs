/*
 * A crate registered with the GameController. A collision breaks it when breakable is set or the
 * hitter is tagged AI. A trigger entry slows the entering rigidbody to a tenth of its velocity,
 * for example 20 to 2, then breaks it.
 */
using UnityEngine;

public class Crate : MonoBehaviour
{

	public Vector3 direction = new Vector3(20, 10, 0);
	public bool breakable = true;
	public AudioClip sound;
	public ParticleSystem breakVfx;
	public bool isRing;
	
	private GameObject gameController;

	public void  Start ()
	{
		gameController = GameObject.FindGameObjectWithTag("GameController");
		((GameController)gameController.GetComponent(typeof(GameController))).AddCrate(this);
 
		if(!isRing) {
			breakVfx.Stop();
			breakVfx.transform.parent = transform;
		}
		
	}


	void  OnCollisionEnter ( Collision other   )
	{
		if(breakable || other.collider.CompareTag("AI")){
			Break();	
		}
	}


	void  OnTriggerEnter
(Collider other   )

	{
		
		if(other.rigidbody){
			other.rigidbody.velocity = other.rigidbody.velocity *0.1f;
		}
		Break();
	}
	
	
	void  Break (){
	
		if(isRing){

			// A ring crate turns each child into physics debris with random spread and spin, and
			// destroys each piece after one second.
			for(var i = 0; i < transform.childCount;i ++){
				var c = transform.GetChild(i);
				c.rigidbody.isKinematic = false;
				c.rigidbody.velocity = direction + Random.insideUnitSphere*10;
				c.rigidbody.angularVelocity = Random.onUnitSphere * 100;
				Destroy(c.gameObject, 1);
				
			}
			// Detaching keeps the pieces active after this object is deactivated below.
			transform.DetachChildren();
			
		}
		else
		{
			breakVfx.transform.parent = null;
			breakVfx.Play();			
		}

		if(sound) gameController.audio.PlayOneShot(sound);
		gameObject.SetActive(false);
	}
}
