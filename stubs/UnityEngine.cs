// Stand-in for the Unity engine: the UnityEngine and UnityEngine.UI members that GameController, its scripts and the
// example use, and the engine's own work (the scene, Awake, Start, Update, coroutines, Invoke, Rigidbody motion) in Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		// Puts an active copy of the prefab (a GameObject or one of its components) into the scene
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.components.AddRange(source.components.Skip(1).Select(c => c.CopyTo(copy)));
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return original is Component part ? copy.components[source.components.IndexOf(part)] : copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		bool active = true;
		internal List<Component> components = new List<Component>();

		// A prefab is an asset, not a scene object
		public GameObject(string name, bool prefab = false) {
			this.name = name;
			AddComponent<Transform>();
			if (!prefab) Engine.objects.Add(this);
		}

		public Transform transform => GetComponent<Transform>();
		public bool activeSelf => active;
		/// <summary>
		/// Unlike Unity, activating an object here runs no Awake or OnEnable at once; its
		/// behaviours wait for the next Engine.Begin.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() {
			// Unity runs Awake during AddComponent on an active object; in this stub, Awake waits
			// for Engine.Begin.
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.active && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.active && g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		internal Component CopyTo(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine(string methodName) {
			Engine.Resume((IEnumerator)Engine.Call(this, methodName));
		}
		public void Invoke(string methodName, float time) {
			Engine.invokes.Add((this, methodName, Engine.time + time));
		}
	}

	// The engine's own work, which the host drives one frame at a time
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
		static List<(IEnumerator steps, double at)> routines = new List<(IEnumerator, double)>();
		// Scaled seconds played, kept to whole microseconds so that frames of 0.02 s add up to whole seconds
		internal static double time;

		static List<MonoBehaviour> Behaviours() => objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		// Unity calls these by name, public or not; an exception is written out and the frame goes on
		internal static object Call(MonoBehaviour b, string method) {
			try {
				return b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(b, null);
			}
			catch (TargetInvocationException e) {
				Console.WriteLine("Exception in " + b.GetType().Name + "." + method + ": " + e.InnerException.Message);
				return null;
			}
		}

		internal static void Resume(IEnumerator steps) {
			// A step that yields anything but WaitForSeconds is due at once and can resume in the
			// same frame, whereas Unity resumes a yield of null in the next frame.
			if (steps.MoveNext()) routines.Add((steps, time + ((steps.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		// Awake on each new behaviour, then Start, before its first Update
		internal static void Begin() {
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().Where(b => !b.awoken).ToList()).Count > 0) {
				foreach (MonoBehaviour b in fresh) { b.awoken = true; Call(b, "Awake"); }
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
		}

		internal static void Clear() {
			objects.Clear();
			invokes.Clear();
			routines.Clear();
		}

		// One frame of the given seconds: Rigidbody motion, Update, then the coroutines and Invokes that are due
		public static void Frame(float seconds) {
			Begin();
			Time.deltaTime = seconds * Time.timeScale;
			time = Math.Round(time + Time.deltaTime, 6);
			foreach (Rigidbody r in objects.Where(g => g.activeSelf).Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null).ToList()) {
				// Bodies move only by velocity times the scaled frame time, with no gravity, drag
				// or collisions, unlike Unity's physics.
				r.transform.position += r.velocity * Time.deltaTime;
			}
			foreach (MonoBehaviour b in Behaviours()) Call(b, "Update");
			foreach (var r in routines.Where(r => r.at <= time).ToList()) {
				routines.Remove(r);
				Resume(r.steps);
			}
			foreach (var i in invokes.Where(i => i.at <= time).ToList()) {
				invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Vector3 forward => rotation * new Vector3(0, 0, 1);

		public void LookAt(Transform target) {
			Vector3 d = target.position - position;
			rotation = Quaternion.Euler((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt(Dot(a - b, a - b));
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	// Kept as its Euler angles in degrees (x pitch, y heading, z roll), turned in Unity's order: z, then x, then y
	public struct Quaternion {
		public Vector3 eulerAngles;

		/// <summary>
		/// The angles are kept exactly as given, so Euler(0, -90, 0).eulerAngles reads (0, -90, 0),
		/// where Unity reports (0, 270, 0).
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			double r = Math.PI / 180, sx = Math.Sin(q.eulerAngles.x * r), cx = Math.Cos(q.eulerAngles.x * r);
			double sy = Math.Sin(q.eulerAngles.y * r), cy = Math.Cos(q.eulerAngles.y * r), sz = Math.Sin(q.eulerAngles.z * r), cz = Math.Cos(q.eulerAngles.z * r);
			double x = v.x * cz - v.y * sz, y = v.x * sz + v.y * cz;
			double y2 = y * cx - v.z * sx, z2 = y * sx + v.z * cx;
			return new Vector3((float)(x * cy + z2 * sy), (float)y2, (float)(z2 * cy - x * sy));
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color yellow => new Color(1, 0.92f, 0.016f);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time {
		public static float timeScale = 1, deltaTime;
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static float Floor(float f) => (float)Math.Floor(f);
	}

	public class Material {
		public Color color;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public static class Application {
		public static int loadedLevel;
		// The host builds level n here
		public static Action<int> buildLevel;

		public static void LoadLevel(int index) {
			// The load happens at once, clearing every object, and Awake and Start run before
			// LoadLevel returns; Unity loads the new scene in the next frame.
			Engine.Clear();
			loadedLevel = index;
			buildLevel?.Invoke(index);
			Engine.Begin();
		}
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Color color = new Color(1, 1, 1);
	}

	public class Text : Behaviour {
		public string text = string.Empty;
		public Color color = new Color(0, 0, 0);
	}
}
