/*
 * Animates the material's texture offset in an endless loop started from Start: it steps through
 * (0,0), (0.5,0), (0,0.5), (0.5,0.5) and back, 0.05 seconds each, then rests on (0,0) before
 * repeating.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EyeBlink : MonoBehaviour 
{ //script attatched to the player car, simple animation script of eyelids. Only used before starting a race
	
	private Material myMat;
	
	public virtual void Start () 
	{
		myMat = renderer.material;
		
		StartCoroutine_Auto(Blink());
	}
	
	public virtual IEnumerator Blink()
	{
		while (true)
		{
			myMat.mainTextureOffset = new Vector2(0f, 0f);
			yield return new WaitForSeconds(0.05f);
			
			myMat.mainTextureOffset = new Vector2(0.5f, 0f);
			yield return new WaitForSeconds(0.05f);
			
			myMat.mainTextureOffset = new Vector2(0f, 0.5f);
			yield return new WaitForSeconds(0.05f);
			
			myMat.mainTextureOffset = new Vector2(0.5f, 0.5f);
			yield return new WaitForSeconds(0.05f);
			
			myMat.mainTextureOffset = new Vector2(0f, 0.5f);
			yield return new WaitForSeconds(0.05f);
			
			myMat.mainTextureOffset = new Vector2(0.5f, 0f);
			yield return new WaitForSeconds(0.05f);
			
			myMat.mainTextureOffset = new Vector2(0f, 0f);
			// One blink takes six 0.05-second steps, 0.3 seconds in all, and the random 1 to 3
			// second pause varies the gap between blinks.
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
	}
}
