/*
 * Holds a list of path transforms with drawing and duplication settings; it runs in the editor as
 * well, and Awake only ensures path is a non-null list.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]

public class Spline : MonoBehaviour
{
	public List<Transform> path;
	public bool Duplicate;
	public bool Add;
	public Vector3 RotationDelta;
	public Color RayColor = Color.white;
	public Color SphereColor = Color.white;
	public float DuplicationDelta = 3.0f;
	[HideInInspector]
	public int Current;
	public float PosDelta = 3.0f;

	void Awake()
	{
		if (path == null || path.Count == 0)
		{
			path = new List<Transform>();
		}
	}

}
