using UnityEngine;
using System;

[Serializable]
public class CamDetails
{
	public float distance, height, farClipPlane;
}

[Serializable]
public class UnlockableCar
{
	public bool locked;
	public string saveName;
}

/// <summary>
/// Outlives the race scene; Singleton's Awake keeps the first copy.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	// Levels are 1-based.
	public int currentLevelIndex = 1;
	public string[] IntroMessages;
	public CamDetails[] forPlayer;
	public CamDetails forAI;
	public UnlockableCar[] unlockableCars;

	/// <summary>
	/// Loads what the game saves: the level counters and each car unlocked by RaceManager.Win.
	/// </summary>
	void Start()
	{
		GameTools.LoadAnalyticsLevels();
		foreach (var car in unlockableCars)
		{
			if (PlayerPrefs.GetInt(car.saveName, 0) == 1)
				car.locked = false;
		}
	}
}
