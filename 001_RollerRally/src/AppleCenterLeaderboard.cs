/*
 * Every override only logs a fixed tag, and isLoggedIn returns false. isInitialized and purchase
 * are inherited, so this class always reports not initialized and purchases only reach the base
 * log.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AppleCenterLeaderboard :AbstractLeaderboard {
	private Dictionary<String, int> leaderboardIDs = new Dictionary<string, int>();
	private Dictionary<String, int> achievementsIDs = new Dictionary<string, int>();

	public AppleCenterLeaderboard ()
	{
	}

	public override bool isLoggedIn(){
		Debug.Log ("GameCenter");
		return false;
	}

	/// <summary>
	/// Ignores appID and appKey and fills neither ID map.
	/// </summary>
	public override void init(int appID, string appKey){
		Debug.Log ("GameCenter");
	}
	
	public override void showLeaderboards(){
		Debug.Log ("GameCenter");
	}
	
	public override void showAchievements(){
		Debug.Log ("GameCenter");
	}
	
	public override void showLeaderboard(string leaderboard){
		Debug.Log ("GameCenter");
	}
	
	public override void sendScore(float score, string leaderboard){
		Debug.Log ("GameCenter");
	}
	
	public override void unlockAchievement(string achievement){
		Debug.Log ("GameCenter");
	}

}
