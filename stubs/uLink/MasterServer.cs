// Stand-in for the uLink networking library: the master server's client (registration and host lists).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace uLink
{
	/// <summary>
	/// Speaks the master server's line protocol with the host named by ULINK_MASTER_SERVER (default
	/// 127.0.0.1) at port; ipAddress is kept for the game but never contacted. A registration lasts as
	/// long as its connection stays open.
	/// </summary>
	public static class MasterServer
	{
		public static string ipAddress;
		public static int port;
		public static float updateRate;

		static TcpClient registration;
		static StreamWriter registered;
		static HostData[] hosts = new HostData[0];
		static double lastRequest = -1e9;
		static bool requesting;

		static string Host { get { string h = Environment.GetEnvironmentVariable("ULINK_MASTER_SERVER"); return string.IsNullOrEmpty(h) ? "127.0.0.1" : h; } }

		static StreamWriter Writer(TcpClient c) { return new StreamWriter(c.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true }; }
		static string Field(object v) { return (v ?? "").ToString().Replace('|', '/').Replace('\n', ' '); }

		static int Number(string s) { int n; return int.TryParse(s, out n) ? n : 0; }

		/// <summary>Runs work on a background thread, then done on the main thread with its result (null on failure).</summary>
		static void Background<T>(Func<T> work, Action<T> done) where T : class
		{
			new Thread(() =>
			{
				T result = null;
				try { result = work(); }
				catch (Exception) { }
				Network.Post(() => done(result));
			}) { IsBackground = true }.Start();
		}

		public static void RegisterHost(string gameType, string gameName, string comment, string gameMode, string gameLevel)
		{
			if (!Network.isServer)
			{
				Network.Post(() => Engine.Broadcast("uLink_OnMasterServerEvent", MasterServerEvent.RegistrationFailedNoServer));
				return;
			}
			Unregister();
			TcpClient c = registration = new TcpClient();
			object[] fields = { gameType, gameName, comment, gameLevel, Network.listenPort, Network.maxConnections, Network.connections.Length };
			string line = "REGISTER " + string.Join("|", fields.Select(Field));
			string host = Host;
			int p = port;
			Background(() =>
			{
				c.Connect(host, p);
				Writer(c).WriteLine(line);
				return new StreamReader(c.GetStream()).ReadLine();
			}, answer => Registered(c, answer));
		}

		static void Registered(TcpClient c, string answer)
		{
			if (registration != c) return;
			if (answer == "OK")
			{
				registered = Writer(c);
				PlayerCount(Network.connections.Length);
				Engine.Broadcast("uLink_OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded);
				return;
			}
			Unregister();
			if (answer == null)
				Engine.Broadcast("uLink_OnFailedToConnectToMasterServer", NetworkConnectionError.MasterServerConnectionFailed);
			else
				Engine.Broadcast("uLink_OnMasterServerEvent", answer.EndsWith("GameType") ? MasterServerEvent.RegistrationFailedGameType : MasterServerEvent.RegistrationFailedGameName);
		}

		internal static void PlayerCount(int connected)
		{
			try { if (registered != null) registered.WriteLine("UPDATE " + connected); }
			catch (Exception) { }
		}

		internal static void Unregister()
		{
			if (registration != null) registration.Close();
			registration = null;
			registered = null;
		}

		/// <summary>
		/// Returns the latest list at once; when the last request is older than interval seconds and
		/// none is running, asks the master server again on a background thread.
		/// </summary>
		public static HostData[] PollAndRequestHostList(string gameType, float interval)
		{
			double now = Network.time;
			if (!requesting && now - lastRequest >= interval)
			{
				requesting = true;
				lastRequest = now;
				string host = Host;
				int p = port;
				Background(() => Request(host, p, gameType), list =>
				{
					requesting = false;
					if (list == null)
						Engine.Broadcast("uLink_OnFailedToConnectToMasterServer", NetworkConnectionError.MasterServerConnectionFailed);
					else
						hosts = list.ToArray();
				});
			}
			return hosts;
		}

		static List<HostData> Request(string host, int p, string gameType)
		{
			using (TcpClient c = new TcpClient())
			{
				c.Connect(host, p);
				c.ReceiveTimeout = 5000;
				StreamReader r = new StreamReader(c.GetStream(), new UTF8Encoding(false));
				StreamWriter w = Writer(c);
				Stopwatch clock = Stopwatch.StartNew();
				w.WriteLine("PING");
				if (r.ReadLine() != "PONG") throw new IOException("no PONG");
				int ping = (int)Math.Round(clock.Elapsed.TotalMilliseconds);
				w.WriteLine("LIST " + gameType);
				List<HostData> list = new List<HostData>();
				for (string line = r.ReadLine(); line != "END"; line = r.ReadLine())
				{
					if (line == null) throw new IOException("host list cut short");
					string[] f = line.StartsWith("HOST ") ? line.Substring(5).Split('|') : new string[0];
					if (f.Length < 7) continue;
					list.Add(new HostData
					{
						gameType = gameType, gameName = f[0], gameLevel = f[1], comment = f[2], ipAddress = f[3],
						port = Number(f[4]), connectedPlayers = Number(f[5]), playerLimit = Number(f[6]), ping = ping
					});
				}
				return list;
			}
		}
	}
}
