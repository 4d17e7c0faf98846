/*
 * Keeps the displayed player model in step with the character index stored in PlayerPrefs under
 * "CharacterSelected". Each pass of the coroutine destroys the object holding the current model,
 * creates the prefab for indices 0–3 as a child with this object's pose and scale, and plays
 * "Win_Anim". It then checks once per second, crossfading to "SlowSkateStraight_Anim", until the
 * stored index differs from lastCharacter. After one more second it rebuilds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerChanger : MonoBehaviour {
	
	public GameObject bunnyPrefab;
	public GameObject arniePrefab;
	public GameObject olofPrefab;
	public GameObject gertiePRefab;
	
	public Animation model;
	public int lastCharacter = -1;
	private Transform myTransform;
	public int character;
	
	// Use this for initialization
	public virtual IEnumerator Start()
	{
		for(;;)
		{
			// retrieve the player's chararcter
		    character = PlayerPrefs.GetInt("CharacterSelected", 0);
			GameObject temp;
			myTransform = ((Component)this).transform;
			if(character == 0)
			{
				// model must already be set before the first pass, because the parent of its
				// transform is destroyed before the replacement exists.
				Destroy(((Component)((Component)model).transform.parent).gameObject);
				temp = (GameObject)Instantiate(bunnyPrefab, myTransform.position, myTransform.rotation);
				temp.transform.localScale = myTransform.localScale;
				temp.transform.parent = myTransform;
				// The new model's Animation is taken from the prefab's first child, so the next
				// rebuild destroys temp through that child's parent.
				model = ((Component)temp.transform.GetChild(0)).animation;
				lastCharacter = 0;
			}
			else if(character == 1)
			{
				Destroy(((Component)((Component)model).transform.parent).gameObject);
				temp = (GameObject)Instantiate(arniePrefab, myTransform.position, myTransform.rotation);
				temp.transform.localScale = myTransform.localScale;
				temp.transform.parent = myTransform;
				model = ((Component)temp.transform.GetChild(0)).animation;
				lastCharacter = 1;
			}
			else if(character == 2)
			{
				Destroy(((Component)((Component)model).transform.parent).gameObject);
				temp = (GameObject)Instantiate(olofPrefab, myTransform.position, myTransform.rotation);
				temp.transform.localScale = myTransform.localScale;
				temp.transform.parent = myTransform;
				model = ((Component)temp.transform.GetChild(0)).animation;
				lastCharacter = 2;
			}
			else if(character == 3)
			{
				Destroy(((Component)((Component)model).transform.parent).gameObject);
				temp = (GameObject)Instantiate(gertiePRefab, myTransform.position, myTransform.rotation);
				temp.transform.localScale = myTransform.localScale;
				temp.transform.parent = myTransform;
				model = ((Component)temp.transform.GetChild(0)).animation;
				lastCharacter = 3;
			}
			// For an index outside 0–3 nothing is rebuilt, so the previous model plays these
			// clips.
			model.CrossFade("Win_Anim");
			Debug.Log(PlayerPrefs.GetInt("CharacterSelected", 0));
			// This loop ends only once the stored index no longer equals lastCharacter.
			while(PlayerPrefs.GetInt("CharacterSelected", 0) == lastCharacter)
			{
				yield return new WaitForSeconds (1);
				model.CrossFade("SlowSkateStraight_Anim");
			}
			Debug.Log("Change to "+PlayerPrefs.GetInt("CharacterSelected", 0));
			yield return new WaitForSeconds (1);
		}
	}
	public virtual void Main() {}
}
