using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using State = ZombieGameController.GameState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, then the rules they rest on; each starts as a new run of the example.
public class GameTests
{
	static readonly Dictionary<FieldInfo, object> statics = typeof(Zombie).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(MonoBehaviour)) && !type.ContainsGenericParameters)
		.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).ToDictionary(field => field, field => field.GetValue(null));

	public GameTests()
	{
		Host.Reset();
		foreach (KeyValuePair<FieldInfo, object> field in statics)
		{
			field.Key.SetValue(null, field.Value);
		}
		UnityEngine.Random.InitState(1);
		Scene.Register();
		SceneManager.LoadScene(0);
	}

	static Zombie Leader => Scene.controller.zombie;

	static int Bodies => Object.FindObjectsOfType<Zombie>().Length;

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Step();
		}
	}

	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Host.Step();
		}
		Assert.True(done());
	}

	static void Play()
	{
		Frames(1);
		Assert.True(Scene.Click("play"));
		Frames(1);
	}

	static T Place<T>(PooledObject prefab, float x, float ahead) where T : Component
	{
		PooledObject placed = Object.Instantiate(prefab);
		placed.transform.position = new Vector3(x, 0, Leader.transform.position.z + ahead);
		placed.gameObject.SetActive(true);
		return placed.GetComponent<T>();
	}

	static AudioSource[] Sources(Component player)
	{
		return Object.FindObjectsOfType<AudioSource>().Where(source => source.transform.parent == player.transform).ToArray();
	}

	static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);
	}

	[Fact]
	public void StartOpensTheMainMenuWithTheThemePlaying()
	{
		Frames(1);
		ZombieGameController game = Scene.game;
		Assert.True(game.startMenu.activeSelf);
		Assert.False(game.inGameMenu.activeSelf || game.gameOverMenu.activeSelf || game.shopMenu.activeSelf);
		Assert.True(game.gameCamera.enabled);
		Assert.False(game.shopCamera.gameObject.activeSelf);
		Assert.True(Sources(MusicPlayer.Instance()).Single(source => source.clip == SFXLibrary.instance.mainTheme).loop);
		Frames(100);
		Assert.True(MusicPlayer.Instance().IsPlaying(SFXLibrary.instance.mainTheme));
	}

	[Fact]
	public void PlayRunsTheHordeForwardWithItsLabelsAndCamera()
	{
		Play();
		Frames(100);
		Assert.Equal(State.play, ZombieGameController.state);
		Assert.True(Scene.game.inGameMenu.activeSelf && !Scene.game.startMenu.activeSelf);
		Assert.Equal(4, Bodies);
		float distance = Scene.controller.distance;
		Assert.Equal(Leader.transform.position.z, distance, 3);
		Assert.Equal(((int)distance).ToString(), Scene.controller.lblDistance.text);
		Assert.InRange(float.Parse(Scene.controller.lblSpeed.text) - (10 + distance / 100), -0.01f, 0.01f);
		Assert.Equal("4", Scene.controller.lblZombieLength.text);
		Assert.Equal(Leader.transform.position.z - 10, Scene.controller.zombieCamera.transform.position.z, 3);
	}

	[Fact]
	public void DraggingSteersTheLeaderAndTheFollowersTrail()
	{
		Frames(1);
		Scene.Drag(300);
		Assert.Equal(0, Leader.transform.position.x);
		Play();
		Frames(20);
		Scene.Drag(144);
		Assert.Equal(1.75f, Leader.transform.position.x, 3);
		Frames(20);
		Assert.Equal(1.5f, (Leader.transform.position - Leader.prev.transform.position).magnitude, 3);
	}

	[Fact]
	public void TheDragStopsAtTheBorderAndShortOfAWall()
	{
		Play();
		Scene.Drag(-3000);
		Assert.Equal(-10.5f, Leader.transform.position.x, 3);
		Frames(20);
		Place<Obstacle>(Scene.generator.edgePrefab, -5.25f, 3);
		Scene.Drag(3000);
		Assert.Equal(-5.25f - 0.125f - 0.4f - 0.5f, Leader.transform.position.x, 3);
	}

	[Fact]
	public void TheRoadIsLaidAheadRecycledAndShiftedBack()
	{
		Play();
		float[] roads = Object.FindObjectsOfType<PooledObject>().Where(piece => piece.id == 0).Select(piece => piece.transform.position.z).OrderBy(z => z).ToArray();
		Assert.Equal(Enumerable.Range(0, roads.Length).Select(i => 30f * i), roads);
		Assert.True(roads.Last() >= 90);
		Obstacle[] firstLine = Object.FindObjectsOfType<Obstacle>().Where(car => car.transform.position.z == 80).ToArray();
		Assert.Equal(new[] { -10.5f, -7, -3.5f, 0, 3.5f, 7 }, firstLine.Select(car => car.transform.position.x).OrderBy(x => x));
		Assert.All(firstLine, car => Assert.InRange(car.health, 1, 3));
		Leader.transform.position = new Vector3(0, 0, 300);
		Frames(5);
		Assert.True(Scene.generator.usedFromPool > 0);
		Assert.All(Object.FindObjectsOfType<PooledObject>(), piece => Assert.True(piece.transform.position.z >= 260));
		Leader.transform.position = new Vector3(0, 0, 9990);
		Frames(1);
		Scene.generator.GenerateFirstLine(10030);
		Frames(5);
		Assert.InRange(Leader.transform.position.z, 0, 20);
		Assert.Equal(6, Object.FindObjectsOfType<Obstacle>().Count(car => car.transform.position.z == 30));
	}

	[Fact]
	public void AVictimAddsItsNumberUpToTwelveBodies()
	{
		Play();
		Victim victim = Place<Victim>(Scene.generator.victimPrefab, 0, 5);
		victim.num = 8;
		Frames(1);
		Assert.Equal("8", victim.lblNum.text);
		victim.gameObject.SetActive(false);
		victim.gameObject.SetActive(true);
		victim.num = 20;
		Frames(1);
		Assert.Equal("20", victim.lblNum.text);
		Until(() => victim == null);
		Assert.True(SFXPlayer.Instance().IsPlaying(SFXLibrary.instance.collect));
		Frames(1);
		Assert.Equal(24, Leader.length);
		Assert.Equal(12, Bodies);
		Assert.Equal("24", Scene.controller.lblZombieLength.text);
	}

	[Fact]
	public void AHeadOnCrashCostsTheLeaderAndOneOfTheCarsHealth()
	{
		Play();
		Obstacle car = Place<Obstacle>(Scene.generator.cars[0], 0, 5);
		car.health = 2;
		Zombie first = Leader;
		Until(() => first == null);
		Assert.Equal(3, Leader.length);
		Assert.Equal("1", car.lblNum.text);
		Assert.True(SFXPlayer.Instance().IsPlaying(SFXLibrary.instance.crash));
		Until(() => car == null);
		Assert.Equal(2, Leader.length);
		Scene.controller.Kill();
		Assert.Equal(1, Leader.length);
		Assert.Equal(1, Bodies);
	}

	[Fact]
	public void WallsNeverBreakAndASideContactCostsNothing()
	{
		Play();
		Obstacle beside = Place<Obstacle>(Scene.generator.cars[0], 1.9f, 5);
		Frames(60);
		Assert.Equal(4, Leader.length);
		Assert.Equal(2, beside.health);
		Obstacle wall = Place<Obstacle>(Scene.generator.edgePrefab, 0, 8);
		Until(() => Leader.length == 3);
		Frames(10);
		Assert.True(wall != null);
	}

	[Fact]
	public void BreakingASuperCarMakesTheHordeImmortalForTenSeconds()
	{
		Play();
		Obstacle super = Place<Obstacle>(Scene.generator.cars[0], 0, 3);
		super.super = true;
		super.health = 1;
		Until(() => super == null);
		Frames(1);
		Assert.True(Leader.immortal);
		Assert.True(Scene.controller.blink.enabled);
		Assert.Equal(20 + Scene.controller.distance / 100, Leader.speed, 1);
		Obstacle car = Place<Obstacle>(Scene.generator.cars[2], 0, 3);
		car.health = 9;
		Until(() => car == null);
		Assert.Equal(3, Leader.length);
		Frames(500);
		Assert.False(Leader.immortal);
		Assert.False(Scene.controller.blink.enabled);
	}

	[Fact]
	public void TheLastDeathEndsTheRunAndOffersContinueForFiveSeconds()
	{
		Play();
		Frames(30);
		for (int i = 0; i < 4; i++)
		{
			Scene.controller.Kill();
		}
		ZombieGameController game = Scene.game;
		Assert.Equal(State.gameOver, ZombieGameController.state);
		Assert.True(game.gameOverMenu.activeSelf && !game.inGameMenu.activeSelf);
		string result = ((int)Scene.controller.distance).ToString();
		Assert.Equal(result, game.lblResult.text);
		Assert.Equal(result, game.lblBest.text);
		Assert.Equal(result, PlayerPrefs.GetInt("Best").ToString());
		Assert.True(SFXPlayer.Instance().IsPlaying(SFXLibrary.instance.gameOver));
		Frames(100);
		Assert.Equal("2", game.lblCountDown.text);
		Assert.True(game.btnContinue.activeSelf);
		Frames(151);
		Assert.False(game.btnContinue.activeSelf);
	}

	[Fact]
	public void AWorseRunKeepsTheBest()
	{
		PlayerPrefs.SetInt("Best", 999);
		Play();
		for (int i = 0; i < 4; i++)
		{
			Scene.controller.Kill();
		}
		Assert.Equal("999", Scene.game.lblBest.text);
		Assert.Equal(999, PlayerPrefs.GetInt("Best"));
	}

	[Fact]
	public void ContinueRemovesTheKillerAndBringsBackFour()
	{
		Play();
		Obstacle car = Place<Obstacle>(Scene.generator.cars[0], 0, 5);
		car.health = 9;
		Until(() => ZombieGameController.state == State.gameOver);
		Assert.True(Scene.Click("continue"));
		Assert.True(car == null);
		Assert.Equal(State.play, ZombieGameController.state);
		Assert.True(Scene.game.inGameMenu.activeSelf && !Scene.game.gameOverMenu.activeSelf);
		Assert.Equal(4, Leader.length);
		Assert.Equal(4, Bodies);
		float z = Leader.transform.position.z;
		Frames(10);
		Assert.True(Leader.transform.position.z > z + 1);
	}

	[Fact]
	public void RestartReloadsTheMenuAndKeepsThePlayersAndTheBest()
	{
		Play();
		Frames(30);
		MusicPlayer music = MusicPlayer.Instance();
		SFXPlayer sfx = SFXPlayer.Instance();
		ZombieGameController game = Scene.game;
		for (int i = 0; i < 4; i++)
		{
			Scene.controller.Kill();
		}
		int best = PlayerPrefs.GetInt("Best");
		Assert.True(Scene.Click("restart"));
		Frames(1);
		Assert.True(game == null);
		Assert.True(Scene.game.startMenu.activeSelf && !Scene.game.gameOverMenu.activeSelf);
		Assert.Same(music, MusicPlayer.Instance());
		Assert.Same(sfx, SFXPlayer.Instance());
		Assert.True(music.IsPlaying(SFXLibrary.instance.mainTheme));
		Assert.Single(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == "mainTheme");
		Assert.Equal(best, PlayerPrefs.GetInt("Best"));
		Assert.True(best > 0);
	}

	[Fact]
	public void TheShopCyclesTheSkinsBothWaysAndBackRestoresTheSavedOne()
	{
		Frames(1);
		Assert.True(Scene.Click("shop"));
		Assert.True(Scene.game.shopMenu.activeSelf && !Scene.game.startMenu.activeSelf);
		Assert.Same(Scene.game.shopCamera.GetComponent<Camera>(), Camera.main);
		Shop shop = Scene.shop;
		Scene.Click("next");
		Assert.Equal("skin1", shop.zombie.renderer.material.name);
		Assert.True(shop.imgLock.gameObject.activeSelf && shop.btnWatchAd.gameObject.activeSelf && !shop.btnStart.gameObject.activeSelf);
		Assert.Equal("x2", shop.lblNumAds.text);
		Scene.Click("next");
		Scene.Click("next");
		Assert.Equal("skin0", shop.zombie.renderer.material.name);
		Assert.True(!shop.imgLock.gameObject.activeSelf && shop.btnStart.gameObject.activeSelf && !shop.btnWatchAd.gameObject.activeSelf);
		Scene.Click("prev");
		Assert.Equal("skin2", shop.zombie.renderer.material.name);
		Scene.Click("back");
		Assert.Equal("skin0", shop.zombie.renderer.material.name);
		Assert.True(Scene.game.startMenu.activeSelf && !Scene.game.shopMenu.activeSelf);
		Assert.Same(Scene.game.gameCamera, Camera.main);
	}

	[Fact]
	public void WatchingAdsUnlocksASkinAtItsPrice()
	{
		Frames(1);
		Scene.Click("shop");
		Scene.Click("next");
		Assert.True(Scene.Click("watch"));
		Assert.Equal(1, PlayerPrefs.GetInt("AdsWatched1"));
		Assert.Equal("x1", Scene.shop.lblNumAds.text);
		Assert.True(Scene.shop.imgLock.gameObject.activeSelf);
		Scene.Click("watch");
		Assert.Equal(1, PlayerPrefs.GetInt("Skin1Opened"));
		Assert.True(!Scene.shop.imgLock.gameObject.activeSelf && Scene.shop.btnStart.gameObject.activeSelf);
	}

	[Fact]
	public void StartFromTheShopSavesTheSkinAndRunsASecondLater()
	{
		PlayerPrefs.SetInt("Skin1Opened", 1);
		Frames(1);
		Scene.Click("shop");
		Scene.Click("next");
		Assert.True(Scene.Click("start"));
		Assert.Equal("camera", Scene.game.shopCamera.playedState);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrSkin"));
		Frames(49);
		Assert.NotEqual(State.play, ZombieGameController.state);
		Frames(1);
		Assert.Equal(State.play, ZombieGameController.state);
		Assert.True(Scene.game.inGameMenu.activeSelf && !Scene.game.shopCamera.gameObject.activeSelf && Scene.game.gameCamera.enabled);
		Assert.Equal(4, Bodies);
	}

	[Theory]
	[InlineData("music", "musicOffOn")]
	[InlineData("sfx", "sfxOffOn")]
	public void TheSoundButtonsTurnTheirPlayerOffAndOn(string button, string pref)
	{
		Frames(1);
		Component player = button == "music" ? MusicPlayer.Instance() : SFXPlayer.Instance();
		Scene.Click(button);
		Assert.All(Sources(player), source => Assert.Equal(0, source.volume));
		Assert.Equal(1, PlayerPrefs.GetInt(pref));
		Assert.Equal("off", Scene.buttons[button].GetComponent<UnityEngine.UI.Image>().sprite.name);
		Scene.Click(button);
		Assert.All(Sources(player), source => Assert.Equal(1, source.volume));
		Assert.Equal(0, PlayerPrefs.GetInt(pref));
		Assert.Equal("on", Scene.buttons[button].GetComponent<UnityEngine.UI.Image>().sprite.name);
	}

	[Theory]
	[InlineData("music", "musicOffOn")]
	[InlineData("sfx", "sfxOffOn")]
	public void APlayerMadeWhileItsSoundIsOffStartsMuted(string button, string pref)
	{
		PlayerPrefs.SetInt(pref, 1);
		Frames(1);
		Component player = button == "music" ? MusicPlayer.Instance() : SFXPlayer.Instance();
		Assert.All(Sources(player), source => Assert.Equal(0, source.volume));
		Assert.Equal("off", Scene.buttons[button].GetComponent<UnityEngine.UI.Image>().sprite.name);
	}

	[Fact]
	public void PlayersTakeAFreeSourceAddOneWhenAllAreBusyAndStop()
	{
		Frames(1);
		MusicPlayer music = MusicPlayer.Instance();
		AudioClip one = Clip("one", 1), two = Clip("two", 1);
		AudioSource first = music.Play(one);
		Assert.Equal(2, Sources(music).Length);
		Frames(10);
		Assert.Same(first, music.Play(one, false, true));
		Frames(45);
		Assert.True(music.IsPlaying(one));
		Frames(10);
		Assert.False(music.IsPlaying(one));
		Assert.Same(first, music.Play(two));
		Assert.Equal(2, Sources(music).Length);
		music.Stop(two);
		Assert.False(music.IsPlaying(two));
		music.StopAll();
		Assert.False(music.IsPlaying(SFXLibrary.instance.mainTheme));
		Assert.True(SFXPlayer.Instance().Play(one).isPlaying);
		SFXPlayer.Instance().Stop(one);
		Assert.False(SFXPlayer.Instance().IsPlaying(one));
	}

	[Fact]
	public void TheThemeListPlaysEachThemeInTurnAndWraps()
	{
		Frames(1);
		MainTheme themes = new GameObject("Themes").AddComponent<MainTheme>();
		themes.mainThemes = new[] { Clip("one", 1), Clip("two", 2) };
		themes.StartPlaying();
		Assert.True(MusicPlayer.Instance().IsPlaying(themes.mainThemes[0]));
		Frames(50);
		Assert.True(MusicPlayer.Instance().IsPlaying(themes.mainThemes[1]));
		Assert.False(MusicPlayer.Instance().IsPlaying(themes.mainThemes[0]));
		Frames(100);
		Assert.True(MusicPlayer.Instance().IsPlaying(themes.mainThemes[0]));
	}

	[Fact]
	public void AJumpMarkLiftsTheLeaderWhenItGetsThere()
	{
		Play();
		float z = Leader.transform.position.z + 2;
		Leader.AddJumpPos(z);
		Frames(5);
		Assert.Equal(0, Leader.transform.position.y);
		Until(() => Leader.transform.position.y > 0);
		Assert.InRange(Leader.transform.position.z, z - 0.1f, z + 0.5f);
		Frames(100);
		Assert.Equal(0, Leader.transform.position.y);
	}
}
