// Stand-in for the Unity engine (namespace UnityEngine): the members that src/ calls, plus Engine, the frame step
// for a host program. Not Unity: nothing is drawn or played; objects are plain data, a click hits BoxCollider2D boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	// What Unity's player loop does for the host: the scene's objects, its frames and its coroutines.
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static List<IEnumerator> coroutines = new List<IEnumerator> ();
		static Stopwatch clock = Stopwatch.StartNew ();

		public static bool CoroutinesPending { get { return coroutines.Count > 0; } }

		public static void NewScene () {
			objects.Clear ();
			behaviours.Clear ();
			coroutines.Clear ();
			Application.quitting = false;
		}

		// Start before a behaviour's first Update, then Update, then each coroutine that ran before this frame resumes once.
		public static void Frame () {
			// Time.time is wall-clock seconds since the stub's clock started, and deltaTime
			// ignores Time.timeScale, unlike Unity, where deltaTime is scaled by it.
			float now = (float)clock.Elapsed.TotalSeconds;
			Time.deltaTime = now - Time.time;
			Time.time = now;
			IEnumerator[] running = coroutines.ToArray ();
			foreach (MonoBehaviour m in behaviours.ToArray ()) {
				if (!m.enabled || !m.gameObject.activeSelf)
					continue;
				if (!m.started) {
					m.started = true;
					m.Call ("Start");
				}
				m.Call ("Update");
			}
			foreach (IEnumerator c in running)
				if (!c.MoveNext ())
					coroutines.Remove (c);
			Input.keyDown = KeyCode.None;
			Input.mouseDown = Input.mouseUp = false;
		}
	}

	public class Object {
		public string name;
	}

	public class GameObject : Object {
		List<Component> components = new List<Component> ();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public Collider2D collider2D { get { return GetComponent<Collider2D> (); } }

		public void SetActive (bool value) {
			// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's
			// behaviours.
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			if (component is MonoBehaviour behaviour) {
				Engine.behaviours.Add (behaviour);
				behaviour.Call ("Awake");
			}
			return component;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return GetComponent<Camera> (); } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Runs to its first yield now; Engine.Frame resumes it once a frame until its body ends.
		public void StartCoroutine (IEnumerator routine) {
			// The yielded value is never read, so anything yielded waits one frame, unlike Unity,
			// where for example WaitForSeconds waits that long.
			if (routine.MoveNext ())
				Engine.coroutines.Add (routine);
		}

		internal void Call (string method) {
			GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, null);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero = new Vector2 (0, 0);

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2 (v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator * (Vector3 v, float f) {
			return new Vector3 (v.x * f, v.y * f, v.z * f);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Math.Clamp (t, 0f, 1f);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public override string ToString () {
			return "(" + x.ToString ("0.##") + ", " + y.ToString ("0.##") + ", " + z.ToString ("0.##") + ")";
		}
	}

	public struct Bounds {
		public Vector3 size;
	}

	public class Sprite : Object {
		public Bounds bounds;
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = true;
			Console.WriteLine ("(sound: " + gameObject.name + ")");
		}

		public void Stop () {
			isPlaying = false;
		}
	}

	public class Camera : Behaviour {
		public static Camera main;
		public float orthographicSize = 5;

		// An orthographic camera: the screen spans 2 * orthographicSize in height around the camera's position.
		public Vector3 ScreenToWorldPoint (Vector3 p) {
			float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x / Screen.width - 0.5f) * width, c.y + (p.y / Screen.height - 0.5f) * height, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 p) {
			float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3 (((p.x - c.x) / width + 0.5f) * Screen.width, ((p.y - c.y) / height + 0.5f) * Screen.height, p.z - c.z);
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 480 by 800; Unity reports the actual screen or window size.
		/// </summary>
		public static int width = 480, height = 800;
	}

	public enum KeyCode {
		None,
		Escape
	}

	// The host sets what is pressed before a frame; Engine.Frame clears it after that frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static KeyCode keyDown;
		public static bool mouseDown, mouseUp;

		public static bool GetKeyDown (KeyCode key) {
			return key == keyDown;
		}

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp (int button) {
			return button == 0 && mouseUp;
		}
	}

	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2 (1, 1);
	}

	public struct RaycastHit2D {
		public Collider2D collider;
	}

	public static class Physics2D {
		// With a zero direction: the enabled box colliders of active objects whose box holds the point.
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction) {
			List<RaycastHit2D> hits = new List<RaycastHit2D> ();
			foreach (GameObject o in Engine.objects) {
				BoxCollider2D box = o.GetComponent<BoxCollider2D> ();
				Vector3 p = o.transform.position, s = o.transform.localScale;
				// The direction is never read and only the origin point is tested, unlike Unity,
				// which casts a ray along the direction.
				if (o.activeSelf && box != null && box.enabled
					&& Math.Abs (origin.x - p.x) <= Math.Abs (box.size.x * s.x) / 2
					&& Math.Abs (origin.y - p.y) <= Math.Abs (box.size.y * s.y) / 2)
					hits.Add (new RaycastHit2D { collider = box });
			}
			return hits.ToArray ();
		}
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Mathf {
		public static int Abs (int value) {
			return Math.Abs (value);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Application {
		public static int loadedLevel;
		public static bool quitting;

		public static void OpenURL (string url) {
			Console.WriteLine ("Application.OpenURL: " + url);
		}

		/// <summary>
		/// Only records and prints the index; Unity would load that scene and replace the current
		/// objects.
		/// </summary>
		public static void LoadLevel (int index) {
			loadedLevel = index;
			Console.WriteLine ("Application.LoadLevel: " + index);
		}

		/// <summary>
		/// Only sets the flag the host loop checks; Unity's Quit ends the player.
		/// </summary>
		public static void Quit () {
			quitting = true;
		}
	}

	// Keys live in memory; Save writes them to the file at path, which the next launch reads back.
	public static class PlayerPrefs {
		static string file = "playerprefs.json";
		static Dictionary<string, string> keys;

		// Setting it reads that file afresh, as a new launch does.
		public static string path {
			get { return file; }
			set { file = value; keys = null; }
		}

		static Dictionary<string, string> Keys {
			get {
				return keys ??= File.Exists (file) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (file)) : new Dictionary<string, string> ();
			}
		}

		public static void SetString (string key, string value) {
			Keys [key] = value;
		}

		public static string GetString (string key) {
			return Keys.TryGetValue (key, out string value) ? value : "";
		}

		public static bool HasKey (string key) {
			return Keys.ContainsKey (key);
		}

		public static void DeleteKey (string key) {
			Keys.Remove (key);
		}

		public static void Save () {
			File.WriteAllText (file, JsonSerializer.Serialize (Keys));
		}
	}

	// A real HTTP GET, through HttpClient and so through the proxy that HTTP_PROXY or HTTPS_PROXY names.
	public class WWW : IDisposable {
		static HttpClient client = new HttpClient ();
		CancellationTokenSource cancel = new CancellationTokenSource ();
		Task<string> request;

		public WWW (string url) {
			request = client.GetStringAsync (url, cancel.Token);
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : request.IsCanceled ? "canceled" : null; } }
		public string text { get { return request.Result; } }
		public string data { get { return text; } }

		public void Dispose () {
			cancel.Cancel ();
		}
	}
}
