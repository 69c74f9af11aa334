// Plain stand-in for the Unity 4 engine, not Unity's code: the player's part around the scripts (levels,
// the frame loop, deferred destroy and level load), with Time, Application, PlayerPrefs and Debug.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Driven by the host: it registers the level builders, loads one, sets the input and runs frames.
	/// </summary>
	public static class Engine {
		/// <summary>
		/// Builders by level index; each creates its level's objects with their inspector values.
		/// </summary>
		public static Action[] levels = new Action[0];
		/// <summary>
		/// The objects of the running level, in the order they were created.
		/// </summary>
		public static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static bool loading;
		internal static int levelToLoad = -1;

		/// <summary>
		/// Destroys the running level, builds the level and then runs its Awakes, with the builder's
		/// values in place.
		/// </summary>
		public static void Load(int level) {
			foreach (var obj in scene.ToList()) {
				Remove(obj);
			}
			levelToLoad = -1;
			Application.loadedLevel = level;
			loading = true;
			levels[level]();
			loading = false;
			foreach (var behaviour in Behaviours()) {
				Send(behaviour, "Awake");
			}
		}

		/// <summary>
		/// Takes a builder's object and its children out of the level: an asset that Instantiate copies.
		/// </summary>
		public static void MakePrefab(GameObject obj) {
			scene.Remove(obj);
			foreach (Transform child in obj.transform) {
				MakePrefab(child.gameObject);
			}
		}

		/// <summary>
		/// One frame: Start for the scripts that have not started, then Update, LateUpdate and OnGUI of
		/// the active objects; at its end the destroyed objects go, the one-frame input is cleared and a
		/// level asked for is loaded.
		/// </summary>
		public static void Frame() {
			Time.time += Time.deltaTime;
			var behaviours = Behaviours();
			foreach (var behaviour in behaviours.Where(b => !b.started)) {
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (var behaviour in behaviours) {
				Send(behaviour, "Update");
			}
			foreach (var behaviour in behaviours) {
				Send(behaviour, "LateUpdate");
			}
			GUI.drawn.Clear();
			Event.current = new Event { type = Input.keysDown.Count > 0 ? EventType.keyDown : EventType.repaint, keyCode = Input.keysDown.FirstOrDefault() };
			foreach (var behaviour in behaviours) {
				Send(behaviour, "OnGUI");
			}
			foreach (var obj in doomed.ToList()) {
				Remove(obj);
			}
			doomed.Clear();
			Input.keysDown.Clear();
			Input.mouseButtonDown = false;
			GUI.clicked = null;
			if (levelToLoad >= 0) {
				Load(levelToLoad);
			}
		}

		/// <summary>
		/// Runs frames for that many seconds of game time.
		/// </summary>
		public static void Run(float seconds) {
			for (int frames = Mathf.RoundToInt(seconds / Time.deltaTime); frames > 0; frames--) {
				Frame();
			}
		}

		private static List<MonoBehaviour> Behaviours() {
			return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		/// <summary>
		/// Calls a script's message method if it has one; an exception is logged and the frame goes on,
		/// as in Unity.
		/// </summary>
		internal static void Send(Component component, string message) {
			var method = component is MonoBehaviour ? component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
			try {
				method?.Invoke(component, null);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		private static void Remove(Object obj) {
			obj.destroyed = true;
			if (obj is Component component) {
				component.gameObject.components.Remove(component);
				return;
			}
			var gameObject = (GameObject)obj;
			foreach (var c in gameObject.components) {
				c.destroyed = true;
			}
			foreach (Transform child in gameObject.transform) {
				Remove(child.gameObject);
			}
			gameObject.transform.parent = null;
			scene.Remove(gameObject);
		}
	}

	public static class Time {
		public static float time { get; internal set; }

		public static float deltaTime {
			get { return 0.02f; }
		}
	}

	/// <summary>
	/// Quit and OpenURL are recorded for the host to act on.
	/// </summary>
	public static class Application {
		public static bool quitRequested;
		public static string openedURL;

		public static int loadedLevel { get; internal set; }

		/// <summary>
		/// Loads the level at the end of the frame.
		/// </summary>
		public static void LoadLevel(int index) {
			Engine.levelToLoad = index;
		}

		public static void Quit() {
			quitRequested = true;
		}

		public static void OpenURL(string url) {
			openedURL = url;
		}
	}

	/// <summary>
	/// Kept for the life of the process; a key is read back as the type it was stored as.
	/// </summary>
	public static class PlayerPrefs {
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) {
			return values.ContainsKey(key);
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static void SetFloat(string key, float value) {
			values[key] = value;
		}

		public static int GetInt(string key) {
			return (int)values[key];
		}

		public static float GetFloat(string key) {
			return (float)values[key];
		}

		public static void DeleteAll() {
			values.Clear();
		}
	}

	public static class Debug {
		public static void LogError(object message) {
			Console.Error.WriteLine(message);
		}
	}
}
