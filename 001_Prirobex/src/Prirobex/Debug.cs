using System;

namespace Prirobex
{
	/// <summary>
	/// The framework's log. Every call is handed on to the engine's log (UnityEngine.Debug):
	/// SysLog* carry the framework's own messages, Log* the game's, LogConsole* those meant for the
	/// console. A log raised while another is being handed on (MgrBase's log hook echoing the
	/// engine's message back) is not handed on again, so the hook cannot loop.
	/// </summary>
	public class Debug
	{
		[ThreadStatic]
		private static bool handingOn_;

		//==========================================
		// Framework log
		//==========================================
		public static void SysLog( object message ) {
			HandOn( () => UnityEngine.Debug.Log( message ) );
		}

		public static void SysLogWarning( object message ) {
			HandOn( () => UnityEngine.Debug.LogWarning( message ) );
		}

		public static void SysLogError( object message ) {
			HandOn( () => UnityEngine.Debug.LogError( message ) );
		}

		//==========================================
		// Log
		//==========================================
		public static void Log( object message ) {
			HandOn( () => UnityEngine.Debug.Log( message ) );
		}

		public static void LogWarning( object message ) {
			HandOn( () => UnityEngine.Debug.LogWarning( message ) );
		}

		public static void LogError( object message ) {
			HandOn( () => UnityEngine.Debug.LogError( message ) );
		}

		public static void LogErrorFormat( string format, params object[] args ) {
			HandOn( () => UnityEngine.Debug.LogErrorFormat( format, args ) );
		}

		public static void LogException( Exception exception ) {
			HandOn( () => UnityEngine.Debug.LogException( exception ) );
		}

		public static void Assert( bool condition, object message ) {
			HandOn( () => UnityEngine.Debug.Assert( condition, message ) );
		}

		//==========================================
		// Console log (also found by name through reflection)
		//==========================================
		public static void LogConsole( object message ) {
			HandOn( () => UnityEngine.Debug.Log( message ) );
		}

		public static void LogConsoleError( object message ) {
			HandOn( () => UnityEngine.Debug.LogError( message ) );
		}

		//==========================================
		// Private
		//==========================================
		private static void HandOn( Action log ) {
			if ( handingOn_ ) {
				return;
			}
			handingOn_ = true;
			try {
				log();
			} finally {
				handingOn_ = false;
			}
		}
	}
}

/// <summary>
/// The framework's log for files of the global namespace, which import both UnityEngine and
/// Prirobex.
/// </summary>
public class Debug : Prirobex.Debug
{
}
