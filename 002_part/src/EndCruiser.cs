/*
 * Bobs the object around its starting height by sin(time)/3, so it moves at most a third of a unit
 * each way.
 */
using UnityEngine;
using System.Collections;

public class EndCruiser : MonoBehaviour
{
	private float startY;
	
	void  Start ()
	{
		startY = transform.position.y;
	}

	void  Update ()
	{
		Vector3 pos = transform.position;
		pos.y = startY + Mathf.Sin(Time.time)/3;
		transform.position = pos;
	}

	IEnumerator  SailOff ()
	{
		var speed = 0.0f;
		
		while(true){
			// Speed grows 0.7 per second and is capped at 5.
			speed = Mathf.Clamp(speed += Time.deltaTime*0.7f, 0, 5);
			transform.Translate(Vector3.down*speed*Time.deltaTime);
			yield return null;
		}
	}
}
