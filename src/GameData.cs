/*
 * Exposes PlayerPrefs keys as static properties for settings, flags and level progress; each
 * getter falls back to a default when its key is missing.
 */
using UnityEngine;

/// <summary>
/// Every value is kept in PlayerPrefs, so it lasts between sessions.
/// </summary>
public static class GameData
{
	public const string FIrstTime = "FIrstTime";

	//1 Touch 0 Tilt
	public static int Control
	{
		get { return PlayerPrefs.GetInt("Control", 0); }
		set { PlayerPrefs.SetInt("Control", value); }
	}

	// RaceManager.Start writes 1 under FIrstTime on the first launch.
	public static bool FirstTime
	{
		// Any stored value but 1, including the default 0 for a missing key, counts as a first
		// launch.
		get { return PlayerPrefs.GetInt(FIrstTime, 0) != 1; }
	}

	public static int PlayerCarIndex
	{
		get { return PlayerPrefs.GetInt("PlayerCarIndex", 0); }
	}

	public static bool TiltTutorialShown
	{
		// Flags are stored as 1 or 0, and only exactly 1 reads as true.
		get { return PlayerPrefs.GetInt("TiltTutorialShown", 0) == 1; }
		set { PlayerPrefs.SetInt("TiltTutorialShown", value ? 1 : 0); }
	}

	public static bool TouchTutorialShown
	{
		get { return PlayerPrefs.GetInt("TouchTutorialShown", 0) == 1; }
		set { PlayerPrefs.SetInt("TouchTutorialShown", value ? 1 : 0); }
	}

	public static bool FirstLevelIntroShown
	{
		get { return PlayerPrefs.GetInt("FirstLevelIntroShown", 0) == 1; }
		set { PlayerPrefs.SetInt("FirstLevelIntroShown", value ? 1 : 0); }
	}

	public static int UnlockedLevel
	{
		// The default of 1 leaves level 1 open before anything is saved.
		get { return PlayerPrefs.GetInt("UnlockedLevel", 1); }
		set { PlayerPrefs.SetInt("UnlockedLevel", value); }
	}
}
