/*
 * Singleton service that maps leaderboard and achievement names to integer IDs and forwards
 * purchases to an Android Java plugin. The static constructor fetches the plugin object once, and
 * only on Android. init then fills both name-to-ID maps and marks the instance initialized.
 * purchase is the only override that does more than log.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SwarmConnectLeaderboard :AbstractLeaderboard {
	/// <summary>
	/// Set by the field initializer, which runs before the static constructor body, so the instance
	/// exists before _plugin is fetched.
	/// </summary>
	public static readonly SwarmConnectLeaderboard instance = new SwarmConnectLeaderboard();
	/// <summary>
	/// Stays null on every platform other than Android.
	/// </summary>
	public static AndroidJavaObject _plugin;
	private bool isInitializd;
	private Dictionary<String, int> leaderboardIDs = new Dictionary<string, int>();
	private Dictionary<String, int> achievementsIDs = new Dictionary<string, int>();

	public static SwarmConnectLeaderboard Instance {
		get { return instance; }
	}

	/// <summary>
	/// Runs once, before the first use of any static member, so the plugin lookup happens on the
	/// first access to Instance.
	/// </summary>
	static SwarmConnectLeaderboard(){
		Debug.Log ("contruct pay delegate");
		if (Application.platform == RuntimePlatform.Android) {
			// Find the plugin instance
			using( var pluginClass = new AndroidJavaClass( "com.valtavel.rollerrally.RollerRallySMSActivity" ))
				_plugin = pluginClass.CallStatic<AndroidJavaObject>( "getInstance" );
		}
	}

	/// <summary>
	/// Because this is public, extra instances can be made; each has its own maps and flag but
	/// shares the static _plugin.
	/// </summary>
	public SwarmConnectLeaderboard ()
	{
	}

	public override bool isLoggedIn(){
		Debug.Log ("SwarmConnectLeaderboard.isLoggedIn");
		return false;
	}
	
	/// <summary>
	/// appID and appKey are not used. Leaderboard keys follow levelN.Mtimes for N from 1 to 4 and M
	/// from 1 to 5, which gives twenty entries. Add throws on a duplicate key, so a second init on
	/// one instance throws at this first Add.
	/// </summary>
	public override void init(int appID, string appKey){
		Debug.Log ("SwarmConnectLeaderboard.init");
		leaderboardIDs.Add ("level1.1times", 5340);
		leaderboardIDs.Add ("level1.2times", 5475);
		leaderboardIDs.Add ("level1.3times", 5478);
		leaderboardIDs.Add ("level1.4times", 5481);
		leaderboardIDs.Add ("level1.5times", 5484);
		leaderboardIDs.Add ("level2.1times", 5487);
		leaderboardIDs.Add ("level2.2times", 5490);
		leaderboardIDs.Add ("level2.3times", 5493);
		leaderboardIDs.Add ("level2.4times", 5496);
		leaderboardIDs.Add ("level2.5times", 5499);
		leaderboardIDs.Add ("level3.1times", 5502);
		leaderboardIDs.Add ("level3.2times", 5505);
		leaderboardIDs.Add ("level3.3times", 5508);
		leaderboardIDs.Add ("level3.4times", 5511);
		leaderboardIDs.Add ("level3.5times", 5514);
		leaderboardIDs.Add ("level4.1times", 5517);
		leaderboardIDs.Add ("level4.2times", 5520);
		leaderboardIDs.Add ("level4.3times", 5523);
		leaderboardIDs.Add ("level4.4times", 5526);
		leaderboardIDs.Add ("level4.5times", 5529);
		// Twenty per-level gold achievements come first, then twelve medal, coin, carrot and
		// landing achievements, thirty-two in all.
		achievementsIDs.Add ("level1.1gold", 8436);
		achievementsIDs.Add ("level1.2gold", 8634);
		achievementsIDs.Add ("level1.3gold", 8637);
		achievementsIDs.Add ("level1.4gold", 8646);
		achievementsIDs.Add ("level1.5gold", 8649);
		achievementsIDs.Add ("level2.1gold", 8652);
		achievementsIDs.Add ("level2.2gold", 8655);
		achievementsIDs.Add ("level2.3gold", 8658);
		achievementsIDs.Add ("level2.4gold", 8661);
		achievementsIDs.Add ("level2.5gold", 8664);
		achievementsIDs.Add ("level3.1gold", 8667);
		achievementsIDs.Add ("level3.2gold", 8670);
		achievementsIDs.Add ("level3.3gold", 8673);
		achievementsIDs.Add ("level3.4gold", 8676);
		achievementsIDs.Add ("level3.5gold", 8679);
		achievementsIDs.Add ("level4.1gold", 8682);
		achievementsIDs.Add ("level4.2gold", 8685);
		achievementsIDs.Add ("level4.3gold", 8688);
		achievementsIDs.Add ("level4.4gold", 8691);
		achievementsIDs.Add ("level4.5gold", 8694);
		achievementsIDs.Add ("win15bronzemedals", 8697);
		achievementsIDs.Add ("win15silvermedals", 8700);
		achievementsIDs.Add ("win10goldmedals", 8703);
		achievementsIDs.Add ("win15goldmedals", 8706);
		achievementsIDs.Add ("win20goldmedals", 8727);
		achievementsIDs.Add ("200coinstotal", 8709);
		achievementsIDs.Add ("1000coinstotal", 8712);
		achievementsIDs.Add ("5goldcarrots", 8715);
		achievementsIDs.Add ("15goldcarrots", 8718);
		achievementsIDs.Add ("20goldcarrots", 8730);
		achievementsIDs.Add ("3goodlandings", 8721);
		achievementsIDs.Add ("3perfectlandings", 8724);

		// Set only after every Add has succeeded, so an exception above leaves a fresh instance
		// uninitialized.
		isInitializd = true;
	}

	public override bool isInitialized(){
		return isInitializd;
	}
	
	public override void showLeaderboards(){
		Debug.Log ("SwarmConnectLeaderboard.showLeaderboards");
	}
	
	public override void showAchievements(){
		Debug.Log ("SwarmConnectLeaderboard.showAchievements");
	}
	
	public override void showLeaderboard(string leaderboard){
		Debug.Log ("SwarmConnectLeaderboard.showLeaderboard");
	}
	
	/// <summary>
	/// The score and leaderboard name are not used.
	/// </summary>
	public override void sendScore(float score, string leaderboard){
		Debug.Log ("SwarmConnectLeaderboard.sendScore");
	}
	
	public override void unlockAchievement(string achievement){
		Debug.Log ("SwarmConnectLeaderboard.unlockAchievement '" + achievement + "'");
	}
	
	public override void purchase(string item){
		Debug.Log ("SwarmConnectLearderboard.purchase, item=" + item);
		// Calls the Java Buy method with the item string. Off Android _plugin is null, so this
		// throws NullReferenceException.
		_plugin.Call ("Buy", item);
	}
}
