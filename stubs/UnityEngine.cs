// Stand-in for the Unity engine (4.6's API), not the engine: only the members that src/ and the example
// call. No renderer, physics or sound. Objects, messages, coroutines, time, prefs and resources behave as
// Unity runs them; Host is the engine's own side, for the example and the tests.
#pragma warning disable 660, 661
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		internal Object Clone() => (Object)MemberwiseClone();

		/// <summary>
		/// Copies the object's GameObject with its components and children; references inside the copy
		/// point into the copy. The copy wakes.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var source = (original as Component)?.gameObject ?? (GameObject)original;
			var copy = source.Copy(map);
			copy.name += "(Clone)";
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out var own))
							f.SetValue(c, own);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map)
				if (pair.Key is GameObject g && (g == source || g.active))
					((GameObject)pair.Value).SetActive(true);
			return map[original];
		}

		// The stand-in destroys at once; the object leaves the scene and gets no more calls.
		public static void Destroy(Object obj) => DestroyImmediate(obj);

		/// <summary>
		/// Sends no OnDisable or OnDestroy, unlike Unity.
		/// </summary>
		public static void DestroyImmediate(Object obj)
		{
			if (obj is GameObject g)
			{
				foreach (var child in g.transform.children)
					DestroyImmediate(child.gameObject);
				g.components.ForEach(c => c.destroyed = true);
				Host.scene.Remove(g);
			}
			else
				((Component)obj).gameObject.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		/// <summary>
		/// A Component argument throws InvalidCastException here, unlike Unity, which keeps that
		/// component's GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, persistent;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Host.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;

		/// <summary>
		/// Wakes only this object's own components, whatever its parent's state, and deactivating
		/// sends no OnDisable; Unity also wakes active children and waits for the whole hierarchy
		/// to be active.
		/// </summary>
		public void SetActive(bool value)
		{
			var wake = value && !active;
			active = value;
			if (wake)
				components.ToList().ForEach(Host.Wake);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (active)
				Host.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault(c => !c.destroyed);

		internal GameObject Copy(Dictionary<Object, Object> map)
		{
			var g = (GameObject)Clone();
			map[this] = g;
			g.active = false;
			g.components = components.Select(c =>
			{
				var own = (Component)c.Clone();
				own.gameObject = g;
				return (Component)(map[c] = own);
			}).ToList();
			g.transform.children = transform.children.Select(t => t.gameObject.Copy(map).transform).ToList();
			Host.scene.Add(g);
			return g;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started;

		public bool enabled
		{
			get => _enabled;
			// Only turning on sends a message; turning off sends no OnDisable, unlike Unity.
			set
			{
				var on = value && !_enabled;
				_enabled = value;
				if (on && awoken && gameObject.active)
					Send("OnEnable");
			}
		}

		// Unity's messages are private methods, also in a base class.
		internal object Send(string message)
		{
			for (var t = GetType(); t != typeof(Behaviour); t = t.BaseType)
			{
				var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
					return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			return null;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) => Host.Start(this, routine);
		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Send(methodName));
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.Euler(0, 0, 0);
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => _parent;
			// Setting null throws here, unlike Unity, where it unparents, and the old parent keeps
			// this transform in its children.
			set { _parent = value; value.children.Add(this); }
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		public void LookAt(Transform target) => LookAt(target.position);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	// Left-handed, y up, degrees; Euler angles turn about z, then x, then y.
	public struct Quaternion
	{
		N.Quaternion q;
		Quaternion(N.Quaternion q) { this.q = q; }
		const float Rad = MathF.PI / 180;

		public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));
		public static Quaternion LookRotation(Vector3 forward) =>
			Euler(-MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)) / Rad, MathF.Atan2(forward.x, forward.z) / Rad, 0);
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			var v = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.q);
			return new Vector3(v.X, v.Y, v.Z);
		}

		public Vector3 eulerAngles => new Vector3(
			Degrees(MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1))),
			Degrees(MathF.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y))),
			Degrees(MathF.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z))));

		static float Degrees(float radians) => (radians / Rad + 360) % 360;
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

		public static float LerpAngle(float a, float b, float t)
		{
			var delta = ((b - a) % 360 + 360) % 360;
			return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		internal static float time;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		// There is no renderer to draw on.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// Kept in a file beside the program, so that values last between runs, as on a device.
	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		internal static readonly Dictionary<string, int> values = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			// Each SetInt writes the file at once; Unity writes only on PlayerPrefs.Save or on
			// quitting.
			Save();
		}

		internal static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>
		/// Finds only assets given to Host.Register; Unity searches the project's Resources
		/// folders.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) => assets.TryGetValue(path, out var o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Camera.main ignores tags here; Unity returns the first enabled camera tagged MainCamera.
	/// </summary>
	public class Camera : Behaviour
	{
		public float farClipPlane = 1000;
		// The first enabled camera on an active object.
		public static Camera main => Host.Active<Camera>().FirstOrDefault(c => c.enabled);
	}

	public class Canvas : Behaviour { public Camera worldCamera; }

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Material : Object { public Texture2D mainTexture; }
	public class Texture2D : Object { public Texture2D(int width, int height) { } }
	public enum TextAnchor { UpperCenter }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

	/// <summary>
	/// The host's side: runs frames, loads scenes, registers Resources assets, starts fresh.
	/// </summary>
	public static class Host
	{
		public const float FrameTime = 0.02f;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static int frame;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
		}

		// Awake when the object is first active, OnEnable on each activation while enabled.
		internal static void Wake(Component c)
		{
			if (!(c is Behaviour b) || b.destroyed)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				b.Send("Awake");
			}
			if (!b.destroyed && b.enabled)
				b.Send("OnEnable");
		}

		internal static void Start(MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Routine { owner = owner, body = body };
			if (Step(routine))
				routines.Add(routine);
		}

		static bool Step(Routine routine)
		{
			if (!routine.body.MoveNext())
				return false;
			routine.frame = frame;
			routine.until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			return true;
		}

		internal static IEnumerable<T> Active<T>() => scene.Where(g => g.active).SelectMany(g => g.components).OfType<T>();

		static bool Running(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.active;

		static void Begin(Behaviour b)
		{
			if (Running(b) && !b.started)
			{
				b.started = true;
				b.Send("Start");
			}
		}

		/// <summary>
		/// One frame: Start for new scripts, then coroutines, then LateUpdate.
		/// </summary>
		public static void Frame()
		{
			frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			var behaviours = Active<Behaviour>().ToList();
			behaviours.ForEach(Begin);
			foreach (var r in routines.ToList())
				if (r.owner.destroyed || !r.owner.gameObject.active || r.frame < frame && Time.time >= r.until && !Step(r))
					routines.Remove(r);
			foreach (var b in behaviours)
			{
				Begin(b);
				if (Running(b))
					b.Send("LateUpdate");
			}
		}

		// A new scene: every object but those kept by DontDestroyOnLoad leaves.
		public static void LoadScene() => scene.Where(g => !g.persistent).ToList().ForEach(Object.DestroyImmediate);

		// A fresh install: an empty scene, empty prefs, normal time.
		public static void Fresh()
		{
			scene.ToList().ForEach(Object.DestroyImmediate);
			PlayerPrefs.values.Clear();
			PlayerPrefs.Save();
			Time.timeScale = 1;
		}

		public static void Register(string path, Object asset) => Resources.assets[path] = asset;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text; }

	public class Image : Behaviour
	{
		public float fillAmount;
		public Color color;
	}
}
