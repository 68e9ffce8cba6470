/*
 * Holds a car's CarControl; the latest PlayerCar to wake becomes Instance.
 */
using UnityEngine;

public class PlayerCar : MonoBehaviour
{
	public CarControl carControl;
	public static PlayerCar Instance;

	void Awake()
	{
		Instance = this;
	}
}
