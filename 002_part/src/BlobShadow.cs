/*
 * Keeps a shadow at a fixed offset from its starting parent. After a 0.1 s delay it detaches
 * itself and records the offset, then a per-frame coroutine copies the parent position plus that
 * offset.
 */
using UnityEngine;
using System.Collections;


public class BlobShadow : MonoBehaviour
{
	
	private Transform player;
	private Vector3 offset;
	private Transform myTransform;
	


	IEnumerator  Start ()
	{
		yield return new WaitForSeconds(0.1f);
		myTransform = transform;	
		player = myTransform.parent;
		myTransform.parent = null;				
		offset = myTransform.position - player.position;	
		StartCoroutine(UpdatePos());
	}
	

	IEnumerator  UpdatePos ()
	{
		while (true) {
			
			if(myTransform && player)
				myTransform.position = player.position + offset;
			else
			{
				// If either reference is lost, the current parent is taken as the new target and
				// detached again, but the old offset is kept.
				myTransform = transform;			
				player = myTransform.parent;
				myTransform.parent = null;	
			}
			yield return null;		
		}
	}
}
