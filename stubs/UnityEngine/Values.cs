// Plain stand-in for the Unity 4 engine, not Unity's code: the value types and maths that the game's scripts
// and the example use.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero {
			get { return new Vector2(0, 0); }
		}

		public static Vector2 up {
			get { return new Vector2(0, 1); }
		}

		public static Vector2 right {
			get { return new Vector2(1, 0); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator -(Vector2 a) {
			return new Vector2(-a.x, -a.y);
		}

		public static Vector2 operator *(Vector2 a, float d) {
			return new Vector2(a.x * d, a.y * d);
		}

		/// <summary>
		/// Equality here is exact per component, unlike Unity, which counts two vectors as equal
		/// when they are within a tiny distance of each other; Equals and dictionary lookups rest
		/// on this exact test.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) {
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(Vector2 a, Vector2 b) {
			return !(a == b);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		public override bool Equals(object other) {
			return other is Vector2 && this == (Vector2)other;
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ y.GetHashCode() << 2;
		}

		/// <summary>
		/// Values print with up to two decimals and no trailing zeros, so (1, 0.5) rather than the
		/// fixed count of decimals Unity prints; the example's screen shows vectors in this form.
		/// </summary>
		public override string ToString() {
			return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ")";
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude {
			get { return (float)Math.Sqrt(Dot(this, this)); }
		}

		/// <summary>
		/// A zero vector normalizes to zero.
		/// </summary>
		public Vector3 normalized {
			get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; }
		}

		public static float Dot(Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a) {
			return a * d;
		}
	}

	/// <summary>
	/// Setting xMin or yMin keeps the far edge where it is, as in Unity.
	/// </summary>
	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin {
			get { return x; }
			set { width += x - value; x = value; }
		}

		public float yMin {
			get { return y; }
			set { height += y - value; y = value; }
		}
	}

	public struct Color {
		public float r, g, b, a;

		public static Color red {
			get { return new Color { r = 1, a = 1 }; }
		}
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) {
			return Math.Min(Math.Max(value, min), max);
		}

		public static float Clamp01(float value) {
			return Clamp(value, 0, 1);
		}

		public static int Max(int a, int b) {
			return Math.Max(a, b);
		}

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Round(float f) {
			return (float)Math.Round(f);
		}

		public static int RoundToInt(float f) {
			return (int)Math.Round(f);
		}
	}

	public static class Random {
		private static readonly System.Random generator = new System.Random();

		/// <summary>
		/// A whole number from min up to, not including, max.
		/// </summary>
		public static int Range(int min, int max) {
			return generator.Next(min, max);
		}
	}

	public struct Keyframe {
		public float time, value;

		public Keyframe(float time, float value) {
			this.time = time;
			this.value = value;
		}
	}

	/// <summary>
	/// Straight lines between its keys, held at its ends; an empty curve gives 0.
	/// </summary>
	public class AnimationCurve {
		private readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = keys;
		}

		public float Evaluate(float time) {
			if (keys.Length == 0) {
				return 0;
			}
			if (time <= keys[0].time) {
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++) {
				if (time < keys[i].time) {
					Keyframe a = keys[i - 1], b = keys[i];
					// The value changes in a straight line between keys, unlike Unity, where keys
					// made from only a time and a value have flat tangents and the curve eases
					// between them.
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
