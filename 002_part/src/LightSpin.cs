using UnityEngine;

/// <summary>
/// The light behind the trophy. It turns all the time, grows from nothing to its scene scale on
/// ScaleUp and shrinks back to nothing on ScaleDown.
/// </summary>
public class LightSpin : MonoBehaviour
{
	private const float turnSpeed = 90f;	// degrees per second
	private Vector3 originalScale;
	
	void Awake()
	{
		originalScale = transform.localScale;
		transform.localScale = Vector3.zero;
	}
	
	void Update()
	{
		transform.Rotate(Vector3.forward * turnSpeed * Time.deltaTime);
	}
	
	public void ScaleUp()
	{
		ITween.iTween.ScaleTo(gameObject, ITween.iTween.Hash("scale", originalScale, "islocal", true, "easetype", ITween.iTween.EaseType.easeOutElastic, "time", 1f));
	}
	
	public void ScaleDown()
	{
		ITween.iTween.ScaleTo(gameObject, ITween.iTween.Hash("scale", Vector3.zero, "islocal", true, "time", .5f));
	}
}
