// Stand-in for the Unity engine's math types (UnityEngine.Vector2, Vector3, Mathf, Random), with
// only the members that the project's scripts call, working as Unity defines them.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero {
			get { return new Vector2 (0, 0); }
		}

		public static Vector2 down {
			get { return new Vector2 (0, -1); }
		}

		public float SqrMagnitude () {
			return x * x + y * y;
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) {
			return new Vector2 (a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator * (Vector2 v, float f) {
			return new Vector2 (v.x * f, v.y * f);
		}

		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2 (v.x, v.y);
		}

		public static implicit operator Vector3 (Vector2 v) {
			return new Vector3 (v.x, v.y, 0);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude {
			get { return (float)Math.Sqrt (x * x + y * y + z * z); }
		}

		public Vector3 normalized {
			// A vector shorter than 1e-5 is still scaled to length 1 here; Unity's normalized
			// gives zero for such a vector, which this gives only at zero length.
			get { return magnitude > 0 ? this * (1 / magnitude) : this; }
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 v, float f) {
			return new Vector3 (v.x * f, v.y * f, v.z * f);
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Atan (float f) { return (float)Math.Atan (f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static int Max (int a, int b) { return Math.Max (a, b); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }

		/// <summary>1 for zero and positive values, as in Unity.</summary>
		public static float Sign (float f) { return f >= 0 ? 1 : -1; }

		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }

		/// <summary>The shortest signed difference from current to target, in (-180, 180].</summary>
		public static float DeltaAngle (float current, float target) {
			float delta = (target - current) % 360f;
			if (delta < 0) {
				delta += 360f;
			}
			return delta > 180f ? delta - 360f : delta;
		}
	}

	public static class Random {
		private static System.Random generator = new System.Random ();

		public static void InitState (int seed) {
			generator = new System.Random (seed);
		}

		/// <summary>Both ends included.</summary>
		public static float Range (float min, float max) {
			return min + (float)(generator.Next () / (double)(int.MaxValue - 1)) * (max - min);
		}

		/// <summary>The max is left out; an empty range gives min.</summary>
		public static int Range (int min, int max) {
			return max > min ? generator.Next (min, max) : min;
		}
	}
}
