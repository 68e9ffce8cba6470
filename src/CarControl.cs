using UnityEngine;

/// <summary>
/// A car's limits; RaceManager sets them when the race starts.
/// </summary>
public class CarControl : MonoBehaviour
{
	public float maxSpeed, motorMax;
}
