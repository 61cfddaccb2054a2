// Stand-in for Firebase Analytics (Firebase.Analytics): prints each event it is asked to log and sends nothing.
using System;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name)
		{
			Console.WriteLine("[sdk] FirebaseAnalytics.LogEvent " + name);
		}
	}
}
