// Part of the plain stand-in of the Unity engine: a 2D rectangle.
namespace UnityEngine
{
	/// <summary>A rectangle given by its corner (x, y) and its size.</summary>
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
		{
		}
	}
}
