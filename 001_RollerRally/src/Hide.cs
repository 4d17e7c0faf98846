/*
 * Parks the object at a hidden spot on start and slides it back on demand, turning its collider on
 * and off with it.
 */
using UnityEngine;

public class Hide : MonoBehaviour {
		
	public Transform hidePos;
	
	private Vector3 showPos;
	
	private float moveTime=1f;
	
	// Use this for initialization
	void Start () {
		// Captured before the first tween, so Show returns the object here.
		showPos=transform.position;
		
		ITween.iTween.MoveTo(gameObject, hidePos.position+Vector3.forward, moveTime);
		collider.enabled=false;
	}
		
	public void Show()
	{
		ITween.iTween.MoveTo(gameObject, showPos+Vector3.forward, moveTime);
		collider.enabled=true;
	}

}
