// Part of the plain stand-in of the Unity engine: the screen.
namespace UnityEngine
{
	/// <summary>The device's screen: a fixed 1920x1080 landscape display.</summary>
	public static class Screen
	{
		/// <summary>Width in pixels.</summary>
		public static int width { get { return 1920; } }
		/// <summary>Height in pixels.</summary>
		public static int height { get { return 1080; } }
		/// <summary>Seconds of no input before the screen dims (see SleepTimeout); only kept.</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	/// <summary>Values for Screen.sleepTimeout.</summary>
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
