// Part of the plain stand-in of the Unity engine: the log, printed to standard output.
using System;

namespace UnityEngine
{
	/// <summary>The engine's log: each message is printed and handed to Application's log events.</summary>
	public static class Debug
	{
		private static readonly object lock_ = new object();

		/// <summary>Logs a message.</summary>
		public static void Log(object message)
		{
			Write(LogType.Log, Text(message), string.Empty);
		}

		/// <summary>Logs a warning.</summary>
		public static void LogWarning(object message)
		{
			Write(LogType.Warning, Text(message), string.Empty);
		}

		/// <summary>Logs an error.</summary>
		public static void LogError(object message)
		{
			Write(LogType.Error, Text(message), string.Empty);
		}

		/// <summary>Logs an error built with string.Format.</summary>
		public static void LogErrorFormat(string format, params object[] args)
		{
			Write(LogType.Error, string.Format(format, args), string.Empty);
		}

		/// <summary>Logs an exception with its stack trace.</summary>
		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
		}

		/// <summary>Logs the message as a failed assertion when the condition is false.</summary>
		public static void Assert(bool condition, object message)
		{
			if (!condition) {
				Write(LogType.Assert, Text(message), string.Empty);
			}
		}

		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		private static void Write(LogType type, string condition, string stackTrace)
		{
			lock (lock_) {
				switch (type) {
				case LogType.Log:
					Console.WriteLine(condition);
					break;
				case LogType.Exception:
					Console.WriteLine("[exception] " + condition + Environment.NewLine + stackTrace);
					break;
				default:
					Console.WriteLine("[" + type.ToString().ToLowerInvariant() + "] " + condition);
					break;
				}
			}
			Application.RaiseLog(condition, stackTrace, type);
		}
	}

	/// <summary>The kind of a log message.</summary>
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception,
	}
}
