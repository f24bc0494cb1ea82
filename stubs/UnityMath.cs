// Stand-in for the Unity engine's math and time types (UnityEngine), which can't be had here:
// only the members the scripts and the host call, with Unity's rules.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		/// <summary>
		/// An index other than 0 gives y in this stub, unlike Unity, which throws
		/// IndexOutOfRangeException for any index but 0 and 1.
		/// </summary>
		public float this[int i] => i == 0 ? x : y;
		public static Vector2 zero => new Vector2 (0, 0);
		public static Vector2 down => new Vector2 (0, -1);
		public static Vector2 left => new Vector2 (-1, 0);
		public static Vector2 right => new Vector2 (1, 0);
		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static float Distance (Vector2 a, Vector2 b) => ((Vector3)(a - b)).magnitude;
		public static Vector2 Lerp (Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01 (t);
		public static Vector2 MoveTowards (Vector2 a, Vector2 b, float maxDelta) => Vector3.MoveTowards (a, b, maxDelta);
		public override string ToString () => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 down => new Vector3 (0, -1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01 (t);
		public static Vector3 MoveTowards (Vector3 a, Vector3 b, float maxDelta)
		{
			Vector3 d = b - a;
			return d.magnitude <= maxDelta || d.magnitude == 0 ? b : a + d / d.magnitude * maxDelta;
		}
		public override string ToString () => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	// Keeps the Euler angles only: no script here turns anything, they only read eulerAngles.
	public struct Quaternion
	{
		Vector3 euler;
		public static Quaternion identity => new Quaternion ();
		public Vector3 eulerAngles => new Vector3 ((euler.x + 360) % 360, (euler.y + 360) % 360, (euler.z + 360) % 360);

		// Builds the rotation's axes as Unity does, then reads them back in Unity's Z-X-Y order.
		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards)
		{
			Vector3 z = forward.normalized, x = Vector3.Cross (upwards, z).normalized, y = Vector3.Cross (z, x);
			float deg = 180 / MathF.PI;
			return new Quaternion { euler = new Vector3 (MathF.Asin (Math.Clamp (-z.y, -1, 1)) * deg, MathF.Atan2 (z.x, z.z) * deg, MathF.Atan2 (x.y, y.y) * deg) };
		}
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
		public static float Sin (float f) => MathF.Sin (f);
		public static float Cos (float f) => MathF.Cos (f);
		public static float Clamp01 (float t) => Math.Clamp (t, 0, 1);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01 (t);
		// Halves round to even, as Unity's do.
		public static int RoundToInt (float f) => (int)Math.Round (f);
	}

	public static class Random
	{
		static System.Random random = new System.Random ();
		public static void InitState (int seed) => random = new System.Random (seed);
		// The int form leaves out max; the float form may give either end.
		public static int Range (int min, int max) => max > min ? random.Next (min, max) : min;
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3 (Range (-1f, 1f), Range (-1f, 1f), Range (-1f, 1f)); while (v.magnitude > 1);
				return v;
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// Every frame counts as one sixtieth of a second times timeScale in this stub, unlike
		/// Unity, where deltaTime is the measured time since the last frame.
		/// </summary>
		public static float deltaTime => timeScale / 60;
		/// <summary>
		/// Fixed at 0.02 and read-only in this stub, while Unity lets it be set.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		// Scaled seconds since the host began, which WaitForSeconds counts in.
		public static float time;
	}

	// Unity's EaseInOut curve: flat at both keys, smooth between them.
	public class AnimationCurve
	{
		float t0, v0, t1, v1;
		public static AnimationCurve EaseInOut (float timeStart, float valueStart, float timeEnd, float valueEnd) => new AnimationCurve { t0 = timeStart, v0 = valueStart, t1 = timeEnd, v1 = valueEnd };
		public float Evaluate (float time)
		{
			float u = Mathf.Clamp01 ((time - t0) / (t1 - t0));
			return v0 + (v1 - v0) * u * u * (3 - 2 * u);
		}
	}
}
