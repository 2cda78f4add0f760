// The game scene (scene 0) as the game's scene would hold it, built in code, with blank placeholders for the missing art; and the player's hand on it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
	/// <summary>
	/// References to the scene's key parts, set afresh each time Build makes scene 0, so the host
	/// code reads the current scene's objects.
	/// </summary>
	public static ZombieGameController game;
	public static ZombieController controller;
	public static LevelGenerator generator;
	public static Shop shop;
	public static SwitchMusic music;
	public static SwitchSFX sfx;
	/// <summary>
	/// Clickable buttons by name, for Click; the Button helper fills it, and a later button with
	/// the same name would replace an earlier one.
	/// </summary>
	public static Dictionary<string, Button> buttons;

	// The clips are assets: like Unity's, they outlive a scene load, so the players keep knowing them.
	static readonly AudioClip mainTheme = Clip("mainTheme", 60);
	static readonly AudioClip gameOver = Clip("gameOver", 2);
	static readonly AudioClip collect = Clip("collect", 0.5f);
	static readonly AudioClip crash = Clip("crash", 0.5f);
	static readonly AudioClip tap = Clip("tap", 0.2f);

	public static void Register()
	{
		// Makes Build the builder held for scene 0 in the host's scene table.
		Host.scenes[0] = Build;
	}

	/// <summary>
	/// Returns false for an unknown name or for a button whose own object or menu is inactive;
	/// otherwise runs its listeners in the order they were added and returns true.
	/// </summary>
	public static bool Click(string name)
	{
		if (!buttons.TryGetValue(name, out Button button) || !button.gameObject.activeInHierarchy)
		{
			return false;
		}
		button.onClick.Invoke();
		return true;
	}

	/// <summary>
	/// Holds the mouse at the screen's horizontal center, y 500, and moves it by tenths of the
	/// distance over eleven frames, then releases at the end in one more frame; drag 100 gives x
	/// offsets 0, 10, ..., 100.
	/// </summary>
	public static void Drag(float pixels)
	{
		Vector3 start = new Vector3(Screen.width / 2f, 500, 0);
		for (int i = 0; i <= 10; i++)
		{
			Host.SetMouse(true, start + pixels * i / 10 * Vector3.right);
			Host.Step();
		}
		Host.SetMouse(false, start + pixels * Vector3.right);
		Host.Step();
	}

	static void Build()
	{
		// A fresh dictionary for each load, so buttons of an earlier scene are no longer
		// clickable.
		buttons = new Dictionary<string, Button>();
		// Behaviours added to an active object go to Host.Enable at once, before the fields set on
		// the following lines are assigned.
		SFXLibrary library = Make("SFXLibrary").AddComponent<SFXLibrary>();
		library.mainTheme = mainTheme;
		library.gameOver = gameOver;
		library.collect = collect;
		library.crash = crash;
		library.tapSFX = tap;
		Camera gameCamera = Make("GameCamera").AddComponent<Camera>();
		Animator shopCamera = Make("ShopCamera").AddComponent<Animator>();
		shopCamera.gameObject.AddComponent<Camera>();

		GameObject canvas = Make("LengthCanvas");
		TextMesh lblLength = canvas.AddComponent<TextMesh>();
		Blink blink = canvas.AddComponent<Blink>();
		blink.target = canvas.AddComponent<Renderer>();
		// Blink starts disabled, so the length label shows steadily until something enables it;
		// disabling it again leaves the label visible.
		blink.enabled = false;

		GameObject zombieObject = Make("Zombie");
		// The zombie is a solid 0.8 × 1 × 0.5 box resting on its origin and the only box built
		// here with a Rigidbody, so collision checks start from it.
		Box(zombieObject, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 1, 0.5f), false);
		zombieObject.AddComponent<Rigidbody>();
		Zombie zombie = zombieObject.AddComponent<Zombie>();
		zombie.renderer = zombieObject.AddComponent<Renderer>();
		zombie.length = 1;
		// Made inactive, so it stays out of searches and physics until copied; every Prefab below
		// is made inactive the same way.
		zombie.bloodPrefab = Make("Blood", null, false);
		zombie.lblLength = canvas;
		ZombieCamera zombieCamera = Make("CameraRig").AddComponent<ZombieCamera>();
		zombieCamera.target = zombieObject.transform;
		zombieCamera.shift = new Vector3(0, 31, -10);

		generator = Make("LevelGenerator").AddComponent<LevelGenerator>();
		// Pool ids are distinct: road 0, cars 1 to 3, wall 4, victim 5.
		generator.roads = new List<PooledObject> { Prefab("Road", 0) };
		generator.cars = new List<PooledObject>();
		for (int i = 0; i < 3; i++)
		{
			PooledObject car = Prefab("Car" + i, 1 + i);
			Obstacle obstacle = car.gameObject.AddComponent<Obstacle>();
			obstacle.lblNum = car.gameObject.AddComponent<TextMesh>();
			obstacle.imgSuper = Make("Super", car.gameObject);
			// Cars are solid 3 × 2 × 4 boxes resting on their origin; their number label and super
			// marker are what Show reads.
			Box(car.gameObject, new Vector3(0, 1, 0), new Vector3(3, 2, 4), false);
			generator.cars.Add(car);
		}
		generator.edgePrefab = Prefab("Wall", 4);
		Obstacle wall = generator.edgePrefab.gameObject.AddComponent<Obstacle>();
		// infinitLifes is what Show uses to tell the wall from a car; its box is a thin barrier
		// 0.25 wide and 10 long.
		wall.infinitLifes = true;
		wall.imgSuper = Make("Super", wall.gameObject);
		Box(wall.gameObject, new Vector3(0, 1, 0), new Vector3(0.25f, 2, 10), false);
		generator.victimPrefab = Prefab("Victim", 5);
		generator.victimPrefab.gameObject.AddComponent<Victim>().lblNum = generator.victimPrefab.gameObject.AddComponent<TextMesh>();
		// The victim box is a trigger, so touching it sends OnTriggerEnter instead of collision
		// messages.
		Box(generator.victimPrefab.gameObject, new Vector3(0, 0.5f, 0), new Vector3(2, 1, 1), true);
		generator.zombie = zombie;

		GameObject startMenu = Make("StartMenu");
		GameObject inGameMenu = Make("InGameMenu");
		GameObject gameOverMenu = Make("GameOverMenu");
		GameObject shopMenu = Make("ShopMenu");
		game = Make("GameController").AddComponent<ZombieGameController>();
		controller = Make("ZombieController").AddComponent<ZombieController>();
		generator.zombieController = controller;
		controller.zombie = zombie;
		controller.borders = new Vector2(-10.5f, 7);
		controller.levelGenerator = generator;
		controller.zombieCamera = zombieCamera;
		controller.zombieLengthCanvas = canvas;
		controller.lblZombieLength = lblLength;
		controller.lblDistance = Make("Distance", inGameMenu).AddComponent<Text>();
		controller.lblSpeed = Make("Speed", inGameMenu).AddComponent<Text>();
		controller.blink = blink;
		controller.onGameOver = new UnityEvent();
		// The controller's game-over event is wired to the game controller here, since the two are
		// built as separate objects.
		controller.onGameOver.AddListener(game.GameOver);

		game.startMenu = startMenu;
		game.inGameMenu = inGameMenu;
		game.gameOverMenu = gameOverMenu;
		game.lblResult = Make("Result", gameOverMenu).AddComponent<Text>();
		game.lblBest = Make("Best", gameOverMenu).AddComponent<Text>();
		game.lblCountDown = Make("CountDown", gameOverMenu).AddComponent<Text>();
		// The continue button sits in the game-over menu, so Click finds it only while that menu
		// is active.
		game.btnContinue = Button("continue", gameOverMenu, game.Resurect).gameObject;
		game.backContinue = Make("ContinueBack", gameOverMenu);
		game.zombieController = controller;
		game.shopCamera = shopCamera;
		game.gameCamera = gameCamera;
		game.shopMenu = shopMenu;
		game.skyDome = Make("SkyDome");
		game.zombie = zombie;

		shop = Make("Shop").AddComponent<Shop>();
		shop.zombie = zombie;
		// Skins and prices pair by index: skin0 costs 0, skin1 costs 2, skin2 costs 3.
		shop.skins = new List<Material> { new Material { name = "skin0" }, new Material { name = "skin1" }, new Material { name = "skin2" } };
		shop.prices = new List<int> { 0, 2, 3 };
		shop.imgLock = Make("Lock", shopMenu).AddComponent<Image>();
		// Start runs Select, then StartGameFromShop, then StartGenerating; play below runs the
		// same pair of game and generator calls without Select.
		shop.btnStart = Button("start", shopMenu, shop.Select, game.StartGameFromShop, generator.StartGenerating);
		shop.btnWatchAd = Button("watch", shopMenu, shop.WatchAd);
		shop.lblNumAds = Make("NumAds", shopMenu).AddComponent<Text>();

		Button("play", startMenu, game.StartGame, generator.StartGenerating);
		Button("shop", startMenu, game.Shop);
		Button("next", shopMenu, shop.Next);
		Button("prev", shopMenu, shop.Prev);
		Button("back", shopMenu, shop.Back, game.MainMenu);
		Button("restart", gameOverMenu, game.Restart);
		// Each switch is a button whose own Image serves as btn, with sprites named on and off for
		// Show; its click listener is added last, once the switch component exists.
		music = Switch<SwitchMusic>("music", startMenu);
		music.btn = music.GetComponent<Image>();
		music.enabledSprite = new Sprite { name = "on" };
		music.disabledSprite = new Sprite { name = "off" };
		sfx = Switch<SwitchSFX>("sfx", startMenu);
		sfx.btn = sfx.GetComponent<Image>();
		sfx.enabledSprite = new Sprite { name = "on" };
		sfx.disabledSprite = new Sprite { name = "off" };
		buttons["music"].onClick.AddListener(music.Switch);
		buttons["sfx"].onClick.AddListener(sfx.Switch);
	}

	/// <summary>
	/// Parents under the given object, or at the root when none is given, and sets the active flag
	/// before any component is added.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent?.transform);
		gameObject.SetActive(active);
		return gameObject;
	}

	static AudioClip Clip(string name, float seconds)
	{
		// Mono clips at 44100 Hz with seconds × 44100 samples, so length gives back the seconds;
		// 0.5 s makes 22050 samples.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	static PooledObject Prefab(string name, int id)
	{
		// Made inactive, carrying the given pool id.
		PooledObject prefab = Make(name, null, false).AddComponent<PooledObject>();
		prefab.id = id;
		return prefab;
	}

	static void Box(GameObject gameObject, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = gameObject.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	/// <summary>
	/// Adds a button under the menu, with listeners run in the given order, and registers it by
	/// name for Click.
	/// </summary>
	static Button Button(string name, GameObject menu, params UnityAction[] clicks)
	{
		Button button = Make(name, menu).AddComponent<Button>();
		foreach (UnityAction click in clicks)
		{
			button.onClick.AddListener(click);
		}
		buttons[name] = button;
		return button;
	}

	/// <summary>
	/// Makes a button with no listeners, adds an Image, and puts the switch component of type T on
	/// the same object.
	/// </summary>
	static T Switch<T>(string name, GameObject menu) where T : Component
	{
		Button button = Button(name, menu);
		button.gameObject.AddComponent<Image>();
		return button.gameObject.AddComponent<T>();
	}
}
