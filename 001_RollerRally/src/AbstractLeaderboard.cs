/*
 * Base for leaderboard, achievement and purchase services. Every virtual method here only writes a
 * debug log, and isInitialized and isLoggedIn return false, so any member a subclass leaves alone
 * keeps this logging-only behaviour.
 */
using UnityEngine;
using System;
public class AbstractLeaderboard : UnityEngine.Object{
	public AbstractLeaderboard ()
	{
	}

	/// <summary>
	/// Returns false, so a subclass that does not override it always reports not initialized.
	/// </summary>
	public virtual bool isInitialized(){
		return false;
	}

	public virtual bool isLoggedIn(){
		Debug.Log ("Is logged in");
		return false;
	}

	public virtual void init(int appID, string appKey){
		Debug.Log ("Init leaderboards");
	}

	public virtual void showLeaderboards(){
		Debug.Log ("Show leaderboards");
	}

	public virtual void showAchievements(){
		Debug.Log ("Show achievements");
	}

	public virtual void showLeaderboard(string leaderboard){
		Debug.Log ("Show leaderboard: " + leaderboard);
	}

	public virtual void sendScore(float score, string leaderboard){
		Debug.Log ("Send score: " + score + "to leaderboard: " + leaderboard);
	}

	public virtual void unlockAchievement(string achievement){
		Debug.Log ("unlock: " + achievement);
	}
	
	public virtual void purchase(string item){
		Debug.Log ("purchaseTest");
	}
}
