// Stand-in for the device bridge's Tools: the install referrer and whether the connection monitor runs.
public static class Tools
{
	public static string referrer = "";
	public static bool connectionMonitorEnabled;

	public static void enableConnectionMonitor()
	{
		connectionMonitorEnabled = true;
	}

	public static void disableConnectionMonitor()
	{
		connectionMonitorEnabled = false;
	}
}
