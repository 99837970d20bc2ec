// Stand-in for the uLink networking library: its enums, data types and the wire form of values.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace uLink
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour { }

	public enum NetworkStatus { Disconnected, Connecting, Connected, Disconnecting }
	public enum NetworkPeerType { Disconnected, Server, Client }
	/// <summary>
	/// This stub has only three modes. uLink's RPCMode also has buffered modes.
	/// </summary>
	public enum RPCMode { Server, Others, All }
	public enum NetworkPlayerApproval { Approved, Denied }

	public enum NetworkConnectionError
	{
		NoError, ConnectionFailed, TooManyConnectedPlayers, AlreadyConnectedToServer, CreateSocketOrThreadFailure, MasterServerConnectionFailed
	}

	public enum MasterServerEvent
	{
		RegistrationSucceeded, RegistrationFailedNoServer, RegistrationFailedGameType, RegistrationFailedGameName, RegistrationFailedGameSessionStartCompleted
	}

	/// <summary>The other end of a connection; averagePing is its measured round trip in milliseconds.</summary>
	public class NetworkPlayer
	{
		public int averagePing;
		internal int id;
		internal bool pinged;

		public override string ToString() { return "player " + id; }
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

		internal BitStream(bool writing, IEnumerable<object> data)
		{
			isWriting = writing;
			if (data != null) values.AddRange(data);
		}

		public void Write(object value) { values.Add(value); }

		public T Read<T>() { object v = values[next++]; return v is T ? (T)v : (T)Convert.ChangeType(v, typeof(T)); }

		public sbyte ReadSByte() { return Read<sbyte>(); }
	}

	/// <summary>Values on the wire: a type tag byte, then the value.</summary>
	static class Wire
	{
		static readonly Type[] types =
		{
			typeof(bool), typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int),
			typeof(float), typeof(string), typeof(Vector3), typeof(Quaternion), typeof(double)
		};

		static readonly Action<BinaryWriter, object>[] writers =
		{
			(w, v) => w.Write((bool)v), (w, v) => w.Write((byte)v), (w, v) => w.Write((sbyte)v), (w, v) => w.Write((short)v),
			(w, v) => w.Write((ushort)v), (w, v) => w.Write((int)v), (w, v) => w.Write((float)v), (w, v) => w.Write((string)v),
			(w, v) => { Vector3 p = (Vector3)v; w.Write(p.x); w.Write(p.y); w.Write(p.z); },
			(w, v) => { Quaternion q = (Quaternion)v; w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); },
			(w, v) => w.Write((double)v)
		};

		static readonly Func<BinaryReader, object>[] readers =
		{
			r => r.ReadBoolean(), r => r.ReadByte(), r => r.ReadSByte(), r => r.ReadInt16(), r => r.ReadUInt16(), r => r.ReadInt32(),
			r => r.ReadSingle(), r => r.ReadString(), r => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()),
			r => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()), r => r.ReadDouble()
		};

		public static void Write(BinaryWriter w, object v)
		{
			int tag = v == null ? -1 : Array.IndexOf(types, v.GetType());
			if (tag < 0) throw new ArgumentException("uLink cannot send " + (v == null ? "null" : "a " + v.GetType().Name));
			w.Write((byte)tag);
			writers[tag](w, v);
		}

		public static object Read(BinaryReader r)
		{
			int tag = r.ReadByte();
			if (tag >= readers.Length) throw new InvalidDataException("bad value tag " + tag);
			return readers[tag](r);
		}

		public static void WriteAll(BinaryWriter w, ICollection<object> values)
		{
			w.Write(values == null ? 0 : values.Count);
			foreach (object v in values ?? new object[0]) Write(w, v);
		}

		public static object[] ReadAll(BinaryReader r)
		{
			object[] values = new object[r.ReadInt32()];
			for (int i = 0; i < values.Length; i++) values[i] = Read(r);
			return values;
		}
	}
}
