/*
 * Plays a timed intro. It fades in from black, shows three white thunder flashes, fades to black
 * and then loads IntroScene_Washup. Start drives this by setting flags and resetting fadeStart,
 * and OnGUI draws full-screen boxes whose alpha comes from time since fadeStart. Any key press
 * shows a back button that leads to the Menu scene.
 */
using UnityEngine;
using System.Collections;

public class IntroNext : MonoBehaviour
{
	
	public GUISkin guiSkin;
	public Transform cam;
	
	private bool showBack;
	private bool sceneFadeIn;
	private bool sceneFadeInWhite;
	private bool sceneFadeOut;
	private bool sceneFadeOutWhite;
	private float fadeStart;
	private float endStartTime;
	public AudioClip thunderSound;


	private bool showNext;
	
	void  Awake ()
	{
		// WaitForSeconds in Start is scaled by timeScale, so it is reset to 1 to keep the timings.
		Time.timeScale = 1;
		useGUILayout = false;
		// A 2048-wide screen is laid out at 1024x768 and scaled up in OnGUI.
		if(Screen.width == 2048){
			screenWidth = 1024;
			screenHeight = 768;
		}
		else{
			screenWidth = Screen.width;
			screenHeight = Screen.height;	
		}	
	}

	private int screenWidth;
	private int screenHeight;
	
	
	IEnumerator  Start ()
	{
		
		yield return new WaitForSeconds(2);
		sceneFadeOutWhite = true;
		yield return new WaitForSeconds(0.1f);
		audio.PlayOneShot(thunderSound);
		sceneFadeInWhite = true;
		fadeStart = Time.time;
		sceneFadeOutWhite = false;
		
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(0.3f);
		sceneFadeOutWhite = true;
		yield return new WaitForSeconds(0.1f);
		audio.PlayOneShot(thunderSound);
		// sceneFadeInWhite stays set until the final fade, and each reset of fadeStart restarts
		// its white box at full alpha, fading over one second.
		sceneFadeInWhite = true;
		fadeStart = Time.time;
		sceneFadeOutWhite = false;
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(1);
		sceneFadeOutWhite = true;
		yield return new WaitForSeconds(0.1f);
		audio.PlayOneShot(thunderSound);
		sceneFadeInWhite = true;
		fadeStart = Time.time;
		sceneFadeOutWhite = false;
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(1);
		
		// With the white flags cleared, the black box goes from clear to opaque over one second,
		// e.g. half opaque after 0.5 s; a second later showNext makes Update load the next scene.
		fadeStart = Time.time;
		sceneFadeInWhite = false;
		sceneFadeOutWhite = false;
		sceneFadeOut = true;
		
		
		yield return new WaitForSeconds(1);
		showNext = true;
	}	
	
	
	void  Update ()
	{
		if(Input.anyKeyDown) showBack = true;
		if(showNext) Application.LoadLevel("IntroScene_Washup");
	}
			
	void  OnGUI ()
	{
		GUI.skin = guiSkin;		
		if(Screen.width == 2048){
			var scale = new Vector3 ();
			// These are integer divisions, so the scale is a whole number, e.g. 2048/1024 = 2.
			scale.x = Screen.width/screenWidth;
			scale.y = Screen.height/screenHeight;
			scale.z = 1;
			GUI.matrix = Matrix4x4.TRS (new Vector3 (0, 0, 0), Quaternion.identity, scale);
		}
		// The opening black overlay fades out over the first second, e.g. alpha 0.75 at 0.25 s; it
		// is drawn 5 px oversize so the edges stay covered.
		if(Time.timeSinceLevelLoad < 1){
				
			float editorTimer = 1-Time.timeSinceLevelLoad;
			Color newColor = GUI.color;
			newColor.a = editorTimer;
			GUI.color = newColor;
			GUI.Box (new Rect (-5, -5, screenWidth + 10, screenHeight + 10), "" , "Black");
		}
		
		
		// Each overlay sets its own alpha and then restores full alpha, so later drawing such as
		// the back button is unaffected.
		var alpha = 1;
		Color col = GUI.color;
		col.a = alpha;
		GUI.color = col;
		
		if (sceneFadeOut) {
			
			var endTime = Time.time - fadeStart;
			Color colr = GUI.color;
			colr.a = endTime;
			GUI.color = colr;
			GUI.Box (new Rect (0, 0, screenWidth, screenHeight), "" , "Black");
			var alpha2 = 1;
			Color colr2 = GUI.color;
			colr2.a = alpha2;
			GUI.color = colr2;
		}
		
		if (sceneFadeOutWhite) {
		
			var endTime2 = Time.time - fadeStart;
			Color colr3= GUI.color;
			colr3.a = endTime2;
			GUI.color = colr3;
			GUI.Box (new Rect (0, 0, screenWidth, screenHeight), "" , "White");
			var alpha3 = 1;
			Color colr4= GUI.color;
			colr4.a = alpha3;
			GUI.color = colr4;			
		}
		
		if (sceneFadeIn) {
			
			var endTime3 = 1 - (Time.time - fadeStart) ;
			Color colr5 = GUI.color;
			colr5.a = endTime3;
			GUI.color = colr5;
			GUI.Box (new Rect (-5, -5, screenWidth + 10, screenHeight + 10), "" , "Black");
			var alpha4 = 1;
			Color colr6 = GUI.color;
			colr6.a = alpha4;
			GUI.color = colr6;
		}
		
		if (sceneFadeInWhite) {
			
			var endTime4 = 1 - (Time.time - fadeStart) ;
			Color colr7 = GUI.color;
			colr7.a = endTime4;
			GUI.color = colr7;
			GUI.Box (new Rect (-5, -5, screenWidth + 10, screenHeight + 10), "" , "White");
			var alpha5 = 1;
			Color colr8 = GUI.color;
			colr8.a = alpha5;
			GUI.color = colr8;
		}
		
		
		if (showBack) {
		
		    // Sized from the screen height, so at 768 high the button is about 159 px square and
		    // sits 197 px from the right edge. A key press also counts as a click.
		    if (GUI.Button (new Rect (screenWidth - screenHeight*0.257f, screenHeight*0.743f, screenHeight*0.207f, screenHeight*0.207f),"","Back") || Input.anyKeyDown)
		    {	
				showBack = false;
				PlayerPrefs.SetInt("GoToMap", 15);
				Application.LoadLevel ("Menu");
		    }
		}
		
				
	}
	
	
}
