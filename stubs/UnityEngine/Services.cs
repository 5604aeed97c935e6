// Stand-in for the services of Unity 4's engine (UnityEngine: time, log, input, screen, quality,
// application and physics queries), which cannot be had here; members that the game calls.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine {
	/// <summary>
	/// Every frame is 0.02 s.
	/// </summary>
	public static class Time {
		public static float time { get { return Engine.frame * fixedDeltaTime; } }
		/// <summary>
		/// deltaTime is always 0.02 here, whereas Unity's deltaTime is the measured length of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return fixedDeltaTime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	/// <summary>
	/// One line each on standard output.
	/// </summary>
	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Input {
		public static bool GetKey(KeyCode key) {
			return Engine.keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return Engine.keys.Contains(key) && !Engine.lastKeys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key) {
			return !Engine.keys.Contains(key) && Engine.lastKeys.Contains(key);
		}

		/// <summary>
		/// Only the arrow keys feed these two axes here. Unity reads the axes set in its Input
		/// Manager, which by default also take A/D, W/S and joystick axes, and throws
		/// ArgumentException for an axis name that is not set up, where this stub gives 0.
		/// </summary>
		public static float GetAxisRaw(string axisName) {
			if (axisName == "Horizontal") {
				return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			}
			if (axisName == "Vertical") {
				return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
			}
			return 0f;
		}

		public static string[] GetJoystickNames() {
			return (string[])Engine.JoystickNames.Clone();
		}
	}

	public static class Screen {
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		/// <summary>
		/// This stub always gives 1920×1080 at 60 Hz. Unity gives the desktop's actual mode.
		/// </summary>
		public static Resolution currentResolution { get { return Mode(1920, 1080); } }
		public static Resolution[] resolutions { get { return (Resolution[])Engine.Resolutions.Clone(); } }

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static Resolution Mode(int width, int height, int refreshRate = 60) {
			return new Resolution { width = width, height = height, refreshRate = refreshRate };
		}
	}

	public static class QualitySettings {
		private static int level = 3;

		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

		/// <summary>
		/// applyExpensiveChanges is ignored, and the index is stored without any range check.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			level = index;
		}

		public static int GetQualityLevel() {
			return level;
		}
	}

	public class AsyncOperation {
		internal readonly string levelName;
		private readonly int frame = Engine.frame;

		internal AsyncOperation(string levelName) {
			this.levelName = levelName;
			allowSceneActivation = true;
		}

		public bool allowSceneActivation { get; set; }
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : Engine.frame > frame ? 0.9f : 0f; } }
	}

	/// <summary>
	/// A level load happens at the end of the frame that asked for it.
	/// </summary>
	public static class Application {
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static bool runInBackground { get; set; }

		/// <summary>
		/// Created on first use.
		/// </summary>
		public static string persistentDataPath {
			get {
				Directory.CreateDirectory(Engine.PersistentDataPath);
				return Engine.PersistentDataPath;
			}
		}

		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

		public static RuntimePlatform platform {
			get {
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
					return RuntimePlatform.OSXPlayer;
				}
				return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		public static void LoadLevel(int index) {
			Engine.pendingLevel = 0 <= index && index < Engine.Levels.Length ? Engine.Levels[index] : "";
		}

		public static void LoadLevel(string name) {
			Engine.pendingLevel = name;
		}

		public static AsyncOperation LoadLevelAsync(string levelName) {
			Engine.pendingAsync = new AsyncOperation(levelName);
			return Engine.pendingAsync;
		}

		public static void Quit() {
			Engine.Quit = true;
		}

		/// <summary>
		/// There is no renderer: writes a black PNG of the screen size times superSize.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize = 0) {
			int scale = Math.Max(superSize, 1);
			int width = Screen.width * scale;
			int height = Screen.height * scale;
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Fastest)) {
				byte[] row = new byte[width + 1];
				for (int y = 0; y < height; y++) {
					zlib.Write(row, 0, row.Length);
				}
			}
			byte[] header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			using (FileStream file = File.Create(filename)) {
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				Chunk(file, "IHDR", header);
				Chunk(file, "IDAT", pixels.ToArray());
				Chunk(file, "IEND", new byte[0]);
			}
		}

		private static void Chunk(Stream file, string type, byte[] data) {
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			byte[] number = new byte[4];
			BigEndian(number, 0, data.Length);
			file.Write(number, 0, 4);
			file.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			BigEndian(number, 0, (int)~crc);
			file.Write(number, 0, 4);
		}

		private static void BigEndian(byte[] buffer, int offset, int value) {
			for (int i = 0; i < 4; i++) {
				buffer[offset + i] = (byte)(value >> (24 - 8 * i));
			}
		}
	}

	/// <summary>
	/// Queries over the active box colliders that are not triggers, on the layers in a mask.
	/// </summary>
	public static class Physics {
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) {
			return Solids(layerMask).Any(c => {
				Vector3 min, max;
				c.WorldBox(out min, out max);
				Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				return (nearest - position).magnitude <= radius;
			});
		}

		/// <summary>
		/// The nearest box, grown by the radius, that the ray enters within maxDistance; boxes that
		/// already hold the origin are skipped.
		/// </summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			foreach (BoxCollider c in Solids(layerMask)) {
				Vector3 min, max;
				c.WorldBox(out min, out max);
				float[] lo = { min.x - radius, min.y - radius, min.z - radius };
				float[] hi = { max.x + radius, max.y + radius, max.z + radius };
				float enter = float.MinValue;
				float exit = float.MaxValue;
				for (int axis = 0; axis < 3; axis++) {
					if (d[axis] == 0f) {
						if (o[axis] < lo[axis] || hi[axis] < o[axis]) {
							exit = float.MinValue;
						}
					} else {
						float t0 = (lo[axis] - o[axis]) / d[axis];
						float t1 = (hi[axis] - o[axis]) / d[axis];
						enter = Math.Max(enter, Math.Min(t0, t1));
						exit = Math.Min(exit, Math.Max(t0, t1));
					}
				}
				if (0f <= enter && enter <= exit && enter <= maxDistance && enter < nearest) {
					nearest = enter;
				}
			}
			if (nearest == float.MaxValue) {
				return false;
			}
			// Only distance is filled in. Unity's RaycastHit also carries point, normal and the
			// collider that was hit.
			hitInfo.distance = nearest;
			return true;
		}

		private static BoxCollider[] Solids(int layerMask) {
			return Engine.objects.Where(go => go.activeInHierarchy && (layerMask & 1 << go.layer) != 0)
				.SelectMany(go => go.GetComponents<BoxCollider>()).Where(c => !c.isTrigger).ToArray();
		}
	}
}
