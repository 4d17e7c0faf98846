/*
 * A breakable obstacle that registers with the scene's GameController. When breakable is set and
 * it is hit by an AI, the player or any object with a WheelCollider, it breaks. Any trigger entry
 * breaks it regardless of breakable.
 */
using UnityEngine;

public class Barrier : MonoBehaviour
{

	public Vector3 direction = new Vector3(20, 10, 0);
	public bool breakable = true;
	public ParticleSystem breakVfx;
	private GameController gameController;
	
	
	public void  Start ()
	{
		gameController = (GameController)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameController));
		((GameController)gameController.GetComponent(typeof(GameController))).AddBarrier(this);
		breakVfx.Stop();
		collider.enabled = true;
		breakVfx.transform.parent = transform;
	}


	void  OnCollisionEnter ( Collision other   )
	{
		if (breakable) {
			if ( other.collider.CompareTag("AI")  ||  other.collider.CompareTag("Player")  ||  other.collider.GetComponent(typeof(WheelCollider)) != null)
				Break();
		}
			
	}


	void  OnTriggerEnter ()
	{
		Break();
	}
	
	
	void  Break ()
	{
		// Unparenting the effect first keeps it visible and playing after SetActive(false) hides
		// this object.
		breakVfx.transform.parent = null;
		breakVfx.Play();
		collider.enabled = false;
		gameController.PlayBarrierSmash();
		gameObject.SetActive(false);
	}
}
