// Stand-in for the CyraRex analytics bridge: records the events and screens logged.
using System.Collections.Generic;

namespace CyraRex
{
	public static class Analytics
	{
		public static string AdvertisingID = "";
		public static readonly List<string> events = new List<string>();
		public static readonly List<string> screens = new List<string>();

		public static void LogEvent(string category, string action, string label)
		{
			events.Add(category + "/" + action + "/" + label);
		}

		public static void LogScreen(string screen)
		{
			screens.Add(screen);
		}
	}
}
