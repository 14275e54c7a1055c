// Stand-in for the game's web servers: the command line start (port as first arg, 0 = a free one).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = GameServerHost.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
			Console.WriteLine("listening " + port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
