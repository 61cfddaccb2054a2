// Part of the plain stand-in of the Unity engine: a 2D vector.
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A 2D vector of floats.</summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>(0, 0).</summary>
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		/// <summary>(1, 1).</summary>
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		/// <summary>Length of the vector.</summary>
		public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y); } }
		/// <summary>Squared length of the vector.</summary>
		public float sqrMagnitude { get { return x * x + y * y; } }

		/// <summary>The vector scaled to length 1, or zero when it is (nearly) zero.</summary>
		public Vector2 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1e-5f ? this / length : zero;
			}
		}

		/// <summary>Scales this vector to length 1 (zero stays zero).</summary>
		public void Normalize()
		{
			this = normalized;
		}

		/// <summary>Sets both components.</summary>
		public void Set(float newX, float newY)
		{
			x = newX;
			y = newY;
		}

		/// <summary>Dot product.</summary>
		public static float Dot(Vector2 a, Vector2 b)
		{
			return a.x * b.x + a.y * b.y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		/// <summary>Drops z.</summary>
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		/// <summary>Adds z = 0.</summary>
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object other)
		{
			return other is Vector2 && this == (Vector2)other;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}
}
