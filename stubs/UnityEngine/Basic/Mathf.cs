// Part of the plain stand-in of the Unity engine: float math helpers.
using System;

namespace UnityEngine
{
	/// <summary>Float math helpers.</summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		/// <summary>Degrees to radians factor.</summary>
		public const float Deg2Rad = PI / 180f;
		/// <summary>Radians to degrees factor.</summary>
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		/// <summary>value limited to min..max.</summary>
		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		/// <summary>value limited to 0..1.</summary>
		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		/// <summary>Linear interpolation, t clamped to 0..1.</summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}
	}
}
