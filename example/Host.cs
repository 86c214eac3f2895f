// The start. It does Unity's part for the project's scripts: builds the two scenes that Unity's
// scene files would hold, runs the frames on the engine stand-in, and feeds touches, app pauses and
// button calls from standard input, a command a line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Host {
	const string Usage = "usage: wait S [FPS] | touch X Y [X Y] | up | pause | resume | send OBJECT METHOD [ARG...] | set CLASS.FIELD VALUE | show";

	public static void Main(string[] args) {
		// With no argument, the working directory holds the game's files.
		Boot(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
		string line;
		while ((line = Console.ReadLine()) != null)
			Command(line);
	}

	/// <summary>A phone held upright; the game's files are kept in dataPath. Loads scene 0.</summary>
	public static void Boot(string dataPath) {
		// Clears objects, queued replies, coroutines, scenes and PlayerPrefs, so a second Boot
		// starts from nothing.
		Engine.Reset();
		Screen.width = 640;
		Screen.height = 960;
		Application.persistentDataPath = Path.GetFullPath(dataPath);
		// Scene 1 is built only when a script asks for it through LoadLevelAsync, at the end of
		// that frame.
		Engine.scenes[0] = LoadingScene;
		Engine.scenes[1] = DollScene;
		Engine.Load(0);
	}

	public static void LoadingScene() {
		new GameObject("Main Camera").AddComponent<Camera>();
		Loading loading = new GameObject("Loading").AddComponent<Loading>();
		loading.background = Place("Background", new Vector3(0, 0, 10));
		loading.messages = Place("Messages", new Vector3(0, 0, 9));
		loading.messages.gameObject.AddComponent<TextMesh>();
		loading.obj = Place("Obj", new Vector3(0, 0, 9));
		new GameObject("FacebookManager").AddComponent<FacebookManager>();
	}

	public static void DollScene() {
		GameObject main = new GameObject("Main Camera");
		Camera camera = main.AddComponent<Camera>();
		main.AddComponent<Scrolling>();
		Transform holder = Place("Doll_Holder", new Vector3(0, 0, 30));
		// The only collider: touch rays hit the holder only inside this 10 by 30 by 2 box around z
		// 30.
		holder.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 30, 2);
		Transform doll = Place("Doll", holder.position);
		doll.parent = holder;
		// Awake runs inside AddComponent, before these fields are set, so the scripts see them
		// only from Start on.
		CamGirl camGirl = main.AddComponent<CamGirl>();
		camGirl.thisCamera = camera;
		camGirl.doll = doll.gameObject;
		CamScript camScript = main.AddComponent<CamScript>();
		camScript.thisCamera = camera;
		camScript.camGirl = camGirl;
		GameObject fps = new GameObject("FPS");
		fps.AddComponent<GUIText>();
		fps.AddComponent<HUDFPS>();
		new GameObject("Input").AddComponent<Input>();
		new GameObject("ZenvirixCMS").AddComponent<ZenvirixCMS>();
	}

	static Transform Place(string name, Vector3 position) {
		Transform transform = new GameObject(name).transform;
		transform.position = position;
		return transform;
	}

	public static void Command(string line) {
		// Qualified because the bare name Input is the script class added at the end of DollScene.
		// These are the fingers still down after the last frame, read before this command replaces
		// the touches.
		Touch[] fingers = UnityEngine.Input.touches.Where(t => t.phase < TouchPhase.Ended).ToArray();
		// Quoted text becomes one argument with the quotes removed: send FacebookManager SharePost
		// "My prom look" look1 gives five arguments.
		string[] a = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
		try {
			switch (a.FirstOrDefault()) {
			case null:
				break;
			case "wait":
				// wait 2.1 runs Math.Round(2.1 × 30) = 63 frames of 1/30 s, none with touches.
				float fps = a.Length > 2 ? float.Parse(a[2]) : 30;
				for (int i = 0; i < Math.Round(float.Parse(a[1]) * fps); i++)
					Frame(new Touch[0], 1 / fps);
				break;
			case "touch":
				// A lone trailing coordinate is dropped; a finger that wasn't down before keeps
				// the default phase, Began.
				Touch[] touches = new Touch[(a.Length - 1) / 2];
				for (int i = 0; i < touches.Length; i++) {
					Vector2 position = new Vector2(float.Parse(a[2 * i + 1]), float.Parse(a[2 * i + 2]));
					touches[i] = new Touch { position = position, deltaTime = 1 / 30f, fingerId = i };
					// Fingers are matched by list index: 320 100 then 320 80 gives deltaPosition
					// (0, -20) and phase Moved.
					if (i < fingers.Length) {
						touches[i].deltaPosition = position - fingers[i].position;
						touches[i].phase = position == fingers[i].position ? TouchPhase.Stationary : TouchPhase.Moved;
					}
				}
				Frame(touches, 1 / 30f);
				break;
			case "up":
				// Ended fingers drop out of fingers on the next command, so the next touch begins
				// anew.
				for (int i = 0; i < fingers.Length; i++) {
					fingers[i].phase = TouchPhase.Ended;
					fingers[i].deltaPosition = new Vector2();
				}
				Frame(fingers, 1 / 30f);
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			case "send":
				GameObject.Find(a[1]).SendMessage(a[2], a.Skip(3).ToArray<object>());
				break;
			case "set":
				string[] field = a[1].Split('.');
				// The value is set as a string, so a field that can't hold a string throws.
				typeof(Loading).Assembly.GetType(field[0]).GetField(field[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, a[2]);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine(Usage);
				break;
			}
		} catch (Exception e) {
			// GetBaseException unwraps the TargetInvocationException that reflected calls throw;
			// bad numbers and missing arguments land here too.
			Console.WriteLine(e.GetBaseException().Message + "; " + Usage);
		}
	}

	static void Frame(Touch[] touches, float deltaTime) {
		UnityEngine.Input.touches = touches;
		Engine.Frame(deltaTime);
	}

	static void Show() {
		foreach (GameObject o in Engine.objects) {
			Transform t = o.transform;
			TextMesh mesh = o.GetComponent<TextMesh>();
			GUIText gui = o.GetComponent<GUIText>();
			Console.WriteLine(o.name + " position " + t.position + " rotation " + t.rotation.eulerAngles + " scale " + t.localScale
				+ (mesh ? " text \"" + mesh.text + "\"" : "") + (gui ? " text \"" + gui.text + "\" " + gui.material.color : ""));
		}
	}
}
