// Stand-in for the Unity engine, not a rebuild: the host side that Unity itself would be.
// It keeps the scene, sends the messages by name each frame, steps the plain 2D physics
// and runs coroutines; an example or test builds the objects, sets the input and reads
// what was drawn, played and loaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Host {
		public static float step = 0.02f;
		public static int frame;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static HashSet<KeyCode> keys_before = new HashSet<KeyCode>();  // held in the frame before
		public static float mouse_x;
		public static float mouse_y;
		public static Vector2 pointer = new Vector2(-1000, -1000);
		public static string click;
		public static readonly List<string> drawn = new List<string>();
		public static readonly List<string> sounds = new List<string>();
		public static string level_loaded;
		public static Texture2D cursor;
		public static readonly List<GameObject> scene = new List<GameObject>();

		static bool playing;
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<Collider2D> under_pointer = new HashSet<Collider2D>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resume_at;
			public int after_frame;
		}

		// Empties the scene, as loading another level does.
		public static void Clear() {
			foreach (GameObject g in scene.ToArray()) Remove(g);
			destroys.Clear();
			routines.Clear();
			touching.Clear();
			under_pointer.Clear();
			playing = false;
			level_loaded = null;
			drawn.Clear();
		}

		// A prefab is kept out of the scene: nothing finds it and it gets no messages.
		public static void MakePrefab(GameObject prefab) {
			scene.Remove(prefab);
			foreach (Transform child in prefab.transform.children) MakePrefab(child.gameObject);
		}

		// Starts the scene: Awake for every object the host built.
		public static void Play() {
			playing = true;
			foreach (GameObject g in scene.ToArray()) Awake(g);
		}

		public static void Frame() {
			foreach (GameObject g in scene.ToArray()) {
				foreach (Component c in g.components.ToArray()) {
					MonoBehaviour m = c as MonoBehaviour;
					if (m != null && !m.started && !g.destroyed) {
						m.started = true;
						Send(m, "Start");
					}
				}
			}
			// FixedUpdate and the physics step run exactly once per frame here, whereas Unity may
			// run them zero or several times per frame.
			SendAll("FixedUpdate");
			Physics();
			SendAll("Update");
			foreach (Routine r in routines.ToArray()) {
				if (frame > r.after_frame && Time.time >= r.resume_at - 0.0001f) Resume(r);
			}
			drawn.Clear();
			// OnGUI is sent once per frame here, while Unity sends it once per GUI event, often
			// several times a frame.
			SendAll("OnGUI");
			click = null;
			foreach (KeyValuePair<Object, float> d in destroys.ToArray()) {
				if (d.Value <= Time.time + 0.0001f) {
					destroys.Remove(d);
					Remove(d.Key);
				}
			}
			keys_before = new HashSet<KeyCode>(keys);
			frame++;
		}

		internal static GameObject Clone(GameObject source, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType());
				made.gameObject = copy;
				copy.components.Add(made);
				copies[c] = made;
			}
			foreach (Transform child in source.transform.children) {
				GameObject child_copy = Clone(child.gameObject, copies);
				child_copy.transform.SetParent(copy.transform);
			}
			for (int i = 0; i < source.components.Count; i++) {
				// Only public writable fields are copied; Unity's Instantiate also copies private
				// fields marked for serialization.
				foreach (FieldInfo f in source.components[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					if (f.Name == "gameObject" || f.IsInitOnly) continue;
					object value = f.GetValue(source.components[i]);
					Object reference = value as Object;
					if (reference != null && copies.ContainsKey(reference)) value = copies[reference];
					else if (value is Array) value = ((Array)value).Clone();
					f.SetValue(copy.components[i], value);
				}
			}
			return copy;
		}

		internal static void Awaken(GameObject g) {
			if (playing) Awake(g);
		}

		static void Awake(GameObject g) {
			foreach (Component c in g.components.ToArray()) {
				AudioSource source = c as AudioSource;
				if (source != null && source.playOnAwake && source.clip) source.Play();
				if (c is MonoBehaviour) Send(c, "Awake");
			}
			foreach (Transform child in g.transform.children.ToArray()) Awake(child.gameObject);
		}

		internal static void DestroyLater(Object obj, float at) {
			destroys.Add(new KeyValuePair<Object, float>(obj, at));
		}

		static void Remove(Object obj) {
			obj.destroyed = true;
			GameObject g = obj as GameObject;
			if (g == null) {
				Component c = (Component)obj;
				c.gameObject.components.Remove(c);
				return;
			}
			scene.Remove(g);
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform child in g.transform.children.ToArray()) Remove(child.gameObject);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			Resume(new Routine { owner = owner, body = body });
		}

		static void Resume(Routine r) {
			routines.Remove(r);
			if (!r.owner || !r.body.MoveNext()) return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resume_at = Time.time + (wait == null ? 0 : wait.seconds);
			r.after_frame = frame;
			routines.Add(r);
		}

		static void Physics() {
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (GameObject g in scene) {
				Rigidbody2D body = g.GetComponent<Rigidbody2D>();
				// Velocity alone moves a body, with no gravity, mass or collision response, unlike
				// Unity's Rigidbody2D, which applies gravity by default.
				if (body != null) g.transform.position += (Vector3)(body.velocity * step);
				Collider2D collider = g.GetComponent<Collider2D>();
				if (collider != null) colliders.Add(collider);
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (!a || !b || !a.Overlaps(b)) continue;
					now.Add((a, b));
					string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					SendTo(a.gameObject, message, b);
					SendTo(b.gameObject, message, a);
				}
			}
			// Pairs that stop overlapping are dropped silently: this stub sends no
			// OnTriggerExit2D, which Unity does.
			touching = now;
			foreach (Collider2D c in colliders) {
				if (c && c.Contains(pointer)) {
					if (under_pointer.Add(c)) SendTo(c.gameObject, "OnMouseEnter");
				} else {
					// Leaving the pointer sends no OnMouseExit here, unlike Unity.
					under_pointer.Remove(c);
				}
			}
		}

		static void SendAll(string message) {
			foreach (GameObject g in scene.ToArray()) {
				if (!g.destroyed) SendTo(g, message);
			}
		}

		static void SendTo(GameObject g, string message, params object[] args) {
			foreach (Component c in g.components.ToArray()) {
				if (c is MonoBehaviour) Send(c, message, args);
			}
		}

		// Calls a message by name as Unity does: public or not, inherited included.
		static void Send(Component c, string message, params object[] args) {
			MethodInfo method;
			if (!methods.TryGetValue((c.GetType(), message), out method)) {
				for (Type t = c.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				methods[(c.GetType(), message)] = method;
			}
			if (method == null) return;
			try {
				method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
