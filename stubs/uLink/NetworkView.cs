// Stand-in for the uLink networking library: the network view, one id for an object on both peers.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace uLink
{
	/// <summary>
	/// A view made by Network.Instantiate gets its id, owner and initial data in its constructor, so
	/// they are known before any Awake of the new object; a view that a scene holds numbers itself in
	/// Awake, in scene order, which is the same on both peers.
	/// </summary>
	public class NetworkView : UnityEngine.MonoBehaviour
	{
		internal class Spawn { public int id; public bool mine; public BitStream data; }

		[ThreadStatic] internal static Spawn spawning;

		[NonSerialized] public bool isMine = true;
		[NonSerialized] public BitStream initialData = new BitStream(false, null);
		internal int viewID;

		public NetworkView()
		{
			Spawn s = spawning;
			spawning = null;
			if (s == null) return;
			viewID = s.id;
			isMine = s.mine;
			initialData = s.data;
		}

		public static NetworkView Get(Component c) { return c.GetComponent<NetworkView>(); }

		void Awake()
		{
			if (viewID == 0) viewID = Network.NextSceneViewID();
			Network.views[viewID] = this;
			Network.gone.Remove(viewID);
		}

		void OnDestroy()
		{
			NetworkView v;
			if (Network.views.TryGetValue(viewID, out v) && ReferenceEquals(v, this))
			{
				Network.views.Remove(viewID);
				Network.gone.Add(viewID);
			}
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			args = args ?? new object[0];
			double t = Network.time;
			if (mode == RPCMode.All || mode == RPCMode.Server && Network.isServer) Call(name, true, args, t);
			if (mode != RPCMode.Server || !Network.isServer) Network.SendAll(Network.Rpc, viewID, t, name, args);
		}

		/// <summary>
		/// Calls every method of that name on this object's scripts (and its children's, for an RPC, which
		/// must be marked [RPC]); a method with one more parameter also gets the message info.
		/// </summary>
		internal bool Call(string name, bool rpc, object[] args, double timestamp)
		{
			NetworkMessageInfo info = new NetworkMessageInfo { timestamp = timestamp, networkView = this };
			bool found = false;
			foreach (UnityEngine.MonoBehaviour b in GetComponentsInChildren<UnityEngine.MonoBehaviour>())
			{
				if (!rpc && b.gameObject != gameObject) continue;
				for (Type t = b.GetType(); t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || rpc && !m.IsDefined(typeof(UnityEngine.RPC), true) || m.GetBaseDefinition().DeclaringType != t) continue;
						found = true;
						try
						{
							object[] a = m.GetParameters().Length == args.Length + 1 ? args.Concat(new object[] { info }).ToArray() : args;
							IEnumerator co = m.Invoke(b, a) as IEnumerator;
							if (co != null) b.StartCoroutine(co);
						}
						catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
					}
			}
			if (rpc && !found) Debug.LogError("uLink: no [RPC] method " + name + " on " + this.name);
			return found;
		}
	}
}
