using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Records the player's run for the ghost: one sample each physics step while the race runs, with
/// the time since the level loaded, the position, the rotation and the animation playing. Finish
/// writes the run since the last Finish to the level's ghost file, which RecordedMovementPlayer
/// replays, and starts a new recording.
/// </summary>
public class MovementRecorder : MonoBehaviour
{
	private List<string> samples = new List<string>();
	private string currentAnimation = string.Empty;
	
	void FixedUpdate()
	{
		Vector3 p = transform.position;
		Quaternion r = transform.rotation;
		samples.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6} {7} {8}",
			Time.timeSinceLevelLoad, p.x, p.y, p.z, r.x, r.y, r.z, r.w, currentAnimation));
	}
	
	public void AddAnimation(string animationName)
	{
		currentAnimation = animationName;
	}
	
	/// <summary>
	/// Writes Application.persistentDataPath/level name.txt, a line a sample.
	/// </summary>
	public IEnumerator Finish()
	{
		File.WriteAllLines(Application.persistentDataPath + "/" + Application.loadedLevelName + ".txt", samples.ToArray());
		samples.Clear();
		yield break;
	}
}
