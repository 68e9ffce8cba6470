// The start: plays the engine's part for one race. It builds the race scene as the scene file would (art
// is left out), runs frames, presses the buttons that a player presses on the screens that show, hands the
// result to RaceManager.EndRace as the gameplay would, and prints what shows.
// Arguments: level (1..20), control (0 tilt, 1 touch), result (win, caught, escaped).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class RaceScene
{
	/// <summary>
	/// Objects meant to be active once the scene is built. Obj creates every object inactive, so
	/// components added during Build do not wake halfway through; Build activates these all at the
	/// end, as a loaded scene wakes.
	/// </summary>
	static readonly List<GameObject> atLoad = new List<GameObject>();
	/// <summary>
	/// The UI objects whose state Run reports, in this order; Build sets them, so Run needs a Build
	/// first.
	/// </summary>
	static GameObject[] screens;
	/// <summary>
	/// The last screen line printed. Build resets it to null, so the first frame after a new build
	/// always prints, even when no screen is active and the line is empty.
	/// </summary>
	static string shown;

	public static void Main(string[] args)
	{
		// Any other count of arguments only prints the usage; a non-number level or control makes
		// int.Parse throw.
		if (args.Length == 3)
			Play(int.Parse(args[0]), int.Parse(args[1]), args[2]);
		else
			Console.WriteLine("usage: <level 1..20> <control: 0 tilt, 1 touch> <win|caught|escaped>");
	}

	public static void Play(int level, int control, string result)
	{
		Build(level);
		var race = RaceManager.Instance;
		var buttons = GamePlayButtons.Instance;
		// About five frames (0.1 s at FrameTime 0.02), so Start methods and the first coroutine
		// steps have run before any screen is checked.
		Run(0.1f);
		// Pressed only if the choice shows, which in the tests happens on a first launch; the
		// press passes the chosen control to SelectControl.
		if (buttons.selectControl.activeSelf)
			Press(buttons.selectControl, () => race.SelectControl(control));
		Press(race.intro, race.HideIntro);
		// The tutorial to press follows GameData.Control, either just chosen or kept from an
		// earlier run.
		if (buttons.tiltTutorial.activeSelf || buttons.touchTutorial.activeSelf)
			Press(GameData.Control == 0 ? buttons.tiltTutorial : buttons.touchTutorial, race.StartTheGame);
		// Three seconds cover the countdown, which the tests see as 3, 2, 1 within 140 frames.
		Run(3);
		if (buttons.firstLevelIntroText.activeSelf)
			Press(buttons.firstLevelIntroText, race.SetFirstLevelStart);
		Console.WriteLine("result: " + result);
		// "win" gives EndRace(true, false), "caught" gives (false, true), and any other word, such
		// as "escaped", gives (false, false).
		race.EndRace(result == "win", result == "caught");
		// Lets the end coroutines finish; after a win the won window shows about two seconds of
		// frames later.
		Run(3);
		Console.WriteLine("unlocked level: " + GameData.UnlockedLevel);
	}

	// A button's click, then its panel closes.
	static void Press(GameObject panel, Action click)
	{
		Console.WriteLine("press: " + panel.name);
		click();
		// The panel is closed here rather than left to the click, so the next frame's report no
		// longer lists it.
		panel.SetActive(false);
		Run(0.1f);
	}

	public static void Run(float seconds)
	{
		// Counts frames, not game time: Run(3) is about 150 frames whatever Time.timeScale is,
		// though each frame's deltaTime shrinks with the scale.
		for (var t = 0f; t < seconds; t += Host.FrameTime)
		{
			Host.Frame();
			// For example "intro \"Level 2: catch the thief!\", gameUi": each active screen's
			// name, plus its Text in quotes when it has one.
			var now = string.Join(", ", screens.Where(g => g.activeSelf).Select(g => g.name + (g.GetComponent<Text>() is Text text ? " \"" + text.text + "\"" : "")));
			if (now != shown)
				Console.WriteLine("screen: " + (shown = now));
		}
	}

	/// <summary>
	/// The race scene, built inactive and then activated as a loaded scene would be.
	/// </summary>
	public static void Build(int level)
	{
		var game = Add<GameManager>("GameManager");
		// Entry i-1 reads "Level i"; the tests expect level 2 to show the second entry.
		game.IntroMessages = Enumerable.Range(1, 20).Select(i => "Level " + i + ": catch the thief!").ToArray();
		game.forAI = new CamDetails { distance = 12, height = 6, farClipPlane = 300 };
		game.forPlayer = new[] { new CamDetails { distance = 8, height = 3, farClipPlane = 500 } };
		// Ten cars, only car0 unlocked; saveName is the PlayerPrefs key GameManager.Start reads,
		// where a saved 1 unlocks the car.
		game.unlockableCars = Enumerable.Range(0, 10).Select(i => new UnlockableCar { locked = i > 0, saveName = "car" + i }).ToArray();

		var race = Add<RaceManager>("RaceManager");
		race.intro = Obj("intro", false);
		race.introText = race.intro.AddComponent<Text>();
		race.introButton = Obj("introButton", false);
		race.timerText = Add<Text>("timer", false);
		race.thiefPositions = new List<Transform>();
		race.playerPositions = new List<Transform>();
		// Four starts 50 apart in x, each thief spot 20 ahead in z of the player spot with the
		// same index.
		for (var i = 0; i < 4; i++)
		{
			race.thiefPositions.Add(Spot(i * 50, 20));
			race.playerPositions.Add(Spot(i * 50, 0));
		}
		race.playerCars = new List<GameObject>();
		// playerCars[i] matches unlockableCars[i]; each is an inactive prefab named after its
		// saveName.
		foreach (var car in game.unlockableCars)
		{
			var player = Car(car.saveName);
			player.gameObject.AddComponent<PlayerCar>().carControl = player;
			race.playerCars.Add(player.gameObject);
		}
		// One robber prefab per level, registered by name so that Resources.Load finds it; level 3
		// gets a copy named robber3(Clone).
		for (var i = 1; i <= 20; i++)
		{
			var thief = Car("robber" + i);
			var ai = thief.gameObject.AddComponent<AiCar>();
			ai.carControl = thief;
			// Instantiate copies a child's own active flag, so on a copy fire starts hidden and
			// gunFire shows.
			ai.fire = Child(thief, "fire", false);
			ai.gunFire = Child(thief, "gunFire", true);
			Host.Register("robber" + i, thief.gameObject);
		}

		var buttons = Add<GamePlayButtons>("GamePlayButtons");
		buttons.steerControl = Obj("steerControl", false);
		buttons.selectControl = Obj("selectControl", false);
		buttons.tiltTutorial = Obj("tiltTutorial", false);
		buttons.touchTutorial = Obj("touchTutorial", false);
		buttons.firstLevelIntroText = Obj("firstLevelIntroText", false);
		buttons.gameoveeWindow = Obj("gameOverWindow", false);
		buttons.gameOverText = buttons.gameoveeWindow.AddComponent<Text>();
		buttons.gameUi = Obj("gameUi");
		buttons.carUnlocked = Obj("carUnlocked", false);
		// Both panels start hidden; the tests expect lastLevel after winning level 20 and won
		// after other wins.
		var window = Add<SetWindowImage>("wonWindow", false);
		window.wonWindow = true;
		window.won = Obj("won", false);
		window.lastLevel = Obj("lastLevel", false);
		buttons.wonWindow = window.gameObject;

		var camera = Obj("Main Camera");
		camera.AddComponent<Camera>();
		var follow = camera.AddComponent<SmoothFollow>();
		// Both camera scripts start disabled; the race turns SmoothFollow on, and
		// GamePlayButtons.Click swaps the two.
		follow.enabled = false;
		follow.arrow = Obj("arrow", false);
		var look = camera.AddComponent<SmoothLookAt>();
		look.enabled = false;
		look.Smooth = true;
		look.Damping = 2;
		Add<Canvas>("Canvas").gameObject.AddComponent<SetCanvasCamera>();
		Add<AudioSource>("MainAudio").gameObject.AddComponent<MainAudio>();

		screens = new[] { buttons.selectControl, buttons.steerControl, race.intro, buttons.tiltTutorial, buttons.touchTutorial, race.timerText.gameObject,
			buttons.firstLevelIntroText, buttons.gameUi, buttons.gameoveeWindow, window.gameObject, window.won, window.lastLevel, buttons.carUnlocked };
		shown = null;
		// Activation wakes the atLoad objects in build order, with every field already set. The
		// level is written after this, to GameManager.Instance, which after a second Build is the
		// first, kept copy, not the one built here.
		atLoad.ForEach(g => g.SetActive(true));
		atLoad.Clear();
		// The level menu, which is not in the code, sets the level before the race scene loads.
		GameManager.Instance.currentLevelIndex = level;
	}

	static GameObject Obj(string name, bool active = true)
	{
		var g = new GameObject(name);
		g.SetActive(false);
		// Passing false only keeps the object out of atLoad; it is inactive either way until
		// Build's last step.
		if (active)
			atLoad.Add(g);
		return g;
	}

	static T Add<T>(string name, bool active = true) where T : Component, new() => Obj(name, active).AddComponent<T>();

	static Transform Spot(float x, float z)
	{
		var spot = Obj("start").transform;
		spot.position = new Vector3(x, 0, z);
		return spot;
	}

	// A car prefab: never active itself, its copies are.
	static CarControl Car(string name)
	{
		var car = Add<CarControl>(name, false);
		// The prefab keeps 20; the race changes only the copy's maxSpeed (3 during the countdown,
		// 17.5 after it in the tests).
		car.maxSpeed = 20;
		car.motorMax = 50;
		// Kinematic until the race releases the cars after the countdown.
		car.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return car;
	}

	static GameObject Child(Component parent, string name, bool active)
	{
		// Kept out of atLoad, then given its own flag at once, so Build's activation never touches
		// it.
		var child = Obj(name, false);
		child.SetActive(active);
		child.transform.parent = parent.transform;
		return child;
	}
}
