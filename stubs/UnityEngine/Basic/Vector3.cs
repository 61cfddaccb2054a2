// Part of the plain stand-in of the Unity engine: a 3D vector.
using System.Globalization;

namespace UnityEngine
{
	/// <summary>A 3D vector of floats (left-handed: x right, y up, z forward).</summary>
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>A vector with z = 0.</summary>
		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			this.z = 0f;
		}

		/// <summary>(0, 0, 0).</summary>
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		/// <summary>(1, 1, 1).</summary>
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		/// <summary>(0, 1, 0).</summary>
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		/// <summary>(0, 0, 1).</summary>
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		/// <summary>(1, 0, 0).</summary>
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		/// <summary>Length of the vector.</summary>
		public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }
		/// <summary>Squared length of the vector.</summary>
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		/// <summary>The vector scaled to length 1, or zero when it is (nearly) zero.</summary>
		public Vector3 normalized { get { return Normalize(this); } }

		/// <summary>Scales this vector to length 1 (zero stays zero).</summary>
		public void Normalize()
		{
			this = Normalize(this);
		}

		/// <summary>The vector scaled to length 1, or zero when it is (nearly) zero.</summary>
		public static Vector3 Normalize(Vector3 v)
		{
			float length = v.magnitude;
			return length > 1e-5f ? v / length : zero;
		}

		/// <summary>Dot product.</summary>
		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		/// <summary>Cross product.</summary>
		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>Component-wise product.</summary>
		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			return other is Vector3 && this == (Vector3)other;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
