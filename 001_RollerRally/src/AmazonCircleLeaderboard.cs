/*
 * Every override only logs a fixed tag, and isLoggedIn returns false. init stores one leaderboard
 * name-to-ID pair. isInitialized and purchase are not overridden, so they keep the base behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AmazonCircleLeaderboard : AbstractLeaderboard {
	private Dictionary<String, int> leaderboardIDs = new Dictionary<string, int>();
	private Dictionary<String, int> achievementsIDs = new Dictionary<string, int>();

	public AmazonCircleLeaderboard ()
	{
	}

	public override bool isLoggedIn(){
		Debug.Log ("GameCircle");
		return false;
	}

	public override void init(int appID, string appKey){
		Debug.Log ("GameCircle");
		// Dictionary.Add throws ArgumentException on a duplicate key, so a second init call on the
		// same instance throws here.
		leaderboardIDs.Add ("level1.1times", 5340);
	}
	
	public override void showLeaderboards(){
		Debug.Log ("GameCircle");
	}
	
	public override void showAchievements(){
		Debug.Log ("GameCircle");
	}
	
	public override void showLeaderboard(string leaderboard){
		Debug.Log ("GameCircle");
	}
	
	public override void sendScore(float score, string leaderboard){
		Debug.Log ("GameCircle");
	}
	
	public override void unlockAchievement(string achievement){
		Debug.Log ("GameCircle");
	}

}
