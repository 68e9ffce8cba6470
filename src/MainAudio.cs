using UnityEngine;

/// <summary>
/// Plays the race music.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MainAudio : MonoBehaviour
{
	public static MainAudio Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Play()
	{
		audio.Play();
	}

	public void Stop()
	{
		audio.Stop();
	}
}
