using UnityEngine;

/// <summary>
/// The thief's car; the copy of the level's robber prefab becomes the Instance.
/// </summary>
public class AiCar : MonoBehaviour
{
	public CarControl carControl;
	// The burning car, shown on a win.
	public GameObject fire;
	// The gangsters' gunfire, active from spawn.
	public GameObject gunFire;
	public static AiCar Instance;

	void Awake()
	{
		Instance = this;
	}

	public void EndShoting()
	{
		gunFire.SetActive(false);
	}
}
