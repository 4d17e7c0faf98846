/*
 * Detaches from its parent on start, then follows it each frame at the offset it had when it was
 * detached.
 */
using UnityEngine;

public class LandingText : MonoBehaviour
{
	
	private Transform followTarget;
	private Vector3 offset;
	
	void  Start ()
	{
		followTarget = transform.parent;
		transform.parent = null;
		offset = transform.position - followTarget.position;
	}


	void  Update ()
	{
		transform.position = followTarget.position + offset;
	}
}
