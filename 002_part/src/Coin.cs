using UnityEngine;
using System.Collections;

[System.Serializable]
public class Coin : MonoBehaviour 
{ //coin attatched to every coin in the game, finds the GameController and assigns itself to an array of coins. Coin needs to put itself in the 
	//array incase it is part of an EndlessGeneration piece which is activated at runtime. Needs to do this so that it can be inspected by the Vacuum
	
	private GameObject gameController;
	public Transform modelTransform;
	
	public virtual void Start () 
	{
		gameController = GameObject.FindGameObjectWithTag("GameController");
		
		((GameController)gameController.GetComponent(typeof(GameController))).AddCoin(this);
		
		// Resets the rotation so that every coin starts spinning from the same orientation.
		modelTransform.rotation = Quaternion.identity;
		
		// The flag stops a second spin coroutine from starting if Start runs again.
		if (! rotating)
			StartCoroutine_Auto(UpdateLoop());
	}
	
	private bool rotating;
	
	public virtual IEnumerator UpdateLoop()
	{
		rotating = true;
		
		while (rotating)
		{
			// Spins the model one full turn, 360 degrees, per second.
			modelTransform.Rotate(Vector3.up * 360 * Time.deltaTime);
			
			yield return null;
		}
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			gameController.SendMessage("CollectCoin");
			// Deactivating the coin, rather than destroying it, keeps the object that was
			// registered with AddCoin.
			gameObject.SetActive(false);
		}
	}
}
