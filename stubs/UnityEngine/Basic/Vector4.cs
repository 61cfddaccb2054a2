// Part of the plain stand-in of the Unity engine: a 4D vector.
namespace UnityEngine
{
	/// <summary>A 4D vector of floats.</summary>
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}
}
