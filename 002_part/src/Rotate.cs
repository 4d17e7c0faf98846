using UnityEngine;

[System.Serializable]
public class Rotate : MonoBehaviour 
{ //simple rotation script attatched to the camera at the end of a race. A speed is set for x,y,and z and this rotation is applied to the camera's transform
	
	public Vector3 speed;

	public virtual void Update () 
	{
		// Multiplying by deltaTime makes speed a rate in degrees per second, independent of frame
		// rate.
		transform.Rotate(speed*Time.deltaTime);
	}
}
