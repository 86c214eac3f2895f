// Stand-in for the Unity engine's maths, perspective camera and ray casts against box colliders,
// which can't be had here. The vector and rotation maths is handed on to System.Numerics.
using System;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {

	public record struct Vector2(float x, float y) {
		public float magnitude => MathF.Sqrt(x * x + y * y);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	}

	public record struct Vector3(float x, float y, float z) {
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) {
		}

		internal N.Vector3 numerics => new N.Vector3(x, y, z);
		public float magnitude => numerics.Length();

		public void Set(float newX, float newY, float newZ) {
			x = newX;
			y = newY;
			z = newZ;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.numerics + b.numerics);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.numerics - b.numerics);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.numerics * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.numerics / d);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.numerics, b.numerics, Mathf.Clamp(t, 0, 1)));

		/// <summary>As Unity's: a negative maxDistanceDelta moves away from the target.</summary>
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 toTarget = target - current;
			float distance = toTarget.magnitude;
			if (distance <= maxDistanceDelta || distance == 0f)
				return target;
			return current + toTarget / distance * maxDistanceDelta;
		}

		public override string ToString() => string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public record struct Quaternion(float x, float y, float z, float w) {
		internal Quaternion(N.Quaternion q) : this(q.X, q.Y, q.Z, q.W) {
		}

		internal N.Quaternion numerics => new N.Quaternion(x, y, z, w);
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>Degrees, applied z, then x, then y.</summary>
		public static Quaternion Euler(float x, float y, float z) =>
			new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

		public static Quaternion AngleAxis(float angle, Vector3 axis) =>
			new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.numerics), angle * Mathf.Deg2Rad));

		/// <summary>Each angle in [0, 360).</summary>
		public Vector3 eulerAngles => new Vector3(
			Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
			Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
			Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

		static float Degrees(float radians) => (radians * Mathf.Rad2Deg % 360 + 360) % 360;

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.numerics * b.numerics);
		public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(N.Vector3.Transform(v.numerics, q.numerics));
	}

	public static class Mathf {
		public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;

		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Abs(float f) => Math.Abs(f);
	}

	public record struct Color(float r, float g, float b, float a) {
		public static Color red => new Color(1, 0, 0, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
		public static Color green => new Color(0, 1, 0, 1);
	}

	/// <summary>A perspective camera looking along its rotation's +z.</summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public float aspect => (float)Screen.width / Screen.height;
		/// <summary>
		/// Takes the first object with any Camera; Unity's Camera.main is the first enabled camera
		/// tagged MainCamera, and no tag is looked at here.
		/// </summary>
		public static Camera main => Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		public static Camera mainCamera => main;

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float h = v.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return transform.position + transform.rotation * new Vector3((2 * v.x - 1) * h * aspect, (2 * v.y - 1) * h, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));

		/// <summary>
		/// The ray starts at the camera's position and its direction is not normalized, unlike
		/// Unity, which starts it on the near clip plane with a unit direction.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
	}

	public record struct Ray(Vector3 origin, Vector3 direction);

	public struct RaycastHit {
		public Collider collider;
	}

	public class Collider : Component {
	}

	public class BoxCollider : Collider {
		public Vector3 center, size;
	}

	public static class Physics {
		/// <summary>Finds the nearest box the ray enters; each box is axis-aligned.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			float nearest = float.PositiveInfinity;
			foreach (GameObject o in Engine.objects)
				foreach (BoxCollider box in o.components.OfType<BoxCollider>()) {
					N.Vector3 centre = o.transform.position.numerics + box.center.numerics;
					// Only the object's own localScale is used and its rotation is ignored, unlike
					// Unity, where a box collider turns and scales with its transform and its
					// parents.
					N.Vector3 half = box.size.numerics * o.transform.localScale.numerics / 2;
					N.Vector3 low = (centre - half - ray.origin.numerics) / ray.direction.numerics;
					N.Vector3 high = (centre + half - ray.origin.numerics) / ray.direction.numerics;
					N.Vector3 entry = N.Vector3.Min(low, high), exit = N.Vector3.Max(low, high);
					float enter = Math.Max(entry.X, Math.Max(entry.Y, entry.Z));
					if (enter >= 0 && enter <= Math.Min(exit.X, Math.Min(exit.Y, exit.Z)) && enter < nearest) {
						nearest = enter;
						hitInfo.collider = box;
					}
				}
			return hitInfo.collider != null;
		}
	}
}
