/*
 * Makes a carrot that can be collected once per level. Start removes it if the level's PlayerPrefs
 * flag is already 1. On player contact it saves the raised total and that flag, shows particles
 * and sound, then destroys itself 5.4 seconds later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GoldenCarrot : MonoBehaviour 
{
	public AudioClip sound;
	
	private int totalGoldenCarrots;
	
	private GameObject gameController;
	
	public virtual void Start () 
	{
		transform.eulerAngles = new Vector3(-90, 180, 0);
		
		if (PlayerPrefs.GetInt(Application.loadedLevelName + "GoldenCarrot") == 1)	Destroy(gameObject);
		
		totalGoldenCarrots = PlayerPrefs.GetInt("TotalGoldenCarrots");
		
		gameController = GameObject.FindGameObjectWithTag("GameController");
	}
	
	public virtual IEnumerator OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			// Removing the collider first stops another trigger during the 5.4-second wait from
			// counting the carrot twice.
			Destroy(collider);
			renderer.enabled = false;
	
			totalGoldenCarrots ++;
			
			PlayerPrefs.SetInt("TotalGoldenCarrots", totalGoldenCarrots);
			PlayerPrefs.SetInt(Application.loadedLevelName + "GoldenCarrot", 1);
			
			Debug.Log("Carrots: " + totalGoldenCarrots);
			
			ParticleSystem ps = (ParticleSystem)GetComponent(typeof(ParticleSystem));
			ps.Emit(100);
			
			audio.Stop();
			
			gameController.audio.PlayOneShot(sound);
				
			other.SendMessage("VoiceOverHighPriority", VoiceSample.Win);
			
			yield return new WaitForSeconds(5.4F);
		
			Destroy(gameObject);
		}
	}
	
	public virtual void MuteSound(bool b)
	{
		audio.mute = b;	
	}
}
