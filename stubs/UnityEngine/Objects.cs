// Stand-in for the objects of Unity 4's engine (UnityEngine: GameObject, components, behaviours,
// transforms, coroutines), which cannot be had here; members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name { get; set; }
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SetActive(bool value) {
			active = value;
			// Only Awake is sent here, to behaviours not yet awoken. Unlike Unity, which sends
			// OnEnable and OnDisable when an object is set active or inactive, this stub sends
			// neither.
			Engine.Awaken(this);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds what [RequireComponent] names first; Awake runs at once on an active object outside
		/// a level build.
		/// </summary>
		internal Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(required.type) == null) {
					AddComponent(required.type);
				}
			}
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Engine.Awaken(this);
			return component;
		}

		internal Component GetComponent(Type type) {
			return components.Find(type.IsInstanceOfType);
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		public bool CompareTag(string tag) {
			return this.tag == tag;
		}

		public void SendMessage(string methodName, object value = null) {
			if (!activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
				received |= behaviour.Call(methodName, value);
			}
			if (!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return Engine.objects.Find(go => go.activeInHierarchy && go.CompareTag(tag));
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return gameObject.GetComponents<T>();
		}

		public void SendMessage(string methodName, object value = null) {
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(string methodName, object value = null) {
			MethodInfo method = Find(methodName);
			return method == null ? null : Run(Invoke(method, value) as IEnumerator);
		}

		/// <summary>
		/// Calls the method of that name (any access, 0 or 1 parameter); a returned IEnumerator runs
		/// as a coroutine. False when there is no such method.
		/// </summary>
		internal bool Call(string methodName, object value = null) {
			MethodInfo method = Find(methodName);
			if (method != null) {
				Run(Invoke(method, value) as IEnumerator);
			}
			return method != null;
		}

		private Coroutine Run(IEnumerator routine) {
			if (routine == null) {
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			if (coroutine.Step()) {
				Engine.coroutines.Add(coroutine);
			}
			return coroutine;
		}

		private object Invoke(MethodInfo method, object value) {
			ParameterInfo[] parameters = method.GetParameters();
			object[] arguments = new object[parameters.Length];
			if (parameters.Length == 1) {
				arguments[0] = value ?? (parameters[0].HasDefaultValue ? parameters[0].DefaultValue : null);
			}
			// DoNotWrapExceptions lets a script's exception escape to the host and stop the frame.
			// Unity instead logs an exception thrown in a message or coroutine and carries on with
			// the other scripts.
			return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		}

		private MethodInfo Find(string methodName) {
			string key = GetType().FullName + "." + methodName;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType) {
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				}
				methods[key] = method;
			}
			return method;
		}
	}

	/// <summary>
	/// A routine of a behaviour and what it waits on.
	/// </summary>
	public class Coroutine {
		internal readonly MonoBehaviour owner;
		private readonly IEnumerator routine;
		internal int frame;
		internal int stage;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal object waitingOn { get { return routine.Current; } }

		/// <summary>
		/// Runs up to the next yield; false once the routine has ended.
		/// </summary>
		internal bool Step() {
			bool alive = routine.MoveNext();
			frame = Engine.frame;
			stage = Engine.stage;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			if (alive && wait != null) {
				wait.due = Time.time + wait.seconds;
			}
			return alive;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		internal float due;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	public class Transform : Component {
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 lossyScale {
			get { return parent == null ? localScale : Scale(parent.lossyScale, localScale); }
		}

		/// <summary>
		/// World = parent's position + parent's rotation * (parent's lossyScale scaled localPosition).
		/// </summary>
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * Scale(parent.lossyScale, localPosition); }
			set {
				if (parent == null) {
					localPosition = value;
				} else {
					Vector3 scale = parent.lossyScale;
					Vector3 local = parent.rotation.inverse * (value - parent.position);
					localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
				}
			}
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : parent.rotation.inverse * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>
		/// Setting it keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b) {
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}
	}
}
