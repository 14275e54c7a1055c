// Stand-in for Unity's UnityEngine.Debug: the log goes to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool quiet = Environment.GetEnvironmentVariable("GAME_LOG") == null;
		public static int errorCount;

		public static void Log(object message)
		{
			// Unlike Unity, nothing prints unless GAME_LOG is set; LogException prints either way.
			if (!quiet)
			{
				Console.Error.WriteLine(message);
			}
		}

		public static void LogWarning(object message)
		{
			Log("Warning: " + message);
		}

		public static void LogError(object message)
		{
			errorCount++;
			Log("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			errorCount++;
			Console.Error.WriteLine(exception);
		}
	}
}
