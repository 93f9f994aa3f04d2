// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Audio and
// UnityEngine.Advertisements), not a rebuild: only the members that src/ and the example call. It
// keeps a plain registry of scene objects, runs Awake, Start, Update and coroutines once a call of
// Engine.Frame, keeps PlayerPrefs in a text file and loads the scenes that the host registers. No
// renderer, no physics, no input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the stand-in: the scene builders, the frame call and what Quit and
	/// OpenURL report.
	/// </summary>
	public static class Engine {

		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> ();
		public static readonly List<GameObject> Objects = new List<GameObject> ();
		public static bool QuitCalled;
		public static string OpenedURL;
		internal static string pendingLevel;
		internal static double clock;
		internal static readonly List<Routine> routines = new List<Routine> ();

		/// <summary>
		/// Destroys every object of the current scene and builds the named one at once.
		/// </summary>
		public static void Load (string name)
		{
			foreach (GameObject o in Objects.ToArray ())
				Object.Destroy (o);
			routines.Clear ();
			Application.loadedLevelName = name;
			Scenes [name] ();
		}

		/// <summary>
		/// One frame of the given length: Awake, then Start, then Update on the behaviours of active
		/// objects, then the coroutines that are due, then the level that LoadLevel asked for.
		/// </summary>
		public static void Frame (float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			clock += Time.deltaTime;
			MonoBehaviour[] live = Objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToArray ();
			foreach (MonoBehaviour b in live.Where (b => !b.awoken))
			{
				b.awoken = true;
				Run (() => Method (b, "Awake")?.Invoke (b, null));
			}
			foreach (MonoBehaviour b in live.Where (b => b.enabled && !b.started))
			{
				b.started = true;
				Run (() => Method (b, "Start")?.Invoke (b, null));
			}
			foreach (MonoBehaviour b in live.Where (b => b.enabled && b.started && b.gameObject.activeInHierarchy))
				Run (() => Method (b, "Update")?.Invoke (b, null));
			foreach (Routine r in routines.ToArray ())
			{
				// The tolerance keeps float frame lengths that add up to a wait from missing it.
				if (r.due <= clock + 1e-4)
					r.Step ();
			}
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				Load (name);
			}
		}

		internal static MethodInfo Method (object target, string name)
		{
			return target.GetType ().GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		/// <summary>
		/// As in Unity, an exception in a script is logged and the frame goes on.
		/// </summary>
		public static bool Run (Action action)
		{
			try
			{
				action ();
				return true;
			}
			catch (Exception e)
			{
				e = e is TargetInvocationException ? e.InnerException : e;
				Console.Error.WriteLine (e.GetType ().Name + ": " + e.Message);
				return false;
			}
		}
	}

	internal class Routine {

		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal double due;

		internal void Step ()
		{
			bool more = false;
			if (!owner.gameObject.destroyed && Engine.Run (() => more = body.MoveNext ()) && more)
				due = Engine.clock + ((body.Current as WaitForSeconds)?.seconds ?? 0);
			else
				Engine.routines.Remove (this);
		}
	}

	public class Object {

		public string name;

		/// <summary>
		/// False for null and for a destroyed GameObject.
		/// </summary>
		public static implicit operator bool (Object exists)
		{
			return !ReferenceEquals (exists, null) && (exists as GameObject)?.destroyed != true;
		}

		/// <summary>
		/// Takes a GameObject and its children out of the scene at once.
		/// </summary>
		public static void Destroy (Object obj)
		{
			GameObject o = obj as GameObject;
			if (o == null)
				return;
			o.destroyed = true;
			Engine.Objects.Remove (o);
			foreach (Transform child in o.transform.children.ToArray ())
				Destroy (child.gameObject);
		}
	}

	public class GameObject : Object {

		internal readonly List<Component> components = new List<Component> ();
		internal bool destroyed;
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		/// <summary>
		/// The first live object of that name that is active in the hierarchy, else null.
		/// </summary>
		public static GameObject Find (string name)
		{
			return Engine.Objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}
	}

	public class Behaviour : Component {

		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {

		internal bool awoken, started;

		/// <summary>
		/// Starts the coroutine method of this script that has that name.
		/// </summary>
		public void StartCoroutine (string methodName)
		{
			StartCoroutine ((IEnumerator)Engine.Method (this, methodName).Invoke (this, null));
		}

		/// <summary>
		/// Runs the coroutine to its first yield at once; the frames resume it.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			Routine r = new Routine { owner = this, body = routine };
			Engine.routines.Add (r);
			r.Step ();
		}
	}

	public class Transform : Component {

		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 position;
		public Vector3 forward = new Vector3 (0, 0, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}

		/// <summary>
		/// The direct child of that name, whether active or not.
		/// </summary>
		public Transform FindChild (string name)
		{
			return children.FirstOrDefault (c => c.gameObject.name == name);
		}

		/// <summary>
		/// Turns forward to face the target.
		/// </summary>
		public void LookAt (Transform target)
		{
			Vector3 toTarget = target.position - position;
			if (toTarget.magnitude > 0)
				forward = toTarget / toTarget.magnitude;
		}
	}

	public struct Vector3 {

		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt (x * x + y * y + z * z); }
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator / (Vector3 a, float d)
		{
			return new Vector3 (a.x / d, a.y / d, a.z / d);
		}

		/// <summary>
		/// Steps from current toward target by at most maxDistanceDelta, never past it.
		/// </summary>
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 toTarget = target - current;
			float distance = toTarget.magnitude;
			if (distance <= maxDistanceDelta || distance == 0)
				return target;
			return current + toTarget / distance * maxDistanceDelta;
		}

		public override string ToString ()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public static class Time {

		public static float timeScale = 1, deltaTime;
	}

	public static class AudioListener {

		public static float volume = 1;
	}

	/// <summary>
	/// Kept in PlayerPrefs.txt in the working directory, one "key=value" line each, read on first use
	/// and written on each Set. A missing key reads 0 or "".
	/// </summary>
	public static class PlayerPrefs {

		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string> ();
					if (File.Exists (FileName))
						foreach (string[] pair in File.ReadAllLines (FileName).Select (l => l.Split ('=', 2)).Where (p => p.Length == 2))
							values [pair [0].Trim ()] = pair [1].Trim ();
				}
				return values;
			}
		}

		public static int GetInt (string key)
		{
			int value;
			int.TryParse (GetString (key), out value);
			return value;
		}

		public static string GetString (string key)
		{
			string value;
			return Values.TryGetValue (key, out value) ? value : "";
		}

		public static void SetInt (string key, int value)
		{
			SetString (key, value.ToString ());
		}

		public static void SetString (string key, string value)
		{
			Values [key] = value;
			File.WriteAllLines (FileName, Values.Select (p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll ()
		{
			Values.Clear ();
			File.Delete (FileName);
		}
	}

	public static class Debug {

		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Application {

		public static string loadedLevelName;

		/// <summary>
		/// Ends the host's loop.
		/// </summary>
		public static void Quit ()
		{
			Console.WriteLine ("Application.Quit");
			Engine.QuitCalled = true;
		}

		/// <summary>
		/// There is no browser here: the address is printed and kept.
		/// </summary>
		public static void OpenURL (string url)
		{
			Console.WriteLine ("OpenURL " + url);
			Engine.OpenedURL = url;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void LoadLevel (string name)
		{
			Engine.pendingLevel = name;
		}
	}

	/// <summary>
	/// Waits that many seconds of scaled time.
	/// </summary>
	public class WaitForSeconds {

		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Sprite : Object {
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour {

		public Sprite sprite;
	}

	public class Button : Behaviour {

		public bool interactable = true;
		public Image image;
	}

	public class Text : Behaviour {

		public string text = "";
	}

	public class Slider : Behaviour {

		public float value;
	}
}

namespace UnityEngine.Audio
{
	/// <summary>
	/// Keeps each exposed parameter's value under its name.
	/// </summary>
	public class AudioMixer : Object {

		readonly Dictionary<string, float> parameters = new Dictionary<string, float> ();

		public bool SetFloat (string name, float value)
		{
			parameters [name] = value;
			return true;
		}

		public bool GetFloat (string name, out float value)
		{
			return parameters.TryGetValue (name, out value);
		}
	}
}

namespace UnityEngine.Advertisements
{
	/// <summary>
	/// MainMenu imports this namespace and calls nothing in it; this class only makes it exist.
	/// </summary>
	public static class Advertisement {
	}
}
