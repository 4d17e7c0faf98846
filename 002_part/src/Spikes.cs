/*
 * Kills the player on contact through the GameController found at Start, passing 1. Contact from a
 * player whose PlayerController already reports death is ignored.
 */
using UnityEngine;

[System.Serializable]
public class Spikes : MonoBehaviour 
{
	public 
	AudioClip sound;
	private GameController gc;
	
	public virtual void Start () 
	{
		gc = (GameController)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameController));	
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			PlayerController player = (PlayerController)other.GetComponent(typeof(PlayerController));			
			
			if (player && player.GetIsDead()) return;
			
			gc.KillPlayer(other, 1);
		}
	}
}
