// Stand-in for the ad plug-in's manager: keeps the banner's state and prints each call; serves no ads.
using System;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public class AdMob_Manager
{
	public static readonly AdMob_Manager Instance = new AdMob_Manager();
	public string banner = "none";

	void Set(string state, string call)
	{
		banner = state;
		Console.WriteLine("[ads] " + call);
	}

	public void ShowBanner(bool flag) => Set("shown", "ShowBanner(" + flag + ")");
	public void DestroyBanner() => Set("none", "DestroyBanner()");
	public void LoadBanner(TextAnchor position, GADBannerSize size, bool flag) => Set("loaded " + position + " " + size, "LoadBanner(" + position + ", " + size + ", " + flag + ")");
}
