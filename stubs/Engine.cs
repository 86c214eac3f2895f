// Stand-in for the Unity engine, which can't be had here: objects, components and the frame loop
// (Awake, Start, Update, coroutines, LateUpdate, end of frame, scene loading, app pause) that the
// host program drives through Engine. Only the members that the project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed, kept;

		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		public static void DontDestroyOnLoad(Object target) {
			target.kept = true;
		}
	}

	public class GameObject : Object {
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		/// <summary>Adds the component and calls its Awake at once, as Unity does.</summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this, name = name };
			components.Add(component);
			if (component is MonoBehaviour behaviour) {
				Engine.starting.Add(behaviour);
				Engine.Call(behaviour, "Awake");
			}
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name) {
			return Engine.objects.Find(o => o.name == name);
		}

		/// <summary>Calls the method, public or not, on each of this object's scripts.</summary>
		public void SendMessage(string methodName, params object[] args) {
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.Call(behaviour, methodName, args);
			if (!received)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public GUIText guiText => GetComponent<GUIText>();

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Runs the routine to its first yield at once; the frame loop resumes it.</summary>
		public void StartCoroutine(IEnumerator routine) {
			Engine.Step(new Coroutine { owner = this, routine = routine });
		}

		public void StartCoroutine(string methodName, object value) {
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.flags).Invoke(this, new[] { value }));
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;

		public void Rotate(Vector3 axis, float angle) {
			rotation = rotation * Quaternion.AngleAxis(angle, axis);
		}
	}

	class Coroutine {
		public MonoBehaviour owner;
		public IEnumerator routine;
		public int frame;
		public double wake;
		public bool endOfFrame;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	public class AsyncOperation {
	}

	/// <summary>The player's frame loop, driven by the host.</summary>
	public static class Engine {
		internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		public static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>The scene builders by index, registered by the host.</summary>
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
		/// <summary>Run at the start of the next frame: the replies of services, which come later.</summary>
		internal static readonly List<Action> later = new List<Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int pendingLevel = -1;
		static int frameCount;
		static double time;

		public static void Frame(float deltaTime) {
			frameCount++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			Time.time = (float)time;
			Action[] replies = later.ToArray();
			later.Clear();
			foreach (Action reply in replies)
				reply();
			MonoBehaviour[] added = starting.ToArray();
			starting.Clear();
			foreach (MonoBehaviour behaviour in added)
				if (behaviour)
					Call(behaviour, "Start");
			foreach (MonoBehaviour behaviour in Behaviours())
				Call(behaviour, "Update");
			Resume(false);
			foreach (MonoBehaviour behaviour in Behaviours())
				Call(behaviour, "LateUpdate");
			Resume(true);
			if (pendingLevel >= 0)
				Load(pendingLevel);
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused) {
			foreach (MonoBehaviour behaviour in Behaviours())
				Call(behaviour, "OnApplicationPause", paused);
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the scene.</summary>
		public static void Load(int level) {
			pendingLevel = -1;
			foreach (GameObject o in objects.ToArray())
				if (!o.kept)
					Destroy(o);
			scenes[level]();
		}

		public static void Reset() {
			foreach (GameObject o in objects.ToArray())
				Destroy(o);
			starting.Clear();
			later.Clear();
			coroutines.Clear();
			scenes.Clear();
			pendingLevel = -1;
			frameCount = 0;
			time = 0;
			PlayerPrefs.DeleteAll();
			Input.touches = new Touch[0];
			Input.keysUp.Clear();
		}

		static void Destroy(GameObject o) {
			objects.Remove(o);
			o.destroyed = true;
			foreach (Component component in o.components)
				component.destroyed = true;
		}

		static MonoBehaviour[] Behaviours() {
			return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
		}

		internal static bool Call(MonoBehaviour behaviour, string method, params object[] args) {
			MethodInfo info = behaviour.GetType().GetMethod(method, flags);
			info?.Invoke(behaviour, args);
			return info != null;
		}

		/// <summary>Runs the coroutine to its next yield and keeps it until that wait is over.</summary>
		internal static void Step(Coroutine coroutine) {
			coroutines.Remove(coroutine);
			if (!coroutine.owner || !coroutine.routine.MoveNext())
				return;
			object wait = coroutine.routine.Current;
			coroutine.frame = frameCount;
			coroutine.wake = time + (wait is WaitForSeconds seconds ? seconds.seconds : 0);
			coroutine.endOfFrame = wait is WaitForEndOfFrame;
			coroutines.Add(coroutine);
		}

		static void Resume(bool endOfFrame) {
			foreach (Coroutine coroutine in coroutines.ToArray())
				if (coroutine.endOfFrame == endOfFrame && (endOfFrame || coroutine.frame < frameCount && coroutine.wake <= time))
					Step(coroutine);
		}
	}

	public static class Time {
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Application {
		/// <summary>Where the game keeps its files; the host sets it.</summary>
		public static string persistentDataPath = Directory.GetCurrentDirectory();

		/// <summary>No browser here: the URL is printed.</summary>
		public static void OpenURL(string url) {
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>The scene is loaded at the end of the frame.</summary>
		public static AsyncOperation LoadLevelAsync(int index) {
			Engine.pendingLevel = index;
			return new AsyncOperation();
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static void SetInt(string key, int value) {
			prefs[key] = value;
		}

		public static int GetInt(string key) {
			return prefs.GetValueOrDefault(key) as int? ?? 0;
		}

		public static void SetString(string key, string value) {
			prefs[key] = value;
		}

		public static string GetString(string key) {
			return prefs.GetValueOrDefault(key) as string ?? "";
		}

		public static bool HasKey(string key) {
			return prefs.ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			prefs.Remove(key);
		}

		public static void DeleteAll() {
			prefs.Clear();
		}

		public static void Save() {
		}
	}

	public class Material {
		public Color color;
	}

	public class GUIText : Behaviour {
		public string text;
		public int fontSize;
		public Material material = new Material();
	}

	public class TextMesh : Component {
		public string text;
	}

	/// <summary>Holds the image's PNG bytes; there is no renderer here.</summary>
	public class Texture2D : Object {
		readonly byte[] png;

		internal Texture2D(byte[] png) {
			this.png = png;
		}

		public byte[] EncodeToPNG() {
			return png;
		}
	}

	/// <summary>Reads file:// URLs at once; the coroutine that yields it goes on next frame.</summary>
	public class WWW {
		public readonly string error;
		public readonly Texture2D texture;

		public WWW(string url) {
			try {
				texture = new Texture2D(File.ReadAllBytes(new Uri(url).LocalPath));
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public void Dispose() {
		}
	}

	public class WWWForm {
		/// <summary>The fields and binary data, for the Facebook stand-in to read.</summary>
		public readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public void AddField(string fieldName, string value) {
			fields[fieldName] = value;
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) {
			fields[fieldName] = contents;
		}
	}
}
