// Part of the plain stand-in of the Unity engine: touches on the screen.
namespace UnityEngine
{
	/// <summary>The state of a finger in the current frame.</summary>
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>One finger on the screen in the current frame.</summary>
	public struct Touch
	{
		/// <summary>Identifies the finger across frames.</summary>
		public int fingerId { get; set; }
		/// <summary>Screen position in pixels, origin bottom left.</summary>
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
}
