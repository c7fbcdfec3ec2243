// Stand-in for the game's web servers (account, game, event, news, code): in-memory, for local runs and tests.
using System;
using System.Threading;

namespace GameServerStandIn
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 3001;
			using (Server server = Server.Start(port))
			{
				Console.WriteLine("Game server stand-in on " + server.Url);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
