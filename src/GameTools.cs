/*
 * Keeps per-level lose and restart counters in PlayerPrefs and reports each increment to the log
 * and to Google Analytics; it also provides an image that recolours itself by fill amount, plus
 * shared static flags and debug wrappers. GameTools.LoadAnalyticsLevels should run before any
 * counter is incremented, or counts restart at zero and overwrite the saved values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[Serializable]
public class FillImage {
	public Image image;
	public Color good, middle, bad;
	public float fillAmount {
		get { return image.fillAmount; }
		set { 
			image.fillAmount = value;
			// Colour follows the new value, e.g. 0.5 picks middle and 0.8 picks bad.
			if(value < 0.3f) image.color = good;
			else if(value > 0.3f && value < 0.65f)image.color = middle;
			else image.color = bad;
		}
	}
}

public struct LevelForAnalytics{
	public int Number;
	private int _loseCount, _restartCount;
	private string _loseCountSaveName, _restartCountSaveName;

	public LevelForAnalytics(int number){
		_loseCount = 0;
		_restartCount = 0;
		Number = number;
		// Each level gets its own PlayerPrefs keys: the level number followed by a fixed suffix
		// per counter.
		_loseCountSaveName = number + "kel;&s";
		_restartCountSaveName = number + "gh65%$";
	}

	public void Load(){
		_loseCount = PlayerPrefs.GetInt(_loseCountSaveName, 0);
		_restartCount = PlayerPrefs.GetInt(_restartCountSaveName, 0);
	}

	public void SetGameOverCount(){
		// This is a struct, so the increment stays in the copy it is called on, while PlayerPrefs
		// receives the new total.
		_loseCount++;
		PlayerPrefs.SetInt(_loseCountSaveName, _loseCount);
		GameTools.Log("Level " + Number + ", Lost " + _loseCount + " Times");
		GoogleAnalytics.Instance.LogScreen("Level " + Number + ", Lost " + _loseCount + " Times");
	}

	public void SetRestartCount(){
		_restartCount++;
		PlayerPrefs.SetInt(_restartCountSaveName, _restartCount);
		GameTools.Log("Level " + Number + ", Restarted " + _restartCount + " Times");
		GoogleAnalytics.Instance.LogScreen("Level " + Number + ", Restarted " + _restartCount + " Times");
	}
}

public class GameTools{

	public static bool paused;
	public static bool garage;

	public static Dictionary<int, LevelForAnalytics> LevelsForAnalytics = new Dictionary<int, LevelForAnalytics>{
		{ 1, new LevelForAnalytics(1)},
		{ 2, new LevelForAnalytics(2)},
		{ 3, new LevelForAnalytics(3)},
		{ 4, new LevelForAnalytics(4)},
		{ 5, new LevelForAnalytics(5)},
		{ 6, new LevelForAnalytics(6)},
		{ 7, new LevelForAnalytics(7)},
		{ 8, new LevelForAnalytics(8)},
		{ 9, new LevelForAnalytics(9)},
		{ 10, new LevelForAnalytics(10)},
		{ 11, new LevelForAnalytics(11)},
		{ 12, new LevelForAnalytics(12)},
		{ 13, new LevelForAnalytics(13)},
		{ 14, new LevelForAnalytics(14)},
		{ 15, new LevelForAnalytics(15)},
		{ 16, new LevelForAnalytics(16)},
		{ 17, new LevelForAnalytics(17)},
		{ 18, new LevelForAnalytics(18)},
		{ 19, new LevelForAnalytics(19)},
		{ 20, new LevelForAnalytics(20)},
	};

	public static void LoadAnalyticsLevels(){
		// The keys are copied to a list because assigning entries while enumerating the live Keys
		// collection invalidates the enumerator.
		foreach (var key in new List<int>(LevelsForAnalytics.Keys)) {
			var level = LevelsForAnalytics[key];
			// The indexer returns a copy of the struct, so the loaded copy must be stored back.
			level.Load();
			LevelsForAnalytics[key] = level;
		}
	}

	public static void Log (object message)
	{
		Debug.Log (message);
	}

	public static void DrawLine (Vector3 start, Vector3 end, Color color)
	{
		Debug.DrawLine (start, end, color);
	}

}
