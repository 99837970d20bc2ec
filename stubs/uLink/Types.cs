// Stand-in for the uLink networking library: its enums and data types.
using System;
using System.Collections.Generic;

namespace uLink
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour { }

	public enum NetworkStatus { Disconnected, Connecting, Connected, Disconnecting }
	public enum NetworkPeerType { Disconnected, Server, Client }
	public enum RPCMode { Server, Others, All }
	public enum NetworkPlayerApproval { Approved, Denied }

	public enum NetworkConnectionError
	{
		NoError, ConnectionFailed, TooManyConnectedPlayers, AlreadyConnectedToServer, CreateSocketOrThreadFailure, MasterServerConnectionFailed
	}

	public enum MasterServerEvent
	{
		RegistrationSucceeded, RegistrationFailedNoServer, RegistrationFailedGameType, RegistrationFailedGameName, RegistrationFailedGameSessionStartCompleted, HostListReceived
	}

	public class NetworkPlayer
	{
		public int averagePing;
	}

	public class HostData
	{
		public string gameType, gameName, gameLevel, comment, ipAddress;
		public int port, connectedPlayers, playerLimit, ping;
	}

	public class NetworkMessageInfo
	{
		public double timestamp;
		public NetworkView networkView;
	}

	/// <summary>Values written in order and read back in the same order.</summary>
	public class BitStream
	{
		internal readonly List<object> values = new List<object>();
		int next;
		public bool isWriting { get; internal set; }
		public bool isReading { get { return !isWriting; } }

		internal BitStream(bool writing, IEnumerable<object> data)
		{
			isWriting = writing;
			if (data != null) values.AddRange(data);
		}

		public void Write(object value) { values.Add(value); }
		public T Read<T>() { return (T)Convert.ChangeType(values[next++], typeof(T)); }
		public sbyte ReadSByte() { return Read<sbyte>(); }
	}
}
