using System;
using GameServer;

namespace GO.Tests
{
	/// <summary>
	/// The account and master server stand-ins on the game's own ports, started once in the test
	/// process; where they already run, the running ones serve.
	/// </summary>
	static class Servers
	{
		public const string AccountUrl = "http://127.0.0.1:27480/";
		static readonly string run = new Random().Next(1000, 9999).ToString();
		static bool started;

		public static void Start()
		{
			if (started) return;
			started = true;
			try { new AccountServer(AccountUrl).Start(); } catch (Exception) { }
			try { new MasterServer(27479).Start(); } catch (Exception) { }
		}

		/// <summary>An account name of this test run, so a server that outlives the run takes it again.</summary>
		public static string Name(string name) { return name + run; }
	}
}
