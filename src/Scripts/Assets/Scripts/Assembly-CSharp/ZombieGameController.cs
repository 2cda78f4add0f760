/*
 * Switches between main menu, shop, play and game-over screens and sets the static state that
 * Zombie and ZombieController check before doing per-frame work. Both start paths enable the game
 * camera, set play and give the chain three segments; the shop path first waits one second for the
 * camera animation. GameOver saves the best distance and, if a rewarded video is ready, offers a
 * continue for five seconds. Resurect revives only after that video completes, and Restart reloads
 * scene 0, after an interstitial when one is ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ZombieGameController : MonoBehaviour
{
	[Header("Start Menu")]
	public GameObject startMenu;

	[Header("In Game Menu")]
	public GameObject inGameMenu;

	[Header("Game Over Menu")]
	public GameObject gameOverMenu;

	public Text lblResult;

	public Text lblBest;

	public Text lblCountDown;

	public GameObject btnContinue;

	public GameObject backContinue;

	[Header(" ")]
	public ZombieController zombieController;

	public Animator shopCamera;

	public Camera gameCamera;

	public GameObject shopMenu;

	public GameObject skyDome;

	public Zombie zombie;

	/// <summary>
	/// Starts as waiting; the chain does not move until a start path sets play.
	/// </summary>
	public static ZombieGameController.GameState state = ZombieGameController.GameState.waiting;

	private void Start()
	{
		this.MainMenu();
		MonoSingleton<MusicPlayer>.Instance().Play(SFXLibrary.instance.mainTheme, true, true, 1f);
	}

	private void Update()
	{
	}

	public void MainMenu()
	{
		this.startMenu.SetActive(true);
		this.inGameMenu.SetActive(false);
		this.gameOverMenu.SetActive(false);
		this.shopMenu.SetActive(false);
		this.gameCamera.enabled = true;
		this.shopCamera.gameObject.SetActive(false);
	}

	public void Shop()
	{
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX, false, false, 1f);
		this.startMenu.SetActive(false);
		this.shopMenu.SetActive(true);
		this.gameCamera.enabled = false;
		this.shopCamera.gameObject.SetActive(true);
	}

	public void StartGameFromShop()
	{
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX, false, false, 1f);
		this.shopMenu.SetActive(false);
		this.shopCamera.Play("camera");
		base.StartCoroutine(this.ChangeViewCoroutine());
	}

	/// <summary>
	/// Waits one second for the "camera" animation before switching to the game view.
	/// </summary>
	private IEnumerator ChangeViewCoroutine()
	{
		yield return new WaitForSeconds(1f);
		this.shopCamera.gameObject.SetActive(false);
		this.gameCamera.enabled = true;
		this.startMenu.SetActive(false);
		this.inGameMenu.SetActive(true);
		ZombieGameController.state = ZombieGameController.GameState.play;
		this.skyDome.SetActive(false);
		this.zombie.AddZombie(3);
	}

	public void StartGame()
	{
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX, false, false, 1f);
		this.shopCamera.gameObject.SetActive(false);
		this.gameCamera.enabled = true;
		this.startMenu.SetActive(false);
		this.inGameMenu.SetActive(true);
		ZombieGameController.state = ZombieGameController.GameState.play;
		this.skyDome.SetActive(false);
		this.zombie.AddZombie(3);
	}

	public void GameOver()
	{
		ZombieGameController.state = ZombieGameController.GameState.gameOver;
		this.inGameMenu.SetActive(false);
		this.gameOverMenu.SetActive(true);
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.gameOver, false, false, 1f);
		int best = PlayerPrefs.GetInt("Best", 0);
		// Distance is truncated for scoring: 123.8 counts as 123.
		int result = (int)this.zombieController.distance;
		if (result > best)
		{
			best = result;
			PlayerPrefs.SetInt("Best", best);
		}
		this.lblResult.text = string.Empty + result;
		this.lblBest.text = string.Empty + best;
		if (!AdsController.Instance().IsAdReady(AdsProvider.AdType.unskipablevideo))
		{
			this.btnContinue.SetActive(false);
			this.backContinue.SetActive(false);
		}
		else
		{
			base.StartCoroutine(this.CountDown());
		}
	}

	/// <summary>
	/// Shows the whole seconds left, 4 down to 0, then hides the continue buttons.
	/// </summary>
	private IEnumerator CountDown()
	{
		float time = 5f;
		while (time > 0f)
		{
			time -= Time.deltaTime;
			this.lblCountDown.text = string.Empty + (int)time;
			yield return null;
		}
		this.btnContinue.SetActive(false);
		this.backContinue.SetActive(false);
	}

	public void Restart()
	{
		MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.tapSFX, false, false, 1f);
		if (!AdsController.Instance().IsAdReady(AdsProvider.AdType.interstitial))
		{
			// With no interstitial ready, the scene reloads at once.
			Application.LoadLevel(0);
		}
		else
		{
			AdsController.Instance().ShowAd(AdsProvider.AdType.interstitial, delegate(bool b)
			{
				// Reloads whatever the ad result is.
				Application.LoadLevel(0);
			});
		}
	}

	public void Resurect()
	{
		AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, delegate(bool b)
		{
			// Only a completed video revives; otherwise the game-over menu stays.
			if (!b)
			{
				return;
			}
			this.btnContinue.SetActive(false);
			this.backContinue.SetActive(false);
			this.gameOverMenu.SetActive(false);
			this.inGameMenu.SetActive(true);
			this.zombieController.Resurect();
		});
	}

	public enum GameState
	{
		waiting,
		play,
		gameOver
	}
}
