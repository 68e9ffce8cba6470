/*
 * Keeps one instance per type T: a later duplicate destroys its own GameObject in Awake, and the
 * first one survives scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static Singleton<T> _instance = null;
	public static T Instance { get { return _instance.GetComponent<T>(); } }
	
	void Awake ()
	{
		if (_instance != null && _instance != this)
		{
			DestroyImmediate (gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad (gameObject);
	}
}
