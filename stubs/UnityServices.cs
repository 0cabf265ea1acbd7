// Stand-in for the Unity engine's services and built-in components (UnityEngine.Time, Input,
// Debug, PlayerPrefs, Camera, Rigidbody2D, Collider2D, ParticleSystem, AudioSource, Animator and
// the editor attributes), with only the members that the project's scripts call. Nothing is
// rendered or played: the components keep the state that the scripts set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
	}

	/// <summary>Returns what the host set.</summary>
	public static class Input {
		private static readonly bool[] mouseButtons = new bool[3];
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();

		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButton (int button) {
			return mouseButtons[button];
		}

		public static void SetMouseButton (int button, bool held) {
			mouseButtons[button] = held;
		}

		/// <summary>
		/// An axis that was never set gives 0 here, whereas Unity throws for an axis name not
		/// defined in its input settings.
		/// </summary>
		public static float GetAxis (string axisName) {
			float value;
			return axes.TryGetValue (axisName, out value) ? value : 0;
		}

		public static void SetAxis (string axisName, float value) {
			axes[axisName] = value;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}

		public static void LogError (object message) {
			Console.WriteLine ("Error: " + message);
		}
	}

	/// <summary>
	/// Keeps its keys in the file at path: the first use reads it and Save writes it. Setting path
	/// drops what was read, so the next use reads that file.
	/// </summary>
	public static class PlayerPrefs {
		private class Stored {
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string> ();
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int> ();
		}

		private static string file = Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.json");
		private static Stored stored;

		public static string path {
			get { return file; }
			set { file = value; stored = null; }
		}

		private static Stored Data {
			get {
				if (stored == null) {
					stored = File.Exists (file) ? JsonSerializer.Deserialize<Stored> (File.ReadAllText (file)) : new Stored ();
				}
				return stored;
			}
		}

		public static bool HasKey (string key) {
			return Data.Strings.ContainsKey (key) || Data.Ints.ContainsKey (key);
		}

		public static string GetString (string key) {
			string value;
			return Data.Strings.TryGetValue (key, out value) ? value : "";
		}

		public static void SetString (string key, string value) {
			Data.Strings[key] = value;
		}

		public static int GetInt (string key) {
			int value;
			return Data.Ints.TryGetValue (key, out value) ? value : 0;
		}

		public static void SetInt (string key, int value) {
			Data.Ints[key] = value;
		}

		public static void DeleteKey (string key) {
			Data.Strings.Remove (key);
			Data.Ints.Remove (key);
		}

		public static void DeleteAll () {
			stored = new Stored ();
		}

		public static void Save () {
			File.WriteAllText (file, JsonSerializer.Serialize (Data));
		}
	}

	/// <summary>An orthographic camera of pixelWidth by pixelHeight pixels.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		/// <summary>
		/// These sizes are fixed here, while Unity reports the pixel size of the screen or render
		/// target the camera draws to.
		/// </summary>
		public int pixelWidth = 1080, pixelHeight = 1920;

		/// <summary>
		/// The camera's rotation is ignored here, unlike Unity, which maps the point through the
		/// camera's full transform.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 screen) {
			float height = orthographicSize * 2, width = height * pixelWidth / pixelHeight;
			Vector3 center = transform.position;
			return new Vector3 (center.x + (screen.x / pixelWidth - 0.5f) * width, center.y + (screen.y / pixelHeight - 0.5f) * height, center.z + screen.z);
		}
	}

	/// <summary>Its position is its transform's, and its rotation is in degrees.</summary>
	public class Rigidbody2D : Component {
		public Vector2 velocity;

		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3 (value.x, value.y, transform.position.z); }
		}

		public float rotation {
			get { return transform.eulerAngles.z; }
			set { transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, value); }
		}
	}

	public class Collider2D : Behaviour {
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	public class ParticleSystem : Component {
		public float emissionRate = 10, startRotation;
		public bool isPlaying;
		public int particleCount;

		public void Play () {
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}

		public void Clear () {
			particleCount = 0;
		}
	}

	public class AudioSource : Behaviour {
		public float pitch = 1;
		public bool isPlaying;

		/// <summary>
		/// Once Play is called, isPlaying stays true here, while in Unity it turns false when a
		/// clip that does not loop ends.
		/// </summary>
		public void Play () {
			isPlaying = true;
		}
	}

	public class Animator : Behaviour {
		private readonly Dictionary<string, float> floats = new Dictionary<string, float> ();

		public void SetFloat (string parameter, float value) {
			floats[parameter] = value;
		}

		public float GetFloat (string parameter) {
			float value;
			return floats.TryGetValue (parameter, out value) ? value : 0;
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) {
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute {
		public TooltipAttribute (string tooltip) {
		}
	}

	[AttributeUsage (AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute {
		public ContextMenu (string itemName) {
		}
	}
}
