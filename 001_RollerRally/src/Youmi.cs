/*
 * Holds the current Android activity and forwards calls to methods on it by name, caching the
 * point balance it reports in mPoints.
 */
using UnityEngine;

public class Youmi : MonoBehaviour
{
	private AndroidJavaClass mJc;
	private AndroidJavaObject mJo;
	private int mPoints;

	void Start()
	{
		// On Android, this fetches the current activity that receives the SDK calls.
		if (Application.platform == RuntimePlatform.Android) {
			mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	public void ShowAd()
	{
		if (Application.platform == RuntimePlatform.Android)
		mJo.Call("showSpot");
	}

	private void SpendPoints()
	{
		// Spends 5 points (the award below adds 10) and refreshes the cached balance only when the
		// call returns true.
		if (mJo.Call<bool>("spendPoints", 5))
			mPoints = mJo.Call<int>("queryPoints");
	}

	private void AwardPoints()
	{
		if (mJo.Call<bool>("awardPoints", 10))
			mPoints = mJo.Call<int>("queryPoints");
	}

	private void QueryPoints()
	{
		mPoints = mJo.Call<int>("queryPoints");
	}

	private void ShowOffersDialog()
	{
		mJo.Call("showOffersDialog");
	}

	private void ShowOffer()
	{
		mJo.Call("showOffers");
	}
}
