/*
 * A kill zone. A player entering the trigger is passed to KillPlayer with 0, unless their
 * PlayerController already reports them dead.
 */
using UnityEngine;

public class Fallout : MonoBehaviour
{

	public AudioClip sound;
	public GameObject prefab;


	private GameObject gameController;
	private GameController gc;


	void  Start ()
	{
		gameController = GameObject.FindGameObjectWithTag("GameController");
		gc = (GameController)gameController.GetComponent(typeof(GameController));	
	}


	void  OnTriggerEnter ( Collider other   )
	{
		if(other.CompareTag("Player")) {
		
			var pc = (PlayerController)other.GetComponent(typeof(PlayerController));
			if(pc && pc.GetIsDead()) return;
		
			gc.KillPlayer(other, 0);
		}
	}
}
