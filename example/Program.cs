// The host's part, which Unity plays in the game: builds the game scene, steps frames of 0.02 s, takes a player's typed commands and prints what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		// The optional first argument seeds UnityEngine.Random, so runs with the same seed draw
		// the same random numbers.
		if (args.Length > 0)
		{
			UnityEngine.Random.InitState(int.Parse(args[0]));
		}
		// Register stores Build as scene 0's entry before that scene is loaded; one step then runs
		// a frame before the first screen is printed.
		Scene.Register();
		SceneManager.LoadScene(0);
		Host.Step();
		Show();
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
		{
			// A line is wait N (step N frames), drag P (swipe P pixels sideways) or the name of a
			// visible button; repeated spaces are dropped.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 2 && words[0] == "wait")
			{
				Wait(int.Parse(words[1]));
			}
			else if (words.Length == 2 && words[0] == "drag")
			{
				Scene.Drag(float.Parse(words[1]));
			}
			else if (words.Length == 1 && Scene.Click(words[0]))
			{
				// A click only runs the button's listeners, so one frame is stepped to let the
				// game react before the screen is shown.
				Host.Step();
			}
			else
			{
				// Unknown commands and hidden buttons print a notice and skip both the echo and
				// the redraw.
				Console.WriteLine("> no such command or button on the screen: " + line);
				continue;
			}
			Console.WriteLine("> " + line);
			Show();
		}
	}

	/// <summary>
	/// Steps the given number of frames and prints each change of the horde label seen while the
	/// in-game menu is up, with the leader's z, e.g. "horde 3 -&gt; 4 at z 52.0"; the label is read
	/// before each step, so a change is reported on the frame it happens.
	/// </summary>
	static void Wait(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			string horde = Scene.controller.lblZombieLength.text;
			Host.Step();
			if (horde != null && Scene.game.inGameMenu.activeSelf && Scene.controller.lblZombieLength.text != horde)
			{
				Console.WriteLine($"  horde {horde} -> {Scene.controller.lblZombieLength.text} at z {Scene.controller.zombie.transform.position.z:F1}");
			}
		}
	}

	/// <summary>
	/// Prints the active menus and shared state on one line, then one more line for each of the
	/// in-game, shop and game-over menus that is active.
	/// </summary>
	static void Show()
	{
		ZombieGameController game = Scene.game;
		ZombieController controller = Scene.controller;
		var menus = new[] { ("start menu", game.startMenu), ("in-game menu", game.inGameMenu), ("game over", game.gameOverMenu), ("shop", game.shopMenu) };
		Console.WriteLine($"[{string.Join(", ", menus.Where(menu => menu.Item2.activeSelf).Select(menu => menu.Item1))}] state {ZombieGameController.state}; music {Scene.music.btn.sprite.name}, sfx {Scene.sfx.btn.sprite.name}; playing: {string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(source => source.isPlaying).Select(source => source.clip.name))}");
		if (game.inGameMenu.activeSelf)
		{
			Vector3 leader = controller.zombie.transform.position;
			Console.WriteLine($"distance {controller.lblDistance.text}, speed {controller.lblSpeed.text}, horde {controller.lblZombieLength.text}; leader at x {leader.x:F1}, z {leader.z:F1}");
			// Walls are obstacles with infinitLifes; other obstacles are super cars while imgSuper
			// is active. Only things from the leader's z to 40 units ahead are listed, nearest
			// first; a leader at z 10 and a car at z 35.4 print +25.
			var ahead = UnityEngine.Object.FindObjectsOfType<Obstacle>().Select(obstacle => (obstacle.transform.position, obstacle.infinitLifes ? "wall" : obstacle.imgSuper.activeSelf ? $"super car [{obstacle.lblNum.text}]" : $"car [{obstacle.lblNum.text}]"))
				.Concat(UnityEngine.Object.FindObjectsOfType<Victim>().Select(victim => (victim.transform.position, $"victim ({victim.lblNum.text})")))
				.Where(thing => thing.position.z >= leader.z && thing.position.z <= leader.z + 40).OrderBy(thing => thing.position.z);
			Console.WriteLine("ahead: " + string.Join("; ", ahead.Select(thing => $"{thing.Item2} x {thing.position.x:F1} +{thing.position.z - leader.z:F0}")));
		}
		if (game.shopMenu.activeSelf)
		{
			Shop shop = Scene.shop;
			// The lock note and ad count appear only while the lock image is active, and each
			// button is listed only while shown.
			Console.WriteLine($"skin {shop.zombie.renderer.material.name}{(shop.imgLock.gameObject.activeSelf ? $", locked, {shop.lblNumAds.text} ads" : "")}; {(shop.btnStart.gameObject.activeSelf ? "[start]" : "")}{(shop.btnWatchAd.gameObject.activeSelf ? "[watch]" : "")}");
		}
		if (game.gameOverMenu.activeSelf)
		{
			// The continue button and its countdown are printed only while that button is active.
			Console.WriteLine($"result {game.lblResult.text}, best {game.lblBest.text}{(game.btnContinue.activeSelf ? $"; [continue] {game.lblCountDown.text}" : "")}");
		}
	}
}
