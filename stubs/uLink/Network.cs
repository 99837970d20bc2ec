// Stand-in for the uLink networking library: peers, views, RPCs and the master server.
using System;
using UnityEngine;

namespace uLink
{
	public class NetworkView : UnityEngine.MonoBehaviour
	{
		public bool isMine = true;
		public BitStream initialData = new BitStream(false, null);

		public static NetworkView Get(Component c) { return c.GetComponent<NetworkView>(); }

		public void RPC(string name, RPCMode mode, params object[] args) { }
	}

	public static class Network
	{
		public static NetworkStatus status { get; private set; }
		public static NetworkPeerType peerType { get; private set; }
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static float sendRate = 15;
		public static bool useProxy;
		public static double time { get { return Time.time; } }
		public static NetworkPlayer[] connections = new NetworkPlayer[0];

		public static NetworkConnectionError InitializeServer(int maxConnections, int port, bool useNat) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		public static NetworkConnectionError Connect(HostData host) { return NetworkConnectionError.ConnectionFailed; }
		public static void Disconnect() { }
		public static void DisconnectImmediate() { }

		public static GameObject Instantiate(string prefab, Vector3 position, Quaternion rotation, int group, params object[] initialData)
		{
			return null;
		}
	}

	public static class MasterServer
	{
		public static string ipAddress;
		public static int port;
		public static float updateRate;

		public static void RegisterHost(string gameType, string gameName, string comment, string gameMode, string gameLevel) { }
		public static HostData[] PollAndRequestHostList(string gameType, float interval) { return new HostData[0]; }
	}
}
