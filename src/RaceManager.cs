/*
 * Drives one race level from intro to result, using the static Instance singletons of other
 * managers to share state. Start either shows the control picker on a first run (SelectControl
 * then opens the intro) or opens the intro at once. HideIntro shows a tutorial or calls
 * StartTheGame, whose Prepare coroutine spawns both cars, runs a countdown and, on level 1, holds
 * the AI car until SetFirstLevelStart is called. EndRace is guarded to run once and leads either
 * to GameOver or to the slow-motion TheEnd coroutine and then Win.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RaceManager : MonoBehaviour
{
	//Required for Intro Message
	public GameObject intro;
	public GameObject introButton;
	public Text introText;
	public Text timerText;

	[HideInInspector] public bool gameStarted;
    /// <summary>
    /// showingAd is set true while the intro is shown and after the race ends, and false in
    /// HideIntro; loadAd is set true in EndRace.
    /// </summary>
    public bool showingAd, loadAd;
    public List<GameObject> playerCars;
	/// <summary>
	/// Indexed with the same _posIndex as playerPositions, so it needs at least as many entries as
	/// that list.
	/// </summary>
	public List<Transform> thiefPositions;
	public List<Transform> playerPositions;
	/// <summary>
	/// Static, but Start replaces it with a new empty list for each race.
	/// </summary>
	static List<int> generatedThiefCars;
	public static RaceManager Instance;

	int _posIndex;

	//This is used to show intro text before level 1.
	public bool firstLevelIntroShown;

	/// <summary>
	/// Set by the first EndRace call so that later calls only stop the AI shooting.
	/// </summary>
	bool _raceEnded;

	/// <summary>
	/// Selects a random position from the set of cars.
	/// </summary>
	void Awake()
	{
		Instance = this;
		// The int overload of Random.Range excludes its maximum: with 4 player positions the index
		// is 0 to 3.
		_posIndex = Random.Range(0, playerPositions.Count);
		GameTools.Log("Position Index Is: " + _posIndex);
	}


	/// <summary>
	/// Select if game should be controlled by Tilt or Touch. 1 Touch 0 Tilt.
	/// Show the intro message.
	/// </summary>
	public void SelectControl(int controlIndex)
	{
		//1 Touch 0 Tilt
		GameData.Control = controlIndex;
		// The steering control is shown only for touch (1) and hidden for tilt (0).
		GamePlayButtons.Instance.steerControl.SetActive(controlIndex == 1);

		GameTools.Log("Current Level Index " + GameManager.Instance.currentLevelIndex);

        StartCoroutine(ShowIntroMessage());
	}


	void Start()
	{
		// On a first run the preference is written and the control picker is shown; the intro then
		// comes from SelectControl, not from here.
		if (GameData.FirstTime)
		{
			PlayerPrefs.SetInt(GameData.FIrstTime, 1);
			GamePlayButtons.Instance.selectControl.SetActive(true);
		}
		else
		{
			StartCoroutine(ShowIntroMessage());
		}

		generatedThiefCars = new List<int>();
		GoogleAnalytics.Instance.LogScreen("User Is Driving Car Number " + GameData.PlayerCarIndex);

		//This is used to show intro text before level 1.
		firstLevelIntroShown = GameManager.Instance.currentLevelIndex != 1;
	}

    IEnumerator ShowIntroMessage()
	{
		intro.SetActive(true);
		Time.timeScale = 1;
        showingAd = true;


        // Levels are 1-based, so level 1 reads IntroMessages[0].
        introText.text = GameManager.Instance.IntroMessages[GameManager.Instance.currentLevelIndex - 1];
		introButton.SetActive(true);



        AdMob_Manager.Instance.ShowBanner(false);

        // Everything above runs as soon as the coroutine starts; this single yield only ends it
        // after one frame.
        yield return null;
	}

	void InstantiateCars()
	{
		// The thief car is spawned before the player car, and both use the same position slot.
		InstantiateThiefsCar();
		Instantiate(playerCars[GameData.PlayerCarIndex], playerPositions[_posIndex].position, playerPositions[_posIndex].rotation);
		MainAudio.Instance.Play();
	}

	public void HideIntro()
	{
		showingAd = false;
		AdMob_Manager.Instance.DestroyBanner();
		AdMob_Manager.Instance.LoadBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER, false);
		intro.SetActive(false);
		GameTools.Log("HideIntro");
		// When the tutorial for the chosen control has not been shown, it returns without starting
		// the race.
		if (GameData.Control == 0)
		{
			//Tilt Control
			if (!GameData.TiltTutorialShown)
			{
				GamePlayButtons.Instance.tiltTutorial.SetActive(true);
				return;
			}
		}
		else
		{
			//Touch Control
			if (!GameData.TouchTutorialShown)
			{
				GamePlayButtons.Instance.touchTutorial.SetActive(true);
				return;
			}
		}
		StartTheGame();
	}

	public void StartTheGame()
	{
		// Only the first call runs Prepare; once gameStarted is set, a call only sets the time
		// scale back to 1.
		if (!gameStarted)
		{
			StartCoroutine("Prepare");
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	IEnumerator Prepare()
	{
		GameTools.Log("Prepare");

		InstantiateCars();
		SmoothFollow.Instance.enabled = true;
		// The AI car gets a head start capped at speed 3 for 1.5 s, then a cap 2.5 below the
		// player's: a player maxSpeed of 20 gives 17.5.
		AiCar.Instance.rigidbody.isKinematic = false;
		AiCar.Instance.carControl.maxSpeed = 3;
		yield return new WaitForSeconds(1.5f);
		AiCar.Instance.carControl.maxSpeed = PlayerCar.Instance.carControl.maxSpeed - 2.5f;
		AiCar.Instance.carControl.motorMax = PlayerCar.Instance.carControl.motorMax;
		SmoothFollow.Instance.target = PlayerCar.Instance.transform;
		// The camera moves from the AI car to the player with the first player camera settings.
		SmoothFollow.Instance.Set(GameManager.Instance.forPlayer[0]);

		SmoothFollow.Instance.arrow.SetActive(true);
		timerText.gameObject.SetActive(true);
		var counter = 3;


		// Shows 3, 2, 1 with 0.4 s between each, about 1.2 s of scaled time.
		while (counter >= 1)
		{
			timerText.text = counter.ToString();
			counter--;
			yield return new WaitForSeconds(.4f);

		}
		timerText.gameObject.SetActive(false);
		// The AI velocity is saved before the body is frozen, so the car resumes at the same speed
		// after the wait below.
		var carVelocity = AiCar.Instance.rigidbody.velocity;
		AiCar.Instance.rigidbody.isKinematic = true;

		GamePlayButtons.Instance.firstLevelIntroText.SetActive(!firstLevelIntroShown);

		// Polls each frame until SetFirstLevelStart sets the flag; Start sets it true for every
		// level except 1, so the loop is skipped there.
		while (!firstLevelIntroShown)
		{
			yield return null;
		}

		AiCar.Instance.rigidbody.isKinematic = false;
		AiCar.Instance.rigidbody.velocity = carVelocity;


		GameTools.Log("Enabling RigidBodies");
		// The player car's physics is switched on only after the countdown and any first-level
		// wait.
		PlayerCar.Instance.rigidbody.isKinematic = false;

		gameStarted = true;
	}

	//This is used to show intro text before level 1.
	public void SetFirstLevelStart()
	{
		// Ends the wait loop in Prepare and also stores the flag in GameData.
		firstLevelIntroShown = true;
		GameData.FirstLevelIntroShown = true;
		GamePlayButtons.Instance.firstLevelIntroText.SetActive(false);
	}

	public void EndRace(bool won, bool playerLife = false)
	{
		// Called before the guard, so every call stops the AI shooting, even after the race has
		// ended.
		AiCar.Instance.EndShoting();
		if (_raceEnded)
			return;

		_raceEnded = true;
        showingAd = true;
        loadAd = true;
		if (!won)
		{
			// On a loss the camera and both cars go at once; playerLife only picks the game-over
			// message.
			Camera.main.gameObject.SetActive(false);
			Destroy(PlayerCar.Instance.gameObject);
			Destroy(AiCar.Instance.gameObject);
			MainAudio.Instance.Stop();
			GameOver(playerLife);
		}
		else
		{

			StartCoroutine(TheEnd(won));
		}
	}

	IEnumerator TheEnd(bool won)
	{
		// Half-speed slow motion: WaitForSeconds(1) below uses scaled time and so lasts about 2
		// real seconds.
		Time.timeScale = 0.5f;
		
		// Sends a "Camera" click when the follow camera is off, before it is set up to circle the
		// AI car.
		if (!SmoothFollow.Instance.enabled)
			GamePlayButtons.Instance.Click("Camera");
		SmoothFollow.Instance.distance = 10;
		SmoothFollow.Instance.height = 5;
		SmoothFollow.Instance.rotate = true;
		SmoothFollow.Instance.target = AiCar.Instance.transform;
		AiCar.Instance.fire.SetActive(true);
		AiCar.Instance.rigidbody.isKinematic = true;
		AiCar.Instance.carControl.enabled = false;
		PlayerCar.Instance.gameObject.SetActive(false);
		yield return new WaitForSeconds(1);


		// Camera.main is null when no enabled camera is tagged MainCamera, and the empty catch
		// swallows the resulting exception.
		try
		{
			Camera.main.gameObject.SetActive(false);
		}
		catch
		{
		}

		Destroy(PlayerCar.Instance.gameObject);
		Destroy(AiCar.Instance.gameObject);

		MainAudio.Instance.Stop();
		Win();
		// Restores normal time after the slow motion and disables this component.
		Time.timeScale = 1;
		enabled = false;
	}

	void GameOver(bool playerLife)
	{

		if (playerLife)
		{
			GamePlayButtons.Instance.gameOverText.text = "Gangsters got you!";
		}
		else
		{
			GamePlayButtons.Instance.gameOverText.text = "The gangster got away!";
		}

		AdMob_Manager.Instance.ShowBanner(false);
		GamePlayButtons.Instance.gameoveeWindow.SetActive(true);

		// The entry is read, updated and written back, so the change is kept even if it is a value
		// type.
		var level = GameTools.LevelsForAnalytics[GameManager.Instance.currentLevelIndex];
		level.SetGameOverCount();
		GameTools.LevelsForAnalytics[GameManager.Instance.currentLevelIndex] = level;

		GamePlayButtons.Instance.gameUi.SetActive(false);

		enabled = false;

	}

	void Win()
	{
		AdMob_Manager.Instance.ShowBanner(false);
		GamePlayButtons.Instance.wonWindow.SetActive(true);
		GoogleAnalytics.Instance.LogScreen("Level " +GameManager.Instance.currentLevelIndex + " Complete");

		// UnlockedLevel rises only when the highest unlocked level (or beyond) is won, so
		// replaying an earlier level unlocks nothing.
		if (GameManager.Instance.currentLevelIndex >= GameData.UnlockedLevel)
		{
			// Example: driving car 1 and reaching UnlockedLevel 4 gives (1 + 1) * 2 = 4 <= 4, so
			// car 2 is unlocked if it is still locked.
			GameData.UnlockedLevel++;

			//Enough levels unlocked to unlock next car
			//((currentCarIndex + 1) * 2 = level needed)
			//(0 + 1) * 2 = 2 -->This is the level needed to unlock the car at index 1
			if (GameData.PlayerCarIndex + 1 < GameManager.Instance.unlockableCars.Length && GameManager.Instance.unlockableCars[GameData.PlayerCarIndex + 1].locked && (((GameData.PlayerCarIndex + 1) * 2) <= GameData.UnlockedLevel))
			{
				GamePlayButtons.Instance.carUnlocked.SetActive(true);
				GameManager.Instance.unlockableCars[GameData.PlayerCarIndex + 1].locked = false;
				// The unlock is saved under the car's own saveName key with the value 1.
				PlayerPrefs.SetInt(GameManager.Instance.unlockableCars[GameData.PlayerCarIndex + 1].saveName, 1);
            }
		}


		GamePlayButtons.Instance.gameUi.SetActive(false);
	}

    void InstantiateThiefsCar()
    {
        // The thief prefab is loaded by level number: level 3 loads "robber3" from Resources.
        Instantiate(Resources.Load("robber" + GameManager.Instance.currentLevelIndex, typeof(GameObject)),
			thiefPositions[_posIndex].position, thiefPositions[_posIndex].rotation);
	}



}
