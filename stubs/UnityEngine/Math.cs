// Stand-in for the Unity engine, not a rebuild: the vectors, colours, rectangles and
// random numbers that the scripts use.
namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero {
			get { return new Vector2(0, 0); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator *(Vector2 a, float d) {
			return new Vector2(a.x * d, a.y * d);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		public static Vector2 Lerp(Vector2 from, Vector2 to, float t) {
			t = Mathf.Min(1f, Mathf.Max(0f, t));
			return new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t);
		}

		public static float Distance(Vector2 a, Vector2 b) {
			return (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}

		public override string ToString() {
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0) {}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString() {
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion {
		/// <summary>
		/// This Quaternion holds no components at all, unlike Unity's x, y, z and w, so every
		/// rotation is the same empty value.
		/// </summary>
		public static Quaternion identity {
			get { return new Quaternion(); }
		}
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red {
			get { return new Color(1, 0, 0, 1); }
		}

		public static Color cyan {
			get { return new Color(0, 1, 1, 1); }
		}
	}

	public static class Mathf {
		public static int Abs(int value) {
			return System.Math.Abs(value);
		}

		public static int Min(int a, int b) {
			return System.Math.Min(a, b);
		}

		public static float Min(float a, float b) {
			return System.Math.Min(a, b);
		}

		public static int Max(int a, int b) {
			return System.Math.Max(a, b);
		}

		public static float Max(float a, float b) {
			return System.Math.Max(a, b);
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();
		static int current_seed;

		// Setting the seed makes a run repeat.
		public static int seed {
			get { return current_seed; }
			set { current_seed = value; generator = new System.Random(value); }
		}

		public static float value {
			// NextDouble never gives 1, whereas Unity's Random.value can return 1.0 as well as
			// 0.0; Range for floats inherits this, so its max is never reached here.
			get { return (float)generator.NextDouble(); }
		}

		// The max is excluded for ints, as in Unity.
		public static int Range(int min, int max) {
			return min >= max ? min : generator.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}
	}
}
