/*
 * Lets the player browse skins by index, previewing each on the zombie and showing whether it is
 * locked. Unlock flags and per-skin rewarded-video counts are kept in PlayerPrefs under keys built
 * from the index, and the chosen skin is kept under "CurrSkin". Next and Prev change the index,
 * WatchAd adds one watched video for the shown skin, and each of them calls Apply to refresh the
 * preview and buttons. Select saves the shown index; Back throws away the browsing and reloads the
 * saved one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
	public Zombie zombie;

	public List<Material> skins;

	public List<int> prices;

	private int currSkin;

	public Image imgLock;

	public Button btnStart;

	public Button btnWatchAd;

	public Text lblNumAds;

	private bool waitingForAd;

	private void Start()
	{
		// Skin 0 is marked opened on every start, so the default skin never needs ads.
		PlayerPrefs.SetInt("Skin0Opened", 1);
		this.currSkin = PlayerPrefs.GetInt("CurrSkin", 0);
		this.Apply();
	}

	private void Update()
	{
	}

	private void Apply()
	{
		this.zombie.SetSkin(this.skins[this.currSkin]);
		// The key is "AdsWatched" followed by the index, for example "AdsWatched2", and it reads 0
		// when unset.
		int adsWatched = PlayerPrefs.GetInt("AdsWatched" + this.currSkin);
		// The prices list may be shorter than skins; an index with no price skips the ad check and
		// depends only on its Opened flag.
		if (this.currSkin >= 0 && this.currSkin < this.prices.Count)
		{
			if (adsWatched >= this.prices[this.currSkin])
			{
				PlayerPrefs.SetInt("Skin" + this.currSkin + "Opened", 1);
			}
			else
			{
				// Shows how many videos are still needed: price 3 with 1 watched gives "x2".
				this.lblNumAds.text = "x" + (this.prices[this.currSkin] - adsWatched);
			}
		}
		// The Opened flag decides which controls show: an opened skin hides the lock and ad button
		// and offers Start.
		if (PlayerPrefs.GetInt("Skin" + this.currSkin + "Opened", 0) == 1)
		{
			this.imgLock.gameObject.SetActive(false);
			this.btnStart.gameObject.SetActive(true);
			this.btnWatchAd.gameObject.SetActive(false);
		}
		else
		{
			this.imgLock.gameObject.SetActive(true);
			this.btnStart.gameObject.SetActive(false);
			this.btnWatchAd.gameObject.SetActive(true);
		}
	}

	public void Next()
	{
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX, false, false, 1f);
		// Wraps forward: with 4 skins, index 3 becomes 0.
		this.currSkin = (this.currSkin + 1) % this.skins.Count;
		this.Apply();
	}

	public void Prev()
	{
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX, false, false, 1f);
		// Count is added before the modulo because C# % keeps the sign, so index 0 goes to Count-1
		// and not to -1.
		this.currSkin = (this.currSkin - 1 + this.skins.Count) % this.skins.Count;
		this.Apply();
	}

	public void WatchAd()
	{
		Logger.Instance().Log("Unskipable video " + AdsController.Instance().IsAdReady(AdsProvider.AdType.unskipablevideo));
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX, false, false, 1f);
		// The flag lets the callback credit at most one video; any later call sees it cleared and
		// returns.
		this.waitingForAd = true;
		AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, delegate(bool b)
		{
			if (!this.waitingForAd)
			{
				return;
			}
			this.waitingForAd = false;
			// A false result means the video was not completed, so nothing is credited.
			if (!b)
			{
				return;
			}
			// The credit goes to whichever skin is shown when the callback runs.
			int adsWatched = PlayerPrefs.GetInt("AdsWatched" + this.currSkin, 0);
			adsWatched++;
			PlayerPrefs.SetInt("AdsWatched" + this.currSkin, adsWatched);
			if (this.currSkin >= 0 && this.currSkin < this.prices.Count && adsWatched >= this.prices[this.currSkin])
			{
				PlayerPrefs.SetInt("Skin" + this.currSkin + "Opened", 1);
			}
			this.Apply();
		});
	}

	public void Back()
	{
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX, false, false, 1f);
		// Restores the saved selection, dropping whatever skin was being browsed.
		this.currSkin = PlayerPrefs.GetInt("CurrSkin", 0);
		this.Apply();
	}

	public void Select()
	{
		// Start and Back read this key.
		PlayerPrefs.SetInt("CurrSkin", this.currSkin);
	}
}
