/*
 * Checks the race through the example scene. Each test starts from an empty scene, empty prefs and
 * a cleared analytics log, builds a level with RaceScene.Build or plays one with RaceScene.Play,
 * and steps frames with RaceScene.Run. It then asserts on the screens, cars, camera, saved prefs
 * and the analytics titles. Host.LoadScene between builds stands for a scene change, so prefs and
 * the GameManager carry over to the next build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class: the tests share the engine stand-in's static state, so they run one after another.
public class RaceTests
{
	/// <summary>
	/// The analytics list itself rather than a copy, so clearing it here empties the log, and it
	/// reads the titles in the order they were logged.
	/// </summary>
	static readonly List<string> screens = GoogleAnalytics.Instance.screens;

	public RaceTests()
	{
		Host.Fresh();
		screens.Clear();
	}

	// A later launch with the touch tutorial seen: dismissing the intro starts the race.
	static RaceManager Start(int level)
	{
		// First launch marked done and touch tutorial marked seen, so neither the control choice
		// nor a tutorial shows, and HideIntro goes straight to the countdown.
		PlayerPrefs.SetInt(GameData.FIrstTime, 1);
		GameData.Control = 1;
		GameData.TouchTutorialShown = true;
		RaceScene.Build(level);
		RaceScene.Run(0.1f);
		RaceManager.Instance.HideIntro();
		return RaceManager.Instance;
	}

	[Fact]
	public void FirstLaunchShowsTheControlChoiceLaterLaunchesTheIntro()
	{
		RaceScene.Build(2);
		RaceScene.Run(0.1f);
		Assert.True(GamePlayButtons.Instance.selectControl.activeSelf);
		Assert.False(RaceManager.Instance.intro.activeSelf);
		// The first build stored the first launch as done, so after the scene change the intro
		// shows instead of the control choice.
		Host.LoadScene();
		RaceScene.Build(2);
		RaceScene.Run(0.1f);
		Assert.False(GamePlayButtons.Instance.selectControl.activeSelf);
		Assert.True(RaceManager.Instance.intro.activeSelf);
		Assert.Equal("Level 2: catch the thief!", RaceManager.Instance.introText.text);
	}

	[Fact]
	public void ControlChoiceIsStoredAndShowsSteeringForTouchOnly()
	{
		RaceScene.Build(2);
		RaceScene.Run(0.1f);
		var steer = GamePlayButtons.Instance.steerControl;
		RaceManager.Instance.SelectControl(1);
		// Touch (1) shows the steering control and goes on to the intro; tilt (0) hides it again.
		Assert.True(GameData.Control == 1 && steer.activeSelf && RaceManager.Instance.intro.activeSelf);
		RaceManager.Instance.SelectControl(0);
		Assert.True(GameData.Control == 0 && !steer.activeSelf);
	}

	[Theory, InlineData(0), InlineData(1)]
	public void DismissingTheIntroShowsTheControlsTutorialUntilSeen(int control)
	{
		RaceScene.Build(2);
		RaceScene.Run(0.1f);
		var race = RaceManager.Instance;
		race.SelectControl(control);
		race.HideIntro();
		// The banner string of the AdMob_Manager class above after LoadBanner(UpperCenter,
		// SMART_BANNER, …).
		Assert.Equal("loaded UpperCenter SMART_BANNER", AdMob_Manager.Instance.banner);
		Assert.True((control == 0 ? GamePlayButtons.Instance.tiltTutorial : GamePlayButtons.Instance.touchTutorial).activeSelf);
		RaceScene.Run(3);
		// While the tutorial is not marked seen, the race does not start even after three seconds.
		Assert.False(race.gameStarted);
		if (control == 0) GameData.TiltTutorialShown = true; else GameData.TouchTutorialShown = true;
		race.HideIntro();
		RaceScene.Run(3);
		Assert.True(race.gameStarted);
	}

	[Fact]
	public void RaceStartPlacesTheCarsCountsDownAndReleasesThem()
	{
		var race = Start(3);
		AiCar thief = AiCar.Instance;
		PlayerCar player = PlayerCar.Instance;
		var follow = SmoothFollow.Instance;
		Assert.Equal("robber3(Clone)", thief.gameObject.name);
		// Finds the player's start index by position; the thief must stand on the thief spot with
		// the same index.
		var start = race.playerPositions.FindIndex(p => p.position.Equals(player.transform.position));
		Assert.Equal(race.thiefPositions[start].position, thief.transform.position);
		Assert.True(MainAudio.Instance.audio.isPlaying);
		// 3 during the countdown, while the registered prefab still holds 20, as checked below.
		Assert.Equal(3, thief.carControl.maxSpeed);
		RaceScene.Run(0.02f);
		Assert.Same(thief.transform, follow.target);
		Assert.Equal(GameManager.Instance.forAI.farClipPlane, follow.camera.farClipPlane);
		var counts = new List<string>();
		// 140 frames of 0.02 s span the countdown; each timer text is recorded once, in the order
		// it first shows.
		for (var i = 0; i < 140; i++)
		{
			RaceScene.Run(0.02f);
			if (race.timerText.gameObject.activeSelf && !counts.Contains(race.timerText.text))
				counts.Add(race.timerText.text);
		}
		Assert.Equal(new[] { "3", "2", "1" }, counts);
		Assert.Equal(17.5f, thief.carControl.maxSpeed);
		Assert.Equal(player.carControl.motorMax, thief.carControl.motorMax);
		Assert.Same(player.transform, follow.target);
		Assert.Equal(GameManager.Instance.forPlayer[0].farClipPlane, follow.camera.farClipPlane);
		Assert.True(race.gameStarted && !thief.rigidbody.isKinematic && !player.rigidbody.isKinematic);
		Assert.Equal(20, ((GameObject)Resources.Load("robber3", typeof(GameObject))).GetComponent<AiCar>().carControl.maxSpeed);
		// A second StartTheGame puts time scale back to 1 and leaves the same thief in place.
		Time.timeScale = 0.5f;
		race.StartTheGame();
		Assert.Equal(1, Time.timeScale);
		Assert.Same(thief, AiCar.Instance);
	}

	[Fact]
	public void LevelOneHoldsTheThiefUntilItsIntroIsDismissed()
	{
		var race = Start(1);
		RaceScene.Run(2);
		var thief = AiCar.Instance.rigidbody;
		// This velocity is zeroed below while the thief is held, yet z is 9 again after
		// SetFirstLevelStart.
		thief.velocity = new Vector3(0, 0, 9);
		RaceScene.Run(1);
		Assert.True(thief.isKinematic && GamePlayButtons.Instance.firstLevelIntroText.activeSelf);
		thief.velocity = default;
		RaceScene.Run(1);
		Assert.False(race.gameStarted);
		race.SetFirstLevelStart();
		RaceScene.Run(0.1f);
		Assert.True(race.gameStarted && !thief.isKinematic && GameData.FirstLevelIntroShown);
		Assert.Equal(9, thief.velocity.z);
	}

	[Fact]
	public void LosingShowsWhyEndsTheRaceAndCountsEachLoss()
	{
		RaceScene.Play(4, 1, "caught");
		var buttons = GamePlayButtons.Instance;
		Assert.Equal("Gangsters got you!", buttons.gameOverText.text);
		Assert.True(buttons.gameoveeWindow.activeSelf && !buttons.gameUi.activeSelf);
		// Destroyed objects compare equal to null, so the camera, both cars and their Instances
		// are gone after the loss.
		Assert.True(Camera.main == null && AiCar.Instance == null && PlayerCar.Instance == null);
		Assert.False(MainAudio.Instance.audio.isPlaying);
		Assert.Equal("Level 4, Lost 1 Times", screens.Last());
		// A win reported after the loss must not bring up the won window.
		RaceManager.Instance.EndRace(true);
		RaceScene.Run(3);
		Assert.False(buttons.wonWindow.activeSelf);
		Host.LoadScene();
		// The loss counter outlives the scene change, so the second loss on level 4 logs 2.
		RaceScene.Play(4, 1, "escaped");
		Assert.Equal("The gangster got away!", GamePlayButtons.Instance.gameOverText.text);
		Assert.Equal("Level 4, Lost 2 Times", screens.Last());
	}

	[Fact]
	public void WinningShowsTheBurningThiefInSlowMotionThenTheWonWindow()
	{
		var race = Start(2);
		RaceScene.Run(3);
		var buttons = GamePlayButtons.Instance;
		race.EndRace(true);
		Assert.True(AiCar.Instance.fire.activeSelf && !PlayerCar.Instance.gameObject.activeSelf);
		Assert.Same(AiCar.Instance.transform, SmoothFollow.Instance.target);
		// Slow motion: the won window appears between 1.9 and 2.1 seconds of frames after EndRace.
		RaceScene.Run(1.9f);
		Assert.False(buttons.wonWindow.activeSelf);
		RaceScene.Run(0.2f);
		Assert.True(buttons.wonWindow.activeSelf && buttons.wonWindow.GetComponent<SetWindowImage>().won.activeSelf);
		// The first title is logged before the race; the win adds only the completion title.
		Assert.Equal(new[] { "Level 2 Complete" }, screens.Skip(1));
		Assert.Equal(2, GameData.UnlockedLevel);
		var car = GameManager.Instance.unlockableCars[1];
		Assert.True(buttons.carUnlocked.activeSelf && !car.locked);
		Assert.Equal(1, PlayerPrefs.GetInt(car.saveName, 0));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void UnlocksRiseOnlyFromTheNewestLevelAndCarsAtTheirThreshold()
	{
		PlayerPrefs.SetInt("PlayerCarIndex", 1);
		GameData.UnlockedLevel = 2;
		RaceScene.Play(2, 1, "win");
		// From 2, winning level 2 gives 3; winning level 1 then leaves it at 3, and winning level
		// 20 gives 4 and unlocks car 2.
		Assert.Equal(3, GameData.UnlockedLevel);
		Assert.True(GameManager.Instance.unlockableCars[2].locked);
		Host.LoadScene();
		RaceScene.Play(1, 1, "win");
		Assert.Equal(3, GameData.UnlockedLevel);
		Host.LoadScene();
		RaceScene.Play(20, 1, "win");
		Assert.Equal(4, GameData.UnlockedLevel);
		Assert.False(GameManager.Instance.unlockableCars[2].locked);
		var window = GamePlayButtons.Instance.wonWindow.GetComponent<SetWindowImage>();
		Assert.True(window.lastLevel.activeSelf && !window.won.activeSelf);
		Host.LoadScene();
		PlayerPrefs.SetInt("PlayerCarIndex", 9);
		// With PlayerCarIndex 9, the win still raises the level to 5 and shows the won window in
		// place of the game UI.
		RaceScene.Play(4, 1, "win");
		Assert.Equal(5, GameData.UnlockedLevel);
		Assert.True(GamePlayButtons.Instance.wonWindow.activeSelf && !GamePlayButtons.Instance.gameUi.activeSelf);
	}

	[Fact]
	public void CameraButtonSwitchesTheChaseAndLookAtViews()
	{
		Start(2);
		var camera = Camera.main.transform;
		var target = PlayerCar.Instance.transform;
		var follow = SmoothFollow.Instance;
		RaceScene.Run(10);
		// After ten seconds the chase view rests distance behind and height above the player, to
		// three decimal places.
		Assert.Equal(target.position.z - follow.distance, camera.position.z, 3);
		Assert.Equal(follow.height, camera.position.y, 3);
		target.position = new Vector3(target.position.x, 10, target.position.z);
		RaceScene.Run(0.02f);
		// The target rose by 10, yet in one frame the camera rises only 0.1 to 1, so its height
		// follows with damping.
		Assert.InRange(camera.position.y, follow.height + 0.1f, follow.height + 1);
		GamePlayButtons.Instance.Click("Camera");
		Assert.True(SmoothLookAt.Instance.enabled && !follow.enabled);
		var toThief = AiCar.Instance.transform.position - camera.position;
		var pitch = MathF.Atan2(toThief.y, toThief.z);
		RaceScene.Run(0.02f);
		// The thief lies below the camera, so pitch is negative; one frame after the switch the
		// view has turned at most a tenth of that pitch, and ten seconds later it points along it.
		Assert.InRange((camera.rotation * Vector3.forward).y, pitch / 10, 0);
		RaceScene.Run(10);
		Assert.Equal(MathF.Sin(pitch), (camera.rotation * Vector3.forward).y, 3);
		GamePlayButtons.Instance.Click("Camera");
		Assert.True(follow.enabled && !SmoothLookAt.Instance.enabled);
	}

	[Fact]
	public void FillBarColourFollowsItsBand()
	{
		var bar = new FillImage { image = new GameObject("bar").AddComponent<Image>(), good = new Color(0, 1, 0), middle = new Color(1, 1, 0), bad = new Color(1, 0, 0) };
		// 0.2 gives good, 0.5 middle and 0.9 bad.
		bar.fillAmount = 0.2f;
		Assert.Equal(bar.good, bar.image.color);
		bar.fillAmount = 0.5f;
		Assert.Equal(bar.middle, bar.image.color);
		bar.fillAmount = 0.9f;
		Assert.Equal(bar.bad, bar.image.color);
	}

	[Fact]
	public void LevelCountersAreSavedReportedAndLoadedAtTheGamesStart()
	{
		var level = new LevelForAnalytics(5);
		level.SetGameOverCount();
		level.SetRestartCount();
		RaceScene.Build(5);
		RaceScene.Run(0.1f);
		// The counters saved before the build were loaded at GameManager's start, so one more call
		// on each brings it to 2.
		level = GameTools.LevelsForAnalytics[5];
		level.SetGameOverCount();
		level.SetRestartCount();
		Assert.Equal(new[] { "Level 5, Lost 2 Times", "Level 5, Restarted 2 Times" }, screens.TakeLast(2));
	}

	[Fact]
	public void TheGameManagerOutlivesScenesAndLoadsCarUnlocks()
	{
		RaceScene.Build(2);
		var game = GameManager.Instance;
		// Set after Build but before the first frame, so GameManager.Start, which runs in that
		// frame, reads it.
		PlayerPrefs.SetInt(game.unlockableCars[1].saveName, 1);
		RaceScene.Run(0.1f);
		Assert.False(game.unlockableCars[1].locked);
		Host.LoadScene();
		RaceScene.Build(2);
		Assert.Same(game, GameManager.Instance);
	}

	[Fact]
	public void CarPaintCanvasCameraSplinePathAndLog()
	{
		var car = new GameObject("car").AddComponent<ViewCar>();
		car.bodyMaterial = new Material();
		car.textures = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		car.SetTexture(1);
		Assert.Same(car.textures[1], car.bodyMaterial.mainTexture);
		var camera = new GameObject("camera").AddComponent<Camera>();
		var canvas = new GameObject("canvas").AddComponent<Canvas>();
		canvas.gameObject.AddComponent<SetCanvasCamera>();
		// After one frame the canvas holds the scene's camera, set through SetCanvasCamera.
		Host.Frame();
		Assert.Same(camera, canvas.worldCamera);
		Assert.NotNull(new GameObject("path").AddComponent<Spline>().path);
		var console = Console.Out;
		var output = new StringWriter();
		// Captures the console to check that GameTools.Log writes the message unchanged.
		Console.SetOut(output);
		GameTools.Log("logged");
		Console.SetOut(console);
		Assert.Equal("logged", output.ToString().Trim());
	}
}
