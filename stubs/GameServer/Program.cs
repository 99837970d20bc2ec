// Stand-in for the game's account server and master server: starts both and keeps running.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:27480/";
			int port = args.Length > 1 ? int.Parse(args[1]) : 27479;

			AccountServer accounts = new AccountServer(prefix);
			accounts.Start();
			Console.WriteLine("account server on " + prefix);

			MasterServer master = new MasterServer(port);
			master.Start();
			Console.WriteLine("master server on 127.0.0.1:" + port);

			Thread.Sleep(Timeout.Infinite);
		}
	}
}
