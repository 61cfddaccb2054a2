// Part of the plain stand-in of the Unity engine: game time, advanced by the host's frames only.
namespace UnityEngine
{
	/// <summary>Time of the frame loop: each frame lasts 1/60 s, so runs repeat exactly.</summary>
	public static class Time
	{
		/// <summary>The length of one frame in seconds.</summary>
		internal const float FrameLength = 1f / 60f;

		/// <summary>Seconds the last frame took.</summary>
		public static float deltaTime
		{
			get { return FrameLength; }
		}

		/// <summary>Game time at the start of this frame, in seconds.</summary>
		public static float time { get; internal set; }

		/// <summary>Seconds since the start (frames times the frame length).</summary>
		public static float realtimeSinceStartup
		{
			get { return time; }
		}

		/// <summary>The number of frames begun since the start.</summary>
		public static int frameCount { get; internal set; }
	}
}
