// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI.Text): not the engine, only the members
// the game's scripts call and what the host (example/) needs to load a scene, run its frames and feed its keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public static Vector3 up = new Vector3(0, 1, 0);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return a + (b - a) * t;
		}
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public class Object {
		public string name;

		// Copies a GameObject with its children and a copy of each component's fields, as Unity copies a prefab.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be passed here, and the rotation argument is ignored; Unity
			// also takes components, sets the root's rotation to the given one and adds "(Clone)"
			// to the name, which Copy keeps unchanged.
			GameObject source = (GameObject)original;
			GameObject copy = Copy(source, position - source.transform.position, null);
			Engine.Add(copy);
			return copy;
		}

		static GameObject Copy(GameObject source, Vector3 offset, Transform parent) {
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.transform.position = source.transform.position + offset;
			copy.transform.eulerAngles = source.transform.eulerAngles;
			copy.transform.parent = parent;
			foreach (Component c in source.components) {
				Component n = (Component)Activator.CreateInstance(c.GetType());
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, f.GetValue(c));
				}
				copy.Attach(n);
			}
			for (int i = 0; i < source.transform.childCount; i++)
				Copy(source.transform.GetChild(i).gameObject, offset, copy.transform);
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		/// <summary>
		/// The new object is not in the scene until Engine.Add is called, whereas Unity puts each
		/// new GameObject into the active scene at once.
		/// </summary>
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
		}

		/// <summary>
		/// No Awake or OnEnable runs here, unlike Unity; a MonoBehaviour's first call is Start from
		/// the next Engine.Frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) {
				if (c is T)
					return (T)c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component {
			return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
		}

		// itself first, then its children
		public T GetComponentInChildren<T>() where T : Component {
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.childCount; i++)
				found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
			return found;
		}

		public bool CompareTag(string tag) {
			return this.tag == tag;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Engine.scene.Find(g => g.CompareTag(tag));
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	public class Transform : Component {
		/// <summary>
		/// A plain field: moving a parent does not move its children here, while in Unity a child's
		/// world position follows its parent.
		/// </summary>
		public Vector3 position;
		public Vector3 eulerAngles;
		Transform parentTransform;
		List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		public Vector3 forward {
			get {
				double pitch = eulerAngles.x * Math.PI / 180, yaw = eulerAngles.y * Math.PI / 180;
				return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
			}
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)), yaw = Math.Atan2(d.x, d.z);
			eulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
		}

		/// <summary>
		/// Adds the angles axis by axis; Unity composes the rotation in local space, which gives
		/// other angles once more than one axis turns.
		/// </summary>
		public void Rotate(Vector3 eulers) {
			eulerAngles = eulerAngles + eulers;
		}
	}

	public class Material : Object {
		public Color color;

		public Material() {
		}

		public Material(Material source) {
			name = source.name;
			color = source.color;
		}
	}

	public class Renderer : Component {
		public Material sharedMaterial;
		bool instanced;

		// its own copy, made on first read
		public Material material {
			get {
				if (!instanced) {
					// The copy keeps the source's name, whereas Unity's instanced material gets "
					// (Instance)" added to it.
					sharedMaterial = new Material(sharedMaterial);
					instanced = true;
				}
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				instanced = true;
			}
		}
	}

	// a unit box at its object's position
	public class BoxCollider : Component {
	}

	public class Light : Behaviour {
		public Color color;
	}

	public class AudioClip : Object {
	}

	// No sound device here: it says which clip it played.
	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void Play() {
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public static class Physics {
		// the nearest box collider that the ray enters ahead of its origin
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (GameObject g in Engine.scene) {
				if (g.GetComponent<BoxCollider>() == null)
					continue;
				float enter = Enter(ray, g.transform.position);
				if (enter > 0 && enter < nearest) {
					nearest = enter;
					hitInfo.transform = g.transform;
				}
			}
			return hitInfo.transform != null;
		}

		// how far along the ray it enters the unit box around center, or -1 when it misses
		static float Enter(Ray ray, Vector3 center) {
			float[] o = { ray.origin.x - center.x, ray.origin.y - center.y, ray.origin.z - center.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float near = float.MinValue, far = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				if (d[i] == 0) {
					if (Math.Abs(o[i]) > 0.5f)
						return -1;
					continue;
				}
				float t1 = (-0.5f - o[i]) / d[i], t2 = (0.5f - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	// fed by the host
	public static class Input {
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static List<string> buttonsDown = new List<string>();

		public static float GetAxisRaw(string axisName) {
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		public static bool GetButtonDown(string buttonName) {
			return buttonsDown.Contains(buttonName);
		}

		/// <summary>
		/// Always empty here, where Unity lists the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() {
			return new string[0];
		}
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine("log: " + message);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		// the upper bound excluded
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Application {
		// the scene asked for last; the host loads it
		public static string loadedLevelName;

		// the folder that Assets/StreamingAssets is copied to as it is: under the game's root, as in the editor,
		// unless the host sets it, as a built player does to its data folder
		public static string streamingAssetsPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "StreamingAssets");

		public static void LoadLevel(string name) {
			loadedLevelName = name;
		}
	}

	// The host's side of the engine: the scene's objects and its frames.
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();

		public static void Add(GameObject gameObject) {
			scene.Add(gameObject);
			for (int i = 0; i < gameObject.transform.childCount; i++)
				Add(gameObject.transform.GetChild(i).gameObject);
		}

		// as loading a scene does
		public static void Clear() {
			scene.Clear();
		}

		// Start once on each MonoBehaviour not yet started, then Update on all of them
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started)
					Call(b, "Update");
			}
		}

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in scene.ToArray())
				list.AddRange(g.GetComponents<MonoBehaviour>());
			return list;
		}

		static void Call(MonoBehaviour b, string method) {
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}
}
