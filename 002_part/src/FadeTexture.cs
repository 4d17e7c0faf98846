/*
 * While the player is inside the trigger, fades the material's alpha toward 0, and after they
 * leave, back toward 1. Each event stops the running fade first.
 */
using UnityEngine;
using System.Collections;

public class FadeTexture : MonoBehaviour
{
	public float fadeSpeed = 5.0f;

	void  OnTriggerEnter ( Collider other   )
	{
		if (other.CompareTag("Player")){
			StopAllCoroutines();
			StartCoroutine("FadeOut");
		}
	}


	void  OnTriggerExit ( Collider other   )
	{
		if (other.CompareTag("Player")) {
			StopAllCoroutines();
			StartCoroutine("FadeIn");
		}
	}


	IEnumerator  FadeOut ()
	{
		while (true) {
			var c = renderer.material.color;
			// Each frame closes a share of the remaining gap, e.g. 5 * 0.02 s = 10%, so alpha
			// nears the target but the loop never ends.
			var alpha = c.a = Mathf.Lerp(renderer.material.color.a, 0.0f, Time.deltaTime * fadeSpeed);
			c.a = alpha;
			renderer.material.color = c;			
			yield return null;
		}
	}

	IEnumerator  FadeIn ()
	{
		while (true) {
			var c = renderer.material.color;
			var alpha = c.a = Mathf.Lerp(renderer.material.color.a, 1.0f, Time.deltaTime * fadeSpeed);
			c.a = alpha;
			renderer.material.color = c;			
			yield return null;
		}
	}
	
}
