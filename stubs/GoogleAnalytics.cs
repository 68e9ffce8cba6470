// Stand-in for the analytics plug-in: keeps the screens logged, in order, and prints each; sends nothing.
using System;
using System.Collections.Generic;

public class GoogleAnalytics
{
	public static readonly GoogleAnalytics Instance = new GoogleAnalytics();
	public readonly List<string> screens = new List<string>();

	public void LogScreen(string title)
	{
		screens.Add(title);
		Console.WriteLine("[analytics] " + title);
	}
}
