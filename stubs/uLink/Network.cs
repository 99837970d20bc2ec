// Stand-in for the uLink networking library: one server or client over TCP on this machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace uLink
{
	/// <summary>
	/// Every message is a kind, a view id, the sender's time, a name and tagged values. Socket threads
	/// only read and queue them; the queue is handled on the main thread at the start of each frame and
	/// never while a scene load is pending, so every callback runs there.
	/// </summary>
	public static class Network
	{
		internal const byte Welcome = 1, Full = 2, Spawned = 3, Rpc = 4, State = 5, Ping = 6, Pong = 7;
		const string Serialize = "uLink_OnSerializeNetworkView";
		class Item { public Peer peer; public int view; public Action run; }

		public static NetworkStatus status { get; private set; }
		public static NetworkPeerType peerType { get; private set; }
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static float sendRate = 15;
		public static bool useProxy;
		/// <summary>Seconds from the machine's UTC clock, the same for every peer on it.</summary>
		public static double time { get { return (DateTime.UtcNow - epoch).TotalSeconds; } }
		public static NetworkPlayer[] connections = new NetworkPlayer[0];

		internal static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
		internal static readonly HashSet<int> gone = new HashSet<int>();
		internal static int listenPort, maxConnections;
		static readonly DateTime epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		static readonly ConcurrentQueue<Item> incoming = new ConcurrentQueue<Item>();
		static readonly List<Item> inbox = new List<Item>();
		static readonly List<Peer> peers = new List<Peer>(), open = new List<Peer>();
		static TcpListener listener;
		static Peer server;
		static int sceneViews, ownViews, playerIds;
		static double nextState, nextPing;

		static Network()
		{
			Engine.FrameStarted += Frame;
			Engine.SceneBuilding += (scene, replacing) =>
			{
				if (!replacing) return;
				gone.RemoveWhere(id => id <= sceneViews);
				sceneViews = 0;
			};
		}

		public static NetworkConnectionError InitializeServer(int maxConnections, int port, bool useNat)
		{
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			// This stub accepts TCP connections on the loopback address only and ignores useNat.
			// uLink's server takes UDP connections from other machines.
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			try { l.Start(); }
			catch (SocketException e)
			{
				Debug.LogError("uLink: cannot listen on port " + port + ": " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			listener = l;
			Network.maxConnections = maxConnections;
			listenPort = port;
			peerType = NetworkPeerType.Server;
			status = NetworkStatus.Connected;
			new Thread(() => Accept(l)) { IsBackground = true }.Start();
			Post(() => { if (listener == l) Engine.Broadcast("uLink_OnServerInitialized"); });
			return NetworkConnectionError.NoError;
		}

		static void Accept(TcpListener l)
		{
			try
			{
				while (true)
				{
					TcpClient c = l.AcceptTcpClient();
					Peer p = new Peer();
					p.Start(c);
					Post(p, 0, () => Admit(p));
				}
			}
			catch (Exception) { }
		}

		public static NetworkConnectionError Connect(HostData host)
		{
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
			Peer p = server = new Peer();
			peerType = NetworkPeerType.Client;
			status = NetworkStatus.Connecting;
			string ip = host.ipAddress ?? "127.0.0.1";
			int port = host.port;
			new Thread(() =>
			{
				TcpClient c = new TcpClient();
				try { c.Connect(ip, port); }
				catch (Exception e)
				{
					Debug.Log("uLink: cannot connect to " + ip + ":" + port + ": " + e.Message);
					c.Close();
					Post(p, 0, () => Lost(p));
					return;
				}
				p.Start(c);
			}) { IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			bool wasServer = isServer;
			if (listener != null)
			{
				listener.Stop();
				listener = null;
				MasterServer.Unregister();
			}
			Peer[] all;
			lock (open) all = open.ToArray();
			foreach (Peer p in all) p.Close();
			peers.Clear();
			server = null;
			connections = new NetworkPlayer[0];
			status = NetworkStatus.Disconnected;
			peerType = NetworkPeerType.Disconnected;
			if (wasServer) Post(() => Engine.Broadcast("uLink_OnServerUninitialized"));
		}

		/// <summary>
		/// In this stub, DisconnectImmediate simply calls Disconnect and does nothing different.
		/// </summary>
		public static void DisconnectImmediate() { Disconnect(); }

		/// <summary>Makes the object here (isMine) and on the other peer, with the same view id.</summary>
		public static GameObject Instantiate(string prefab, Vector3 position, Quaternion rotation, int group, params object[] initialData)
		{
			int id = (isServer ? 1 : 2) << 24 | ++ownViews;
			double t = time;
			object[] values = new object[] { position, rotation }.Concat(initialData ?? new object[0]).ToArray();
			SendAll(Spawned, id, t, prefab, values);
			return Spawn(prefab, id, true, values, t);
		}

		static GameObject Spawn(string prefab, int id, bool mine, object[] values, double t)
		{
			UnityEngine.Object asset = Resources.Load(prefab);
			if (asset == null)
			{
				Debug.LogError("uLink: no prefab " + prefab);
				return null;
			}
			NetworkView.spawning = new NetworkView.Spawn { id = id, mine = mine, data = new BitStream(false, values.Skip(2)) };
			GameObject go;
			try { go = UnityEngine.Object.Instantiate(asset, (Vector3)values[0], (Quaternion)values[1]) as GameObject; }
			finally { NetworkView.spawning = null; }
			NetworkView view = go == null ? null : go.GetComponent<NetworkView>();
			if (view != null)
				go.SendMessage("uLink_OnNetworkInstantiate", new NetworkMessageInfo { timestamp = t, networkView = view }, SendMessageOptions.DontRequireReceiver);
			return go;
		}

		internal static int NextSceneViewID() { return ++sceneViews; }

		internal static void SendAll(byte kind, int id, double t, string name, ICollection<object> values)
		{
			foreach (Peer p in peers) p.Send(kind, id, t, name, values);
		}

		internal static void Post(Action run) { Post(null, 0, run); }

		static void Post(Peer peer, int view, Action run) { incoming.Enqueue(new Item { peer = peer, view = view, run = run }); }

		/// <summary>
		/// Handles queued messages in order; one for a view that does not exist yet waits, and so do the
		/// later ones for that view. Then sends pings and the owned views' state, when due.
		/// </summary>
		static void Frame()
		{
			Item item;
			while (incoming.TryDequeue(out item)) inbox.Add(item);
			HashSet<int> held = new HashSet<int>();
			for (int i = 0; i < inbox.Count && !Application.isLoadingLevel; )
			{
				item = inbox[i];
				if (item.peer != null && item.peer.closed) inbox.RemoveAt(i);
				else if (item.view != 0 && (held.Contains(item.view) || !views.ContainsKey(item.view) && !gone.Contains(item.view)))
				{
					held.Add(item.view);
					i++;
				}
				else
				{
					inbox.RemoveAt(i);
					try { item.run(); }
					catch (Exception e) { Engine.LogException(e); }
				}
			}
			double now = time;
			if (peers.Count > 0 && now >= nextPing)
			{
				nextPing = now + 1;
				SendAll(Ping, 0, now, "", null);
			}
			if (peers.Count == 0 || now < nextState) return;
			nextState = now + 1 / Math.Max(sendRate, 0.01f);
			foreach (NetworkView v in views.Values.ToArray())
			{
				BitStream s = new BitStream(true, null);
				if (v && v.isMine && v.gameObject.activeInHierarchy && v.Call(Serialize, false, new object[] { s }, now) && s.values.Count > 0)
					SendAll(State, v.viewID, now, "", s.values);
			}
		}

		static void Received(Peer p, byte kind, int id, double t, string name, object[] values)
		{
			NetworkView view;
			views.TryGetValue(id, out view);
			if (kind == Welcome && p == server)
			{
				status = NetworkStatus.Connected;
				peers.Add(p);
				connections = new[] { p.player };
				Engine.Broadcast("uLink_OnConnectedToServer");
			}
			else if (kind == Full && p == server)
			{
				Disconnect();
				Engine.Broadcast("uLink_OnFailedToConnect", NetworkConnectionError.TooManyConnectedPlayers);
			}
			else if (kind == Spawned && view == null) Spawn(name, id, false, values, t);
			else if (kind == Rpc && view != null) view.Call(name, true, values, t);
			else if (kind == State && view != null && view.gameObject.activeInHierarchy)
				view.Call(Serialize, false, new object[] { new BitStream(false, values) }, t);
		}

		static void Admit(Peer p)
		{
			if (!isServer || peers.Count >= maxConnections)
			{
				p.Send(Full, 0, time, "", null);
				p.Close();
				return;
			}
			p.player.id = ++playerIds;
			peers.Add(p);
			connections = peers.Select(x => x.player).ToArray();
			p.Send(Welcome, 0, time, "", null);
			MasterServer.PlayerCount(peers.Count);
			Engine.Broadcast("uLink_OnPlayerConnected", p.player);
		}

		/// <summary>The other end closed, or a connect failed.</summary>
		static void Lost(Peer p)
		{
			bool accepted = peers.Contains(p);
			p.Close();
			if (p == server)
			{
				Disconnect();
				if (accepted) Engine.Broadcast("uLink_OnDisconnectedFromServer");
				else Engine.Broadcast("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			}
			else if (accepted)
			{
				peers.Remove(p);
				connections = peers.Select(x => x.player).ToArray();
				MasterServer.PlayerCount(peers.Count);
				Engine.Broadcast("uLink_OnPlayerDisconnected", p.player);
			}
		}

		/// <summary>One TCP connection: sends whole messages under a lock, reads them on its own thread.</summary>
		class Peer
		{
			public readonly NetworkPlayer player = new NetworkPlayer();
			public volatile bool closed;
			TcpClient tcp;

			public Peer() { lock (open) open.Add(this); }

			public void Start(TcpClient client)
			{
				client.NoDelay = true;
				lock (this)
					if (!closed) tcp = client;
				if (tcp != client) client.Close();
				else new Thread(Read) { IsBackground = true }.Start();
			}

			public void Send(byte kind, int id, double t, string name, ICollection<object> values)
			{
				MemoryStream m = new MemoryStream();
				BinaryWriter w = new BinaryWriter(m);
				w.Write(kind); w.Write(id); w.Write(t); w.Write(name ?? "");
				Wire.WriteAll(w, values);
				lock (this)
				{
					if (closed || tcp == null) return;
					try { tcp.GetStream().Write(m.GetBuffer(), 0, (int)m.Length); }
					catch (Exception) { } // the reading thread reports the loss
				}
			}

			public void Close()
			{
				lock (this)
				{
					closed = true;
					if (tcp != null) tcp.Close();
				}
				lock (open) open.Remove(this);
			}

			/// <summary>Answers pings at once (so the round trip is the connection's own); queues the rest.</summary>
			void Read()
			{
				try
				{
					BinaryReader r = new BinaryReader(new BufferedStream(tcp.GetStream()));
					while (true)
					{
						byte kind = r.ReadByte();
						int id = r.ReadInt32();
						double t = r.ReadDouble();
						string name = r.ReadString();
						object[] values = Wire.ReadAll(r);
						if (kind == Ping) Send(Pong, 0, t, "", null);
						else if (kind == Pong)
						{
							int ms = (int)Math.Round((time - t) * 1000);
							player.averagePing = player.pinged ? (player.averagePing * 3 + ms) / 4 : ms;
							player.pinged = true;
						}
						else Post(this, kind == Rpc || kind == State ? id : 0, () => Received(this, kind, id, t, name, values));
					}
				}
				catch (Exception) { }
				Post(this, 0, () => Lost(this));
			}
		}
	}
}
