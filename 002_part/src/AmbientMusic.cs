using UnityEngine;
using System.Collections;

[System.Serializable]
public class AmbientMusic : MonoBehaviour
{ //script to handle playing music and ambient sounds attatched to the ambience game objects
	
	public AudioClip[] randomAmbientSounds; //audio clips which are played in random order at random intervals
	public AudioClip ambientLoop; //music thats always played
	public AudioClip musicLoop; //tense music thats played when the player comes close to finishing
	
	public AudioClip loseMusic; //the outro music which is played depending on how well the player did on the track
	public AudioClip neutralMusic;
	public AudioClip winMusic;
	
	public AudioClip rumbleSound; //sound which is played when a truck falls on the player to atleast give some feedback that something is happening
	
	public virtual void Awake() //when starting this script, kick off the coroutine for the random sound effects, and start the ambient sound loop
	{
		// Random.Range in the coroutine needs at least one clip, so it is only started when the
		// array is not empty.
		if (randomAmbientSounds.Length > 0)
			StartCoroutine("RandomAmbientSounds");
		
		if ((ambientLoop))
		{
			audio.clip = ambientLoop;
			audio.loop = true;
			audio.Play();
		}	
	}
	
	public virtual void StartMusicLoop () //function to play the tense music which is started when the player is close to finishing, overlays the ambient music
	{
		// Stops the random ambient coroutine so its one-shots and pitch changes no longer play
		// over the tense music.
		StopAllCoroutines ();
		
		audio.Stop ();
		
		if ((musicLoop))
		{
			// The pitch is reset because the random ambient coroutine may have left it anywhere
			// between 0.9 and 1.1.
			audio.pitch = 1;
			audio.clip = musicLoop;
			audio.loop = true;
			audio.Play();
		}
	}
	
	public virtual void ShakeSound () //function which plays the sound effect which plays when the appropriate type of hazard occurs
	{
		if ((rumbleSound))
		{
			audio.pitch = 1;
			audio.PlayOneShot(rumbleSound);
		}
	}
	
	/// <summary>
	/// Loops until stopped, for example by StartMusicLoop, and plays a clip roughly every 0.7 to 2
	/// seconds. The integer Random.Range excludes its upper bound, so the index stays within the
	/// array.
	/// </summary>
	public virtual IEnumerator  RandomAmbientSounds () //coroutine which plays random ambient sound effects from the array of sounds every so often
	{
		while (true)
		{
			audio.pitch = Random.Range(0.9f, 1.1f);
			audio.PlayOneShot(randomAmbientSounds[Random.Range(0, randomAmbientSounds.Length)]);
			yield return new WaitForSeconds(Random.Range(0.7f, 2.0f));
		}
	}
	
	public virtual void RaceEndGood () //function to play the outro song when completing a track well
	{
		// Stop ends the looping clip before the outro plays. Loop is cleared so the clip cannot
		// restart if it is played again later.
		audio.Stop();
		audio.loop = false;
		audio.PlayOneShot(winMusic);
	}
	
	public virtual void RaceEndMedium () //function to play the outro song when completing a track averagely
	{
		audio.Stop();
		audio.loop = false;
		audio.PlayOneShot(neutralMusic);
	}
	
	public virtual void RaceEndBad () //function to play the outro song when completing a track poorly
	{
		audio.Stop();
		audio.loop = false;
		audio.PlayOneShot(loseMusic);
	}
	
	public virtual void MuteMusic (bool b)
	{
		audio.mute = b;	
	}
}
