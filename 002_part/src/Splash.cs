/*
 * Shows ads for 2 seconds, then a 3-second controller screen if isHdtvVersion is set, then logo
 * and background for 3 seconds. It then loads Intro when KeepPlayDays is 0 or unset, and scene
 * index 1 otherwise.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Splash : MonoBehaviour 
{
	public Renderer ads;
	public Renderer background;
	public Renderer logo;
	
	public Renderer recommendController;
	
	public bool isHdtvVersion = false;
	
	public virtual IEnumerator Start() 
	{
		ads.enabled = true;
		logo.enabled = false;
		background.enabled = false;
		
		yield return new WaitForSeconds(2);
		
		ads.enabled = false;
		
		if (isHdtvVersion)
		{
			recommendController.enabled = true;
			
			yield return new WaitForSeconds(3);
			
			recommendController.enabled = false;
		}
		
		logo.enabled = true;
		background.enabled = true;
		
		yield return new WaitForSeconds(3);
		
		int keepPlayDays = PlayerPrefs.GetInt("KeepPlayDays", 0);
		
		if (keepPlayDays == 0)	Application.LoadLevel("Intro");
		else					Application.LoadLevel(1);
	}
	
	public virtual void Update()
	{
		// Any key press skips the sequence and loads scene 1 directly, never Intro.
		if (Input.anyKeyDown)	Application.LoadLevel(1);
	}
}
