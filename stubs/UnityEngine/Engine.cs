// Stand-in for the Unity engine, not a rebuild: time, input, logging, levels, the
// cursor, the camera and the GUI, each recording for the host what a player would see.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None, Alpha2, A, D, E, Q, R, S, T, W, Z, Space, Pause, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0
	}

	public enum CursorMode {
		Auto
	}

	public static class Time {
		/// <summary>
		/// Time here is frame count times a fixed step, so it advances only when the host runs
		/// frames. In Unity it is game time.
		/// </summary>
		public static float time {
			get { return Host.frame * Host.step; }
		}

		public static float deltaTime {
			// The step is fixed for every frame, unlike Unity, where deltaTime varies with each
			// frame's length.
			get { return Host.step; }
		}
	}

	public static class Input {
		public static bool GetKey(KeyCode key) {
			return Host.keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return Host.keys.Contains(key) && !Host.keys_before.Contains(key);
		}

		public static bool GetKeyDown(string name) {
			return GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), char.IsDigit(name[0]) ? "Alpha" + name : name, true));
		}

		// The default axes: arrows and WASD, and the mouse as the host sets it.
		public static float GetAxis(string axis) {
			if (axis == "Horizontal") return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
			if (axis == "Vertical") return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
			return axis == "Mouse X" ? Host.mouse_x : Host.mouse_y;
		}

		static float Pair(KeyCode one, KeyCode other) {
			return GetKey(one) || GetKey(other) ? 1 : 0;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application {
		public static void LoadLevel(string name) {
			Host.level_loaded = name;
		}
	}

	public static class Cursor {
		/// <summary>
		/// Hotspot and mode are ignored and only the texture is recorded. Unity uses the hotspot as
		/// the click point.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) {
			Host.cursor = texture;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class Camera : Behaviour {
		public static Camera main {
			get { return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); }
		}

		// A plain mapping: the viewport point is the world point.
		public Vector3 WorldToViewportPoint(Vector3 position) {
			return position;
		}
	}

	public class GUIContent {
		public string text;

		/// <summary>
		/// The image is dropped, unlike Unity, where GUIContent keeps it to draw with the text.
		/// </summary>
		public GUIContent(string text, Texture image) {
			this.text = text;
		}
	}

	// Records what each frame draws; a button is pressed in the frame the host clicks its text.
	public static class GUI {
		public static GUISkin skin;

		public static void Box(Rect position, string text) {
			Host.drawn.Add("[" + text + "]");
		}

		public static bool Button(Rect position, string text) {
			Host.drawn.Add("<" + text + ">");
			if (Host.click == null || !text.StartsWith(Host.click)) return false;
			Host.click = null;
			return true;
		}

		public static bool Button(Rect position, GUIContent content) {
			return Button(position, content.text);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect coords) {
			Host.drawn.Add(image.name + " " + position.width + "px from " + coords.width);
		}
	}

	public class GUISkin : Object {
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class GUIText : Behaviour {
		public string text;
		public Color color;
		Material own_material;

		public Material material {
			get { return own_material ?? (own_material = new Material()); }
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public bool enabled = true;
	}

	public class Animator : Behaviour {
		public float speed = 1;
		Dictionary<string, int> integers = new Dictionary<string, int>();

		public void SetInteger(string name, int value) {
			integers[name] = value;
		}

		public int GetInteger(string name) {
			int value;
			integers.TryGetValue(name, out value);
			return value;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool playOnAwake = true;

		public void Play() {
			Host.sounds.Add("play " + clip);
		}

		public void Stop() {
			Host.sounds.Add("stop " + clip);
		}

		public void PlayOneShot(AudioClip one_shot) {
			Host.sounds.Add("play " + one_shot);
		}
	}

	// Mass 1, no gravity: a force adds force x step to the velocity.
	public class Rigidbody2D : Component {
		public Vector2 velocity;

		public void AddForce(Vector2 force) {
			velocity = velocity + force * Time.deltaTime;
		}
	}

	// A box the size of its transform's localScale, at its position.
	public class Collider2D : Component {
		internal bool Overlaps(Collider2D other) {
			return Math.Abs(transform.position.x - other.transform.position.x) < (transform.localScale.x + other.transform.localScale.x) / 2
				&& Math.Abs(transform.position.y - other.transform.position.y) < (transform.localScale.y + other.transform.localScale.y) / 2;
		}

		internal bool Contains(Vector2 point) {
			return Math.Abs(transform.position.x - point.x) < transform.localScale.x / 2
				&& Math.Abs(transform.position.y - point.y) < transform.localScale.y / 2;
		}
	}
}
