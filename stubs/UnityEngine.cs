// Stand-in for the Unity engine, which is not rebuilt here: only the parts that the game's
// scripts and the example call, and the host's loop (Host) that runs a scene's lifecycle and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		/// <summary>
		/// This only tests for null; Unity also counts a destroyed object as false.
		/// </summary>
		public static implicit operator bool(Object o) { return o != null; }
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		readonly List<Component> components = new List<Component>();
		public string tag;
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			all.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (activeSelf) c.Enable();
			return c;
		}

		/// <summary>
		/// Only added components are searched, so asking for Transform gives null here, while Unity
		/// returns the object's Transform.
		/// </summary>
		public T GetComponent<T>() where T : Component
		{
			foreach (var c in components) if (c is T t) return t;
			return null;
		}

		// Like the engine: flags the whole hierarchy first, then runs Awake/OnEnable or OnDisable.
		public void SetActiveRecursively(bool state)
		{
			var changed = new List<GameObject>();
			Mark(state, changed);
			foreach (var go in changed)
			{
				if (!state) Host.routines.RemoveAll(r => r.owner.gameObject == go);
				foreach (var c in go.components.ToArray())
					if (state) c.Enable(); else c.Call("OnDisable");
			}
		}

		void Mark(bool state, List<GameObject> changed)
		{
			if (activeSelf != state) { activeSelf = state; changed.Add(this); }
			foreach (var child in transform.children) child.gameObject.Mark(state, changed);
		}

		/// <summary>
		/// A method name no component has is ignored silently; Unity's SendMessage by default logs
		/// an error when there is no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var c in components.ToArray()) c.Call(methodName, value);
		}

		public static GameObject Find(string name) { return all.Find(g => g.activeSelf && g.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return all.Find(g => g.activeSelf && g.tag == tag); }

		internal void Update()
		{
			foreach (var c in components.ToArray()) if (activeSelf && !(c is Behaviour b && !b.enabled)) c.Call("Update");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		bool awoken;

		internal void Enable()
		{
			if (!awoken) { awoken = true; Call("Awake"); }
			Call("OnEnable");
		}

		// Reaches a method by its name, private ones too, as the engine does.
		internal void Call(string method, object value = null)
		{
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Host.Routine { owner = this, body = routine };
			Host.routines.Add(r);
			Host.Step(r);
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent
		{
			get { return _parent; }
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public override string ToString() { return $"({x}, {y}, {z})"; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int pixelWidth, pixelHeight;
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
	}

	public class TextMesh : Component { public string text; }
	public class Renderer : Component { public bool enabled = true; }
	/// <summary>
	/// No sound is played; the call only logs.
	/// </summary>
	public class AudioSource : Behaviour { public void Play() { Debug.Log(gameObject.name + " plays"); } }

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Debug { public static void Log(object message) { Console.WriteLine(message); } }

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static int GetInt(string key) { return values.TryGetValue(key, out var v) ? (int)v : 0; }
		public static float GetFloat(string key) { return values.TryGetValue(key, out var v) ? (float)v : 0; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		/// <summary>
		/// Nothing is written to disk; values last only in memory until Host.Reset.
		/// </summary>
		public static void Save() { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	// The host's part: frames, with Update and the coroutines, and a fresh start for tests.
	public static class Host
	{
		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float at; }
		internal static readonly List<Routine> routines = new List<Routine>();
		static float time;

		internal static void Step(Routine r)
		{
			if (!r.body.MoveNext()) { routines.Remove(r); return; }
			r.at = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
		}

		public static void Frame(float seconds)
		{
			time += seconds;
			foreach (var go in GameObject.all.ToArray()) go.Update();
			foreach (var r in routines.ToArray()) if (r.at <= time && routines.Contains(r)) Step(r);
		}

		public static void Reset()
		{
			foreach (var go in GameObject.all.ToArray()) go.SetActiveRecursively(false);
			GameObject.all.Clear();
			routines.Clear();
			PlayerPrefs.values.Clear();
			time = 0;
		}
	}
}

namespace UnityEngine.UI
{
	class Graphic { }
}
