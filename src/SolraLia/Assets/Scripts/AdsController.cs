/*
 * A singleton that hands ad readiness checks and ad requests, with their completion callback,
 * straight to AdsProvider.
 */
using System;
using UnityEngine;

public class AdsController : MonoSingleton<AdsController>
{
	public bool IsAdReady(AdsProvider.AdType type)
	{
		return AdsProvider.IsAdReady(type);
	}

	public void ShowAd(AdsProvider.AdType type, Action<bool> done)
	{
		AdsProvider.ShowAd(type, done);
	}
}
