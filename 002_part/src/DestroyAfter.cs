using UnityEngine;

[System.Serializable]
public class DestroyAfter : MonoBehaviour 
{ //attatched to the karts, this script simply destroys the object (the particle effect component) after a specified time
	
	public float life;
	
	public DestroyAfter()
	{
		life = 1f;
	}
	
	public virtual void Start () 
	{
		// Unity destroys the object after life seconds, which is 1 second unless it is changed in
		// the inspector.
		Destroy(gameObject, life);	
	}
}
