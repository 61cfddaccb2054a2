// Part of the plain stand-in of the Unity engine: colliders. No physics runs; only their settings are kept.
namespace UnityEngine
{
	/// <summary>A 3D collider.</summary>
	public class Collider : Component
	{
		/// <summary>Whether the collider takes part in collisions.</summary>
		public bool enabled = true;
	}

	/// <summary>A box-shaped 3D collider.</summary>
	public class BoxCollider : Collider
	{
		/// <summary>Size of the box in local space.</summary>
		public Vector3 size = Vector3.one;
	}

	/// <summary>A 2D collider.</summary>
	public class Collider2D : Behaviour
	{
	}

	/// <summary>A box-shaped 2D collider.</summary>
	public class BoxCollider2D : Collider2D
	{
		/// <summary>Size of the box in local space.</summary>
		public Vector2 size = Vector2.one;
	}
}
