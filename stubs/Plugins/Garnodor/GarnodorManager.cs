// Stand-in for the device bridge's GarnodorManager: its callbacks are plain delegates, raised by PGS.SignIn or by the host.
using System;

public static class GarnodorManager
{
	public static Action<bool> connectivityChangedEvent;
	public static Action<string> authenticationSucceededEvent;
}
