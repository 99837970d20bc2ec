// Stand-in for the game's master server: keeps registered hosts and lists them by game type, over TCP lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class MasterServer
	{
		private class Host
		{
			public string gameType, gameName, comment, gameLevel, ipAddress, port, playerLimit, connectedPlayers;
		}

		private readonly TcpListener listener;
		private readonly List<Host> hosts = new List<Host>();

		public MasterServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public void Start()
		{
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		private void Accept()
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			Host host = null;
			string ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
			try
			{
				using (client)
				using (StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false)))
				using (StreamWriter writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true })
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						line = line.TrimEnd('\r');
						int space = line.IndexOf(' ');
						string command = space < 0 ? line : line.Substring(0, space);
						string rest = space < 0 ? "" : line.Substring(space + 1);

						if (command == "REGISTER")
						{
							string[] f = rest.Split('|');
							Array.Resize(ref f, 7);
							for (int i = 0; i < f.Length; i++)
								f[i] = f[i] ?? "";
							if (f[1].Length == 0 || f[0].Length == 0)
							{
								writer.WriteLine(f[1].Length == 0 ? "FAIL GameName" : "FAIL GameType");
								continue;
							}
							Remove(host);
							host = new Host { gameType = f[0], gameName = f[1], comment = f[2], gameLevel = f[3],
								port = f[4], playerLimit = f[5], connectedPlayers = f[6], ipAddress = ip };
							lock (hosts)
								hosts.Add(host);
							writer.WriteLine("OK");
						}
						else if (command == "UPDATE")
						{
							if (host != null)
								lock (hosts)
									host.connectedPlayers = rest;
						}
						else if (command == "UNREGISTER")
						{
							Remove(host);
							host = null;
						}
						else if (command == "LIST")
						{
							StringBuilder answer = new StringBuilder();
							lock (hosts)
							{
								foreach (Host h in hosts)
								{
									if (h.gameType == rest)
										answer.Append("HOST " + string.Join("|", new string[] { h.gameName, h.gameLevel, h.comment,
											h.ipAddress, h.port, h.connectedPlayers, h.playerLimit }) + "\n");
								}
							}
							writer.Write(answer.Append("END\n").ToString());
						}
						else if (command == "PING")
							writer.WriteLine("PONG");
					}
				}
			}
			catch (IOException) { }
			finally
			{
				Remove(host);
			}
		}

		private void Remove(Host host)
		{
			if (host == null)
				return;
			lock (hosts)
				hosts.Remove(host);
		}
	}
}
