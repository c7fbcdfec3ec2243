// Stand-in for the game's web servers (account, game, event, news, code): in-memory, for local runs and tests.
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 3001;
			using (Server server = Start(port))
			{
				Console.WriteLine("Game server stand-in on " + server.Url + ": " + server.Events.Count + " events, " + server.Tracks.Count + " tracks, " + server.News.Count + " news from content.json");
				Thread.Sleep(Timeout.Infinite);
			}
		}

		// The stand-in with its content from content.json beside the program.
		public static Server Start(int port)
		{
			Server server = Server.Start(port);
			server.LoadContent(Path.Combine(AppContext.BaseDirectory, "content.json"));
			return server;
		}
	}
}
