// Stand-in for the Google Mobile Ads plug-in: an ad stand-in that shows nothing and logs each
// call; a shown ad is logged only after a request.
using UnityEngine;

public static class GoogleMobileAdsPlugin
{
	static bool requested;

	public static void CreateInterstitial(string publisherId)
	{
		Debug.Log("[ads] interstitial created for " + publisherId);
	}

	public static void RequestInterstitial(bool isTesting)
	{
		requested = true;
		Debug.Log("[ads] interstitial requested");
	}

	public static void ShowInterstitial()
	{
		Debug.Log(requested ? "[ads] interstitial shown" : "[ads] no interstitial to show: none was requested");
		requested = false;
	}
}
