using UnityEngine;
using System.Collections;
using System.Globalization;
using System.IO;

/// <summary>
/// Replays the level's ghost file that MovementRecorder wrote: the positions and rotations over time
/// and the animations as they change. Each run of Start replays from the start of the recording and
/// ends the run before it.
/// </summary>
public class RecordedMovementPlayer : MonoBehaviour
{
	public Animation model;
	private int run;
	
	public IEnumerator Start()
	{
		int thisRun = ++run;
		string path = Application.persistentDataPath + "/" + Application.loadedLevelName + ".txt";
		if (!File.Exists(path)) yield break;
		
		string[] lines = File.ReadAllLines(path);
		int count = lines.Length;
		if (count == 0) yield break;
		float[] times = new float[count];
		Vector3[] positions = new Vector3[count];
		Quaternion[] rotations = new Quaternion[count];
		string[] animations = new string[count];
		for (int i = 0; i < count; i++)
		{
			string[] v = lines[i].Split(' ');
			float[] f = new float[8];
			for (int j = 0; j < 8; j++) f[j] = float.Parse(v[j], CultureInfo.InvariantCulture);
			times[i] = f[0];
			positions[i] = new Vector3(f[1], f[2], f[3]);
			rotations[i] = new Quaternion(f[4], f[5], f[6], f[7]);
			animations[i] = v.Length > 8 ? v[8] : string.Empty;
		}
		
		float start = Time.time;
		string playing = null;
		int sample = 0;
		while (run == thisRun)
		{
			float t = times[0] + Time.time - start;
			while (sample < count - 1 && times[sample + 1] <= t) sample++;
			
			if (sample < count - 1)
			{
				float k = (t - times[sample]) / Mathf.Max(times[sample + 1] - times[sample], 0.0001f);
				transform.position = Vector3.Lerp(positions[sample], positions[sample + 1], k);
				transform.rotation = Quaternion.Slerp(rotations[sample], rotations[sample + 1], k);
			}
			else
			{
				transform.position = positions[sample];
				transform.rotation = rotations[sample];
			}
			
			if (model && animations[sample] != playing)
			{
				playing = animations[sample];
				if (playing.Length > 0) model.CrossFade(playing);
			}
			
			if (sample == count - 1) yield break;
			yield return null;
		}
	}
}
