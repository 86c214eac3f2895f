// Stand-in for the Unity engine's input (set by the host each frame; the mouse follows the first
// touch, as on a phone), its EventSystem and the UnityEngine.UI namespace, which can't be had here.
using System.Collections.Generic;

namespace UnityEngine {

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape }

	public enum DeviceOrientation { Unknown, Portrait }

	public struct Touch {
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation;
		public static bool multiTouchEnabled = true;

		public static int touchCount => touches.Length;
		public static Vector3 mousePosition => touchCount > 0 ? new Vector3(touches[0].position.x, touches[0].position.y, 0) : new Vector3();

		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButtonDown(int button) => button == 0 && touchCount > 0 && touches[0].phase == TouchPhase.Began;
		public static bool GetMouseButton(int button) => button == 0 && touchCount > 0 && touches[0].phase < TouchPhase.Ended;
		public static bool GetMouseButtonUp(int button) => button == 0 && touchCount > 0 && touches[0].phase >= TouchPhase.Ended;
		public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
	}
}

namespace UnityEngine.EventSystems {

	public class EventSystem : Behaviour {
		public static EventSystem current;
	}
}

namespace UnityEngine.UI {

	/// <summary>Nothing calls it: it is here so that the namespace exists.</summary>
	public class Text : Behaviour {
	}
}
