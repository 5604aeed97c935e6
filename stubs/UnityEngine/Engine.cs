// Stand-in for the running engine of Unity 4 (UnityEngine), which cannot be had here: the frame
// loop, level loads and the plain physics step that the game's scripts run under; members that
// the game calls, plus the host members below, in Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

// The tests are a host too: they look up the objects that a level builder made.
[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine {
	/// <summary>
	/// The host's side of the engine: levels, frames, held keys and scene-like field setting.
	/// </summary>
	public static class Engine {
		/// <summary>The build's level names by index.</summary>
		public static string[] Levels = new string[0];
		/// <summary>Makes the objects of the named level; null makes an empty level.</summary>
		public static Action<string> BuildLevel;
		/// <summary>The keys held for the next frames.</summary>
		public static HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
		public static string[] JoystickNames = new string[0];
		/// <summary>The display's modes that Screen.resolutions lists.</summary>
		public static Resolution[] Resolutions = DisplayModes();
		public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
		/// <summary>True once Application.Quit was called.</summary>
		public static bool Quit;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		internal static int frame;
		internal static int stage;
		internal static int loadedLevel;
		internal static string loadedLevelName = "";
		internal static string pendingLevel;
		internal static AsyncOperation pendingAsync;
		private static int joined;
		private static bool building;
		private static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		public static void Frames(int count) {
			for (int i = 0; i < count && !Quit; i++) {
				Frame();
			}
		}

		/// <summary>
		/// Start of new components, FixedUpdate, physics and triggers, Update, coroutines on null or
		/// WaitForSeconds, LateUpdate, coroutines on WaitForEndOfFrame, then a pending level load.
		/// </summary>
		public static void Frame() {
			frame++;
			joined = objects.Count;
			lastKeys = keys;
			keys = new HashSet<KeyCode>(HeldKeys);
			stage++;
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started)) {
				behaviour.started = true;
				behaviour.Call("Start");
			}
			Send("FixedUpdate");
			PhysicsStep();
			Send("Update");
			Resume(c => c.waitingOn is WaitForSeconds ? Time.time >= ((WaitForSeconds)c.waitingOn).due : !(c.waitingOn is WaitForEndOfFrame) && c.frame < frame);
			Send("LateUpdate");
			int endOfFrame = stage + 1;
			Resume(c => c.waitingOn is WaitForEndOfFrame && c.stage < endOfFrame);
			if (pendingLevel == null && pendingAsync != null && pendingAsync.allowSceneActivation) {
				pendingLevel = pendingAsync.levelName;
				pendingAsync.isDone = true;
			}
			if (pendingLevel != null) {
				Load(pendingLevel);
			}
		}

		/// <summary>
		/// Sets a field by name, private [SerializeField] ones too; a Type as target sets a static
		/// field of that type.
		/// </summary>
		public static void Set(object target, string fieldName, object value) {
			Type type = target as Type ?? target.GetType();
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
			for (; type != null; type = type.BaseType) {
				FieldInfo field = type.GetField(fieldName, flags);
				if (field != null) {
					field.SetValue(target is Type ? null : target, value);
					return;
				}
			}
			throw new MissingFieldException(target.ToString(), fieldName);
		}

		/// <summary>
		/// Destroys every object and clears time, input and levels; the game's statics stay.
		/// </summary>
		public static void Reset() {
			Clear();
			frame = 0;
			HeldKeys.Clear();
			keys.Clear();
			lastKeys.Clear();
			JoystickNames = new string[0];
			Resolutions = DisplayModes();
			Levels = new string[0];
			BuildLevel = null;
			loadedLevel = 0;
			loadedLevelName = "";
			Quit = false;
		}

		private static Resolution[] DisplayModes() {
			return new Resolution[] { Screen.Mode(800, 600), Screen.Mode(1280, 720), Screen.Mode(1920, 1080) };
		}

		private static void Clear() {
			objects.Clear();
			coroutines.Clear();
			touching.Clear();
			joined = 0;
			pendingLevel = null;
			pendingAsync = null;
		}

		private static void Load(string levelName) {
			Clear();
			loadedLevelName = levelName;
			loadedLevel = Array.IndexOf(Levels, levelName);
			building = true;
			if (BuildLevel != null) {
				BuildLevel(levelName);
			}
			building = false;
			GameObject[] built = objects.ToArray();
			foreach (GameObject go in built) {
				Awaken(go);
			}
			foreach (GameObject go in built) {
				Notify(go, "OnLevelWasLoaded", loadedLevel);
			}
		}

		/// <summary>
		/// Awake, once, for the behaviours of an object and its children that are active in the
		/// hierarchy; held back while a level is being built.
		/// </summary>
		internal static void Awaken(GameObject go) {
			if (building || !go.activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>().Where(b => !b.awoken)) {
				behaviour.awoken = true;
				behaviour.Call("Awake");
			}
			for (int i = 0; i < go.transform.childCount; i++) {
				Awaken(go.transform.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// The components of the objects that joined by this frame and are active in the hierarchy.
		/// </summary>
		private static IEnumerable<T> Joined<T>() {
			return objects.Take(joined).ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>());
		}

		private static IEnumerable<MonoBehaviour> Behaviours() {
			return Joined<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy);
		}

		private static void Send(string methodName) {
			stage++;
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) {
				behaviour.Call(methodName);
			}
		}

		private static void Resume(Func<Coroutine, bool> due) {
			stage++;
			foreach (Coroutine coroutine in coroutines.ToArray()) {
				if (!coroutine.owner.gameObject.activeInHierarchy) {
					coroutines.Remove(coroutine);
				} else if (due(coroutine) && !coroutine.Step()) {
					coroutines.Remove(coroutine);
				}
			}
		}

		/// <summary>
		/// Moves awake, non-kinematic bodies by their velocity and spin, then sends trigger messages
		/// for every overlapping pair where one collider is a trigger.
		/// </summary>
		private static void PhysicsStep() {
			foreach (Rigidbody body in Joined<Rigidbody>().ToArray()) {
				body.Step(Time.fixedDeltaTime);
			}
			BoxCollider[] colliders = Joined<BoxCollider>().ToArray();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					BoxCollider a = colliders[i];
					BoxCollider b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && a.attachedBody != b.attachedBody && a.Overlaps(b)) {
						now.Add(Tuple.Create<Collider, Collider>(a, b));
					}
				}
			}
			foreach (Tuple<Collider, Collider> pair in now) {
				string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
				Notify(pair.Item1.gameObject, message, pair.Item2);
				Notify(pair.Item2.gameObject, message, pair.Item1);
			}
			touching = now;
		}

		/// <summary>
		/// Sends an engine message to the enabled behaviours of an active object; none need receive it.
		/// </summary>
		private static void Notify(GameObject go, string message, object value) {
			if (go.activeInHierarchy) {
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>().Where(b => b.enabled)) {
					behaviour.Call(message, value);
				}
			}
		}
	}
}
