// Stand-in for the components of Unity 4's engine (UnityEngine: audio, animation, rendering,
// camera and physics parts), which cannot be had here; members that the game calls. They keep
// what is set, so that a host can read it back; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
	}

	public class Sprite : Object {
	}

	public class RuntimeAnimatorController : Object {
	}

	public class Material : Object {
		public Color color { get; set; } = new Color(1f, 1f, 1f);
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
		public string sortingLayerName { get; set; }
	}

	public class MeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		public Color color { get; set; } = new Color(1f, 1f, 1f);
		public Sprite sprite { get; set; }
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component {
		public string text { get; set; }
		public Color color { get; set; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float time { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>The one-shots played, for the host to read.</summary>
		public int oneShotCount { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Pause() {
			isPlaying = false;
		}

		public void Stop() {
			isPlaying = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip clip) {
			oneShotCount++;
		}
	}

	public class Animator : Behaviour {
		private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		private readonly HashSet<string> triggers = new HashSet<string>();

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetBool(string name, bool value) {
			parameters[name] = value;
		}

		/// <summary>
		/// A trigger reads true once, then it is consumed.
		/// </summary>
		public bool GetBool(string name) {
			bool value;
			parameters.TryGetValue(name, out value);
			return triggers.Remove(name) || value;
		}

		public void SetTrigger(string name) {
			triggers.Add(name);
		}
	}

	public class ParticleSystem : Component {
		public int particleCount { get; private set; }
		public bool isPlaying { get; private set; }

		public void Emit(int count) {
			particleCount += count;
		}

		public void Play() {
			isPlaying = true;
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>
		/// The first active camera tagged "MainCamera".
		/// </summary>
		public static Camera main {
			get {
				GameObject go = Engine.objects.Find(o => o.activeInHierarchy && o.CompareTag("MainCamera") && o.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>
		/// For an orthographic camera over the whole screen.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 offset = position - transform.position;
			float width = Screen.width;
			float height = Screen.height;
			return new Vector3((0.5f + offset.x / (2f * orthographicSize * width / height)) * width, (0.5f + offset.y / (2f * orthographicSize)) * height, offset.z);
		}
	}

	/// <summary>
	/// No gravity, collisions or friction: a step moves the body by its velocity and turns it about
	/// z by its spin.
	/// </summary>
	public class Rigidbody : Component {
		private bool sleeping;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		public void AddTorque(Vector3 torque) {
			Vector3 spin = angularVelocity + torque * Time.fixedDeltaTime;
			angularVelocity = spin.magnitude > maxAngularVelocity ? Vector3.Normalize(spin) * maxAngularVelocity : spin;
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode) {
			velocity = velocity + transform.rotation * force;
		}

		public void MovePosition(Vector3 position) {
			transform.position = position;
		}

		public void Sleep() {
			sleeping = true;
		}

		public void WakeUp() {
			sleeping = false;
		}

		internal void Step(float deltaTime) {
			if (sleeping || isKinematic || constraints == RigidbodyConstraints.FreezeAll) {
				return;
			}
			transform.position = transform.position + velocity * deltaTime;
			transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity.z * deltaTime * Mathf.Rad2Deg) * transform.rotation;
		}
	}

	public class Collider : Component {
		public bool isTrigger { get; set; }

		/// <summary>
		/// The nearest Rigidbody in this object and its parents.
		/// </summary>
		internal Rigidbody attachedBody {
			get {
				Rigidbody body = null;
				for (Transform t = transform; t != null && body == null; t = t.parent) {
					body = t.GetComponent<Rigidbody>();
				}
				return body;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>
		/// The local box through position, rotation and lossyScale, as the axis-aligned box around it.
		/// </summary>
		internal void WorldBox(out Vector3 min, out Vector3 max) {
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int corner = 0; corner < 8; corner++) {
				Vector3 local = center + Transform.Scale(size, new Vector3((corner & 1) - 0.5f, (corner >> 1 & 1) - 0.5f, (corner >> 2 & 1) - 0.5f));
				Vector3 p = transform.position + transform.rotation * Transform.Scale(transform.lossyScale, local);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}

		internal bool Overlaps(BoxCollider other) {
			Vector3 min, max, otherMin, otherMax;
			WorldBox(out min, out max);
			other.WorldBox(out otherMin, out otherMax);
			return min.x < otherMax.x && otherMin.x < max.x && min.y < otherMax.y && otherMin.y < max.y && min.z < otherMax.z && otherMin.z < max.z;
		}
	}
}
