// Stand-in for the ad network, which cannot be had here: every ad is ready, and showing one calls back at once that it was watched to the end.
using System;

public static class AdsProvider
{
	public enum AdType
	{
		interstitial,
		unskipablevideo
	}

	public static bool IsAdReady(AdType type)
	{
		return true;
	}

	public static void ShowAd(AdType type, Action<bool> done)
	{
		done(true);
	}
}
