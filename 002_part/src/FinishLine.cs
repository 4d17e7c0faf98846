/*
 * When the player enters, tells the player and main camera to finish, runs
 * GameController.PlayerFinished and loops the fireworks. Any other collider counts as an AI
 * finish.
 */
using UnityEngine;
using System.Collections;

public class FinishLine : MonoBehaviour
{

	private GameController gc;

	public ParticleSystem[] fireworks;
	

	
	void  Start ()
	{
		gc = (GameController)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameController));	
	}
	

	void  OnTriggerEnter ( Collider other   )
	{
		if(other.CompareTag("Player")) {
			
			other.SendMessage("Finish");
			Camera.main.SendMessage("Finish");	

			StartCoroutine( gc.PlayerFinished() );
			StartCoroutine(ShowFireworks());

					
		} else {
			
			// Destroys the entering Collider component itself, not its GameObject.
			Destroy(other);
			gc.AIFinished();
		}	
		
	}
	

	IEnumerator  ShowFireworks ()
	{
		audio.Play();
		while(true){
			// Fireworks restart 0.2 s apart, with a 3 s pause between rounds, forever.
			for (var i = 0; i < fireworks.Length; i++) {
				fireworks[i].Stop();
				fireworks[i].Play();
				yield return new WaitForSeconds(0.2f);			
			}	
			yield return new WaitForSeconds(3);			
		}
	}
	

}
