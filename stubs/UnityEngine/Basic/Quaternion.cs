// Part of the plain stand-in of the Unity engine: a rotation quaternion.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A rotation as a unit quaternion. Euler angles are in degrees and apply z first, then x,
	/// then y (roll, pitch, yaw), so a yaw of 90 turns forward (0, 0, 1) to right (1, 0, 0).
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>No rotation.</summary>
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>Rotation by angle degrees around axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		/// <summary>Rotation by z degrees around z, then x around x, then y around y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		/// <summary>Rotation from Euler angles in degrees.</summary>
		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		/// <summary>The Euler angles in degrees, each in 0..360.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix elements needed to read back y * x * z.
				float m02 = 2f * (x * z + w * y);
				float m22 = 1f - 2f * (x * x + y * y);
				float m12 = 2f * (y * z - w * x);
				float m10 = 2f * (x * y + w * z);
				float m11 = 1f - 2f * (x * x + z * z);
				float m00 = 1f - 2f * (y * y + z * z);
				float m20 = 2f * (x * z - w * y);

				float sinX = Mathf.Clamp(-m12, -1f, 1f);
				double ex = Math.Asin(sinX);
				double ey, ez;
				if (Math.Abs(sinX) < 0.99999f) {
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else {
					// Looking straight up or down: roll folds into yaw.
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
			}
			set
			{
				this = Euler(value);
			}
		}

		private static float WrapDegrees(double radians)
		{
			float degrees = (float)(radians * Mathf.Rad2Deg) % 360f;
			if (degrees < 0f) {
				degrees += 360f;
			}
			return degrees >= 360f ? 0f : degrees;
		}

		/// <summary>Rotation whose forward (z) axis points along forward, with y as close to upwards as possible.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude < 1e-10f) {
				return identity;
			}
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			if (r.sqrMagnitude < 1e-10f) {
				// Forward is parallel to upwards: take the right axis of a plain pitch up or down.
				Vector3 other = Math.Abs(f.z) > 0.9f ? Vector3.up : new Vector3(0f, 0f, f.y >= 0f ? -1f : 1f);
				r = Vector3.Cross(other, f).normalized;
			}
			Vector3 u = Vector3.Cross(f, r);
			return FromAxes(r, u, f);
		}

		/// <summary>Rotation whose forward axis points along forward, with y upwards.</summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		/// <summary>Quaternion of the rotation matrix whose columns are the axes r, u, f.</summary>
		private static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			float trace = r.x + u.y + f.z;
			Quaternion q;
			if (trace > 0f) {
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			else if (r.x > u.y && r.x > f.z) {
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			else if (u.y > f.z) {
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			else {
				float s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return Normalize(q);
		}

		private static Quaternion Normalize(Quaternion q)
		{
			float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (length < 1e-10f) {
				return identity;
			}
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		/// <summary>The opposite rotation.</summary>
		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		/// <summary>Cosine of half the angle between two rotations' quaternions.</summary>
		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		/// <summary>Spherical interpolation along the shorter arc, t clamped to 0..1.</summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = Dot(a, b);
			if (dot < 0f) {
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			if (dot > 0.9995f) {
				return Lerp(a, b, t);
			}
			double theta = Math.Acos(dot);
			double sinTheta = Math.Sin(theta);
			float wa = (float)(Math.Sin((1.0 - t) * theta) / sinTheta);
			float wb = (float)(Math.Sin(t * theta) / sinTheta);
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}

		/// <summary>Normalized linear interpolation along the shorter arc, t clamped to 0..1.</summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0f) {
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		/// <summary>The rotation b followed by the rotation a.</summary>
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>The point v rotated by q.</summary>
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2 u x (u x v), u the vector part of q.
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object other)
		{
			return other is Quaternion && x == ((Quaternion)other).x && y == ((Quaternion)other).y && z == ((Quaternion)other).z && w == ((Quaternion)other).w;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
		}
	}
}
