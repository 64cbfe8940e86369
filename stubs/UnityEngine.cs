// Stand-in for the Unity engine, which is not on these machines: only the types and members that the
// scripts in src/ and the start (Program.cs) call, with plain physics (no joints, no contact solving),
// console output for the device, and Engine, the stand-in's own frame loop that the start drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		/// <summary>Copies the object with its children and components into the scene; references inside
		/// the copy point into the copy, and each renderer gets its own materials.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			foreach (var g in ((GameObject)original).Tree().ToList()) {
				var copy = (GameObject)g.MemberwiseClone();
				copy.inScene = true;
				copy.comps = g.comps.Select(c => (Component)(map[c] = (Component)c.MemberwiseClone())).ToList();
				map[g] = copy;
				Engine.all.Add(copy);
			}
			foreach (var o in map.Values)
				for (var t = o.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var v = f.GetValue(o);
						if (v is Object r && map.ContainsKey(r)) f.SetValue(o, map[r]);
						if (v is Material[] m) f.SetValue(o, m.Select(x => new Material { color = x.color }).ToArray());
					}
			var root = (GameObject)map[original];
			root.name += "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			return root;
		}

		/// <summary>Takes the object and its children out of the scene, calling their OnDestroy.</summary>
		public static void Destroy(Object o) {
			foreach (var g in ((GameObject)o).Tree().ToList()) {
				foreach (var b in g.comps.OfType<MonoBehaviour>()) if (b.startRan) Engine.Call(b, "OnDestroy");
				g.destroyed = true;
				Engine.all.Remove(g);
			}
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal bool active = true, inScene = true;
		internal List<Component> comps = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.all.Add(this);
		}
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			comps.Add(c);
			return c;
		}
		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public void SetActive(bool value) => active = value;
		internal bool activeInHierarchy => active && inScene && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
		internal IEnumerable<GameObject> Tree() => Engine.all.Where(g => g.transform.parent == transform).SelectMany(g => g.Tree()).Prepend(this);

		public static GameObject Find(string name) => Engine.all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		public void SendMessage(string methodName, object value) {
			foreach (var b in comps.OfType<MonoBehaviour>()) Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}
	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour { internal bool startRan; }

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation;
		public Vector3 position {
			get => parent ? parent.position + localPosition : localPosition;
			set => localPosition = parent ? value - parent.position : value;
		}
		public Transform root => parent ? parent.root : this;
		public Transform FindChild(string name) => Engine.all.FirstOrDefault(g => g.transform.parent == this && g.name == name)?.transform;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1, drag;
		public bool useGravity = true;
		public void AddForce(Vector3 force) => velocity = velocity + force * (Time.fixedDeltaTime / mass);
		/// <summary>Pushes away from position, falling off linearly to nothing at radius.</summary>
		public void AddExplosionForce(float force, Vector3 position, float radius) {
			var away = transform.position - position;
			if (away.magnitude <= radius) AddForce(away * (force * (1 - away.magnitude / radius) / away.magnitude));
		}
		internal void Step() {
			if (useGravity) velocity.y -= 9.81f * Time.fixedDeltaTime;
			velocity = velocity * (1 - drag * Time.fixedDeltaTime);
			transform.position = transform.position + velocity * Time.fixedDeltaTime;
		}
	}

	/// <summary>A box of size around its object's position.</summary>
	public class Collider : Component {
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);
		internal bool Overlaps(Collider o) {
			Vector3 d = transform.position - o.transform.position, s = (size + o.size) * 0.5f;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}
		/// <summary>Distance along the ray where it enters the box, or null.</summary>
		internal float? Enter(Ray r) {
			float near = 0, far = float.MaxValue;
			Vector3 lo = transform.position - size * 0.5f, hi = transform.position + size * 0.5f;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] a = { lo.x, lo.y, lo.z }, b = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++) {
				float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : null;
		}
	}
	public struct ContactPoint { public Vector3 point; }
	public class Collision {
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject => collider.gameObject;
	}
	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}
	public struct RaycastHit { public Collider collider; }
	public static class Physics {
		/// <summary>The nearest active collider box that the ray crosses.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit {
				collider = Engine.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider>())
					.Select(c => (c, at: c.Enter(ray))).Where(h => h.at != null).OrderBy(h => h.at).FirstOrDefault().c
			};
			return hit.collider;
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		/// <summary>A ray from the camera, looking along +z, through a screen point (0,0 bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 p) {
			float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
			return new Ray(transform.position, new Vector3((p.x / Screen.width * 2 - 1) * t * Screen.width / Screen.height, (p.y / Screen.height * 2 - 1) * t, 1));
		}
	}
	public class Light : Behaviour { public Color color = Color.white; }
	public class Renderer : Behaviour { public Material[] materials = new Material[0]; }
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }
	public class TextMesh : Component { public string text; }
	public class Material : Object { public Color color = Color.white; }
	public class Texture : Object { }
	public class AudioClip : Object { }
	public class AudioSource : Behaviour {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound " + clip.name + " at " + position);
	}
	public static class Handheld {
		public static void Vibrate() => Console.WriteLine("vibrate");
	}

	public record struct Color(float r, float g, float b, float a) {
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
		public static Color magenta => new Color(1, 0, 1, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color clear => new Color(0, 0, 0, 0);
	}
	public record struct Vector2(float x, float y) {
		public static Vector2 zero => default;
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}
	public record struct Vector3(float x, float y, float z) {
		public static Vector3 zero => default;
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}
	/// <summary>Keeps only Euler angles, each in 0 to 360: the scripts set and read nothing else.</summary>
	public struct Quaternion {
		Vector3 euler;
		public static Quaternion identity => default;
		public Vector3 eulerAngles {
			get => euler;
			set => euler = new Vector3((value.x % 360 + 360) % 360, (value.y % 360 + 360) % 360, (value.z % 360 + 360) % 360);
		}
	}
	public record struct Rect(float x, float y, float width, float height);

	public static class Time {
		public const float fixedDeltaTime = 0.02f;
		public static float deltaTime, unscaledDeltaTime, timeScale = 1;
	}
	public enum KeyCode { Escape, Menu }
	public struct Touch { public Vector2 position, deltaPosition; }
	/// <summary>What the user does this frame; the start sets it, the frame clears the one-shot parts.</summary>
	public static class Input {
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool mouseDown;
		public static Vector3 mousePosition, acceleration;
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
	}
	/// <summary>Records what is drawn each frame; a button returns true once for the caption clicked.</summary>
	public static class GUI {
		internal static string click;
		internal static List<string> drawn = new List<string>();
		public static void Label(Rect position, string text) => drawn.Add(text);
		public static bool Button(Rect position, Texture image) => Button(position, image.name);
		public static bool Button(Rect position, string text) {
			drawn.Add("[" + text + "]");
			if (click != text) return false;
			click = null;
			return true;
		}
	}
	public static class Screen { public static int width = 800, height = 480; }
	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	/// <summary>The save: key=value lines in the file that PLAYERPREFS names, else playerprefs.txt here, read once
	/// and written on each change.</summary>
	public static class PlayerPrefs {
		internal static string path => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
		static Dictionary<string, int> prefs;
		internal static Dictionary<string, int> Load() => prefs ??= File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => Load().ContainsKey(key);
		public static void SetInt(string key, int value) {
			Load()[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application {
		public static void LoadLevel(int index) {
			Engine.Quit();
			Engine.level0();
		}
	}

	/// <summary>Not engine API: the stand-in's own player loop, which the start drives frame by frame.</summary>
	public static class Engine {
		/// <summary>Builds scene 0; Application.LoadLevel(0) calls it.</summary>
		public static Action level0;
		/// <summary>Runs once in the next fixed step, after FixedUpdate: what physics would report.</summary>
		public static Action nextStep;
		internal static List<GameObject> all = new List<GameObject>();
		static float owed;

		/// <summary>Takes a built object and its children out of the scene, to serve as a prefab.</summary>
		public static GameObject Prefab(GameObject g) {
			foreach (var x in g.Tree()) x.inScene = false;
			return g;
		}

		public static void Frame(float seconds) {
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = Time.fixedDeltaTime;
			for (owed += seconds * Time.timeScale; owed >= Time.fixedDeltaTime - 1e-5f; owed -= Time.fixedDeltaTime) {
				Send("FixedUpdate");
				var step = nextStep;
				nextStep = null;
				step?.Invoke();
				var live = all.Where(g => g.activeInHierarchy).ToList();
				foreach (var b in live.SelectMany(g => g.comps.OfType<Rigidbody>())) b.Step();
				var colliders = live.SelectMany(g => g.comps.OfType<Collider>()).ToList();
				foreach (var a in colliders)
					foreach (var c in colliders)
						if (a != c && (a.isTrigger || c.isTrigger) && a.Overlaps(c)) a.gameObject.SendMessage("OnTriggerStay", c);
			}
			Time.deltaTime = seconds * Time.timeScale;
			Send("Update");
			GUI.drawn.Clear();
			Send("OnGUI");
			Input.keys.Clear();
			Input.mouseDown = false;
			GUI.click = null;
		}

		/// <summary>Sends a message to every active script in the scene, running Start first where it has not run.</summary>
		public static void Send(string message, params object[] args) {
			foreach (var b in all.ToList().SelectMany(g => g.comps.OfType<MonoBehaviour>()))
				if (b.enabled && b.gameObject.activeInHierarchy) {
					if (!b.startRan) {
						b.startRan = true;
						Call(b, "Start");
					}
					Call(b, message, args);
				}
		}

		/// <summary>Calls a script's method by name, private ones too; an exception is printed, as the engine logs it.</summary>
		internal static void Call(MonoBehaviour b, string method, params object[] args) {
			try {
				b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
		}

		/// <summary>Destroys the scene, as quitting or loading a level does.</summary>
		public static void Quit() {
			foreach (var g in all.Where(g => g.inScene && !g.transform.parent).ToList()) Object.Destroy(g);
			all.Clear();
		}
	}
}
