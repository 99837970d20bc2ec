using GameServer;

namespace GO.Tests
{
	/// <summary>The account and master server stand-ins, started once in the test process on ports of their own.</summary>
	static class Servers
	{
		public const string AccountUrl = "http://127.0.0.1:27580/";
		public const int MasterPort = 27579;
		static bool started;

		public static void Start()
		{
			if (started) return;
			started = true;
			new AccountServer(AccountUrl).Start();
			new MasterServer(MasterPort).Start();
			milaFen.SrvRequest.Url = AccountUrl;
		}
	}
}
