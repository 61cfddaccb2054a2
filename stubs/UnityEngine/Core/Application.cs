// Part of the plain stand-in of the Unity engine: facts about the running application.
namespace UnityEngine
{
	/// <summary>The running application: its folders, platform and log events.</summary>
	public static class Application
	{
		/// <summary>Receives each log message.</summary>
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Raised for each log message, from any thread.</summary>
		public static event LogCallback logMessageReceivedThreaded;

		/// <summary>The folder for saved data, given at the host's start.</summary>
		public static string persistentDataPath { get; internal set; } = string.Empty;

		/// <summary>The folder of the game's data (the resources folder given at the host's start).</summary>
		public static string dataPath { get; internal set; } = string.Empty;

		/// <summary>The platform: the project builds for Android, so the stand-in says Android.</summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		/// <summary>Always true: the game runs.</summary>
		public static bool isPlaying
		{
			get { return true; }
		}

		/// <summary>The application's identifier (none here).</summary>
		public static string bundleIdentifier
		{
			get { return string.Empty; }
		}

		/// <summary>The wanted frame rate; kept, the host's frames are fixed.</summary>
		public static int targetFrameRate { get; set; } = -1;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback threaded = logMessageReceivedThreaded;
			if (threaded != null) {
				threaded(condition, stackTrace, type);
			}
		}

		/// <summary>Drops every log handler (a reset of the host).</summary>
		internal static void ClearLogHandlers()
		{
			logMessageReceivedThreaded = null;
		}
	}

	/// <summary>The platforms the code tells apart.</summary>
	public enum RuntimePlatform
	{
		OSXEditor,
		WindowsEditor,
		IPhonePlayer,
		Android,
		WebGLPlayer,
	}
}
