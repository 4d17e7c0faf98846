/*
 * Follows the ship along x only, keeping the starting x offset, while y and z stay where they
 * were.
 */
using UnityEngine;

public class WakeFollow : MonoBehaviour
{
	public Transform ship;
	private Vector3 offset;
	
	void  Start ()
	{
		offset = transform.position - ship.position;
	}


	void  Update ()
	{
		Vector3 pos = transform.position;
		pos.x = this.offset.x + this.ship.position.x;
		transform.position = pos;
	
	}
}
