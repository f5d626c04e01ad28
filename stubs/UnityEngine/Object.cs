// Stand-in for the Unity engine, not a rebuild: objects, components and transforms,
// with Instantiate and Destroy working on the scene that Host keeps.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Host.Clone(source, copies);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.Awaken(copy);
			return copies[original];
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float seconds) {
			if (obj) {
				Host.DestroyLater(obj, Time.time + seconds);
			}
		}

		public override string ToString() {
			return name;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Host.scene.Add(this);
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public Rigidbody2D rigidbody2D {
			get { return GetComponent<Rigidbody2D>(); }
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) {
				if (c is T) return (T)c;
			}
			return null;
		}

		public Component GetComponent(string type) {
			foreach (Component c in components) {
				if (c.GetType().Name == type) return c;
			}
			return null;
		}

		public static GameObject Find(string name) {
			foreach (GameObject g in Host.scene) {
				if (g.name == name) return g;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] found = FindGameObjectsWithTag(tag);
			// An undefined tag just finds nothing and gives null here, while Unity throws for a
			// tag that is not defined.
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Host.scene.FindAll(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
		}

		public AudioSource audio {
			get { return gameObject.audio; }
		}

		public Rigidbody2D rigidbody2D {
			get { return gameObject.rigidbody2D; }
		}

		public GUIText guiText {
			get { return GetComponent<GUIText>(); }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(string type) {
			return gameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Host.StartCoroutine(this, routine);
			return new Coroutine();
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}

	public class Coroutine {
	}

	public class Transform : Component {
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localPosition;
		internal Transform parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position {
			// World position is the parent's plus the local offset, ignoring the parent's rotation
			// and scale, which Unity applies.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void SetParent(Transform new_parent) {
			Vector3 world = position;
			if (parent != null) parent.children.Remove(this);
			parent = new_parent;
			new_parent.children.Add(this);
			position = world;
		}

		public Transform Find(string child) {
			// Only a direct child's exact name matches; Unity's Transform.Find also takes a path
			// such as a/b.
			return children.Find(t => t.name == child);
		}
	}
}
