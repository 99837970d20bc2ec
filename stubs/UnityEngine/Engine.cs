// Stand-in for the engine's player loop: object lifetimes, messages, coroutines, scenes and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<Object>> assetBuilders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static readonly List<KeyValuePair<string, bool>> levelLoads = new List<KeyValuePair<string, bool>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<GameObject> deferred;
		internal static bool buildingAsset;
		internal static int frameCount;
		static float fixedAccumulator;

		/// <summary>Exceptions thrown by scripts, logged and kept as the engine does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Runs once a frame before Update; the network stand-in handles its messages here.</summary>
		public static event Action FrameStarted;
		/// <summary>Runs before a scene is built, with true when it replaces the others.</summary>
		public static event Action<string, bool> SceneBuilding;
		public static bool QuitRequested { get; internal set; }

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void AddAsset(string path, Func<Object> build) { assetBuilders[path] = build; }

		internal static Object LoadAsset(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset)) return asset;
			Func<Object> build;
			if (!assetBuilders.TryGetValue(path, out build)) return null;
			bool was = buildingAsset;
			buildingAsset = true;
			try { asset = build(); }
			finally { buildingAsset = was; }
			asset.isAsset = true;
			return assets[path] = asset;
		}

		internal static void Register(GameObject go)
		{
			if (go.isAsset) return;
			objects.Add(go);
			if (deferred != null) deferred.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c.isAsset) return;
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (deferred == null && c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake", new object[0]);
			}
			if (c is Behaviour && ((Behaviour)c).enabled && !c.destroyed) Send(c, "OnEnable", new object[0]);
		}

		/// <summary>Objects made inside build wait for their Awake until all of them exist.</summary>
		internal static T Deferred<T>(Func<T> build)
		{
			if (deferred != null) return build();
			deferred = new List<GameObject>();
			List<GameObject> made = deferred;
			T result;
			try { result = build(); }
			finally { deferred = null; }
			foreach (GameObject go in made)
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.awoken) Wake(c);
			return result;
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (active) Wake(c);
				else if (c.awoken && c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable", new object[0]);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
			if (!active) coroutines.ForEach(co => { if (co.owner.gameObject == go) co.done = true; });
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in a.GetTypes())
					if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
			throw new UnityException("no component type " + name);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return methods[key] = m;
		}

		/// <summary>Calls a message method if the component has one; an IEnumerator result starts a coroutine.</summary>
		internal static bool Send(Component c, string name, object[] args)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			object result = Invoke(m, c, m.GetParameters().Length == 0 ? null : args);
			if (result is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
			return true;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (ArgumentException e) { LogException(e); }
			catch (TargetParameterCountException e) { LogException(e); }
			return null;
		}

		internal static void LogException(Exception e)
		{
			Errors.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>Sends a message to every script of every active object.</summary>
		public static void Broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, name, args);
		}

		static void Dispatch(string name)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && Method(b.GetType(), name) != null)
					Send(b, name, new object[0]);
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awoken && !b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start", new object[0]);
				}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine co = new Coroutine { routine = routine, owner = owner, method = method };
			// A coroutine on an inactive or destroyed object is handed back already done and
			// nothing is logged here, whereas Unity reports an error when StartCoroutine is called
			// on an inactive object.
			if (routine == null || owner.destroyed || !owner.gameObject.activeInHierarchy) { co.done = true; return co; }
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (method == null || co.method == method)) co.done = true;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e)
			{
				LogException(e);
				co.done = true;
				return;
			}
			co.wait = co.routine.Current;
			co.frame = frameCount;
			if (co.wait is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)co.wait).seconds;
		}

		static bool Ready(Coroutine co)
		{
			if (co.wait is WaitForSeconds) return Time.time >= co.until - 1e-5f;
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			if (co.wait is WWW) return ((WWW)co.wait).isDone;
			return frameCount > co.frame;
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)) co.done = true;
				if (!co.done && Ready(co)) Step(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		internal static void Destroy(Object o, float delay)
		{
			if (!ReferenceEquals(o, null)) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		static void FlushDestroys()
		{
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (d.Value <= Time.time + 1e-5f)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				go.transform.destroyed = true;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c.awoken && c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Send(c, "OnDisable", new object[0]);
				if (c.awoken) Send(c, "OnDestroy", new object[0]);
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			}
			o.destroyed = true;
			if (o is MonoBehaviour) StopCoroutines((MonoBehaviour)o, null);
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject)) return objects.Where(g => g.activeInHierarchy).ToArray();
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		}

		internal static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		/// <summary>
		/// Copies an object and its children as the engine copies a prefab: new components, public
		/// serialized fields and built-in settings copied, references inside the copy pointed at the copies.
		/// </summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Deferred(() =>
			{
				bool was = buildingAsset;
				buildingAsset = false;
				GameObject root = CopyTree(source.transform, null, map);
				buildingAsset = was;
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				root.name = source.name + "(Clone)";
				if (position.HasValue)
				{
					root.transform.position = position.Value;
					root.transform.rotation = rotation;
				}
				return root;
			});
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.gameObject.tag, layer = source.gameObject.layer };
			if (!source.gameObject.activeSelf) go.SetActive(false);
			map[source.gameObject] = go;
			map[source] = go.transform;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = parent == null ? source.position : source.localPosition;
			go.transform.localRotation = parent == null ? source.rotation : source.localRotation;
			go.transform.localScale = source.localScale;
			foreach (Component c in source.gameObject.components)
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					map[c] = n;
					go.Attach(n);
				}
			foreach (Transform child in source.children) CopyTree(child, go.transform, map);
			return go;
		}

		static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool builtIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// For script types only public fields without NonSerialized are copied, so a
					// private field marked SerializeField keeps its default in the copy, though
					// Unity would copy it; a field holding an instance of a serializable class is
					// also shared by reference between original and copy, where Unity gives the
					// copy its own instance.
					if (!builtIn && (!f.IsPublic || f.IsNotSerialized)) continue;
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(copy, Remap(f.GetValue(source), map, builtIn));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map, bool builtIn)
		{
			Object o = value as Object;
			if (builtIn && value is Material) return ((Material)value).Clone();
			if (o != null && map.ContainsKey(o)) return map[o];
			Array a = value as Array;
			if (a == null) return value;
			a = (Array)a.Clone();
			for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map, builtIn), i);
			return a;
		}

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
		internal static string SceneName(int index) { return scenes[index].Key; }

		static void LoadLevels()
		{
			while (levelLoads.Count > 0)
			{
				KeyValuePair<string, bool> load = levelLoads[0];
				int index = SceneIndex(load.Key);
				if (index < 0)
				{
					levelLoads.RemoveAt(0);
					Debug.LogError("Level '" + load.Key + "' could not be loaded");
					continue;
				}
				if (!load.Value)
				{
					foreach (GameObject go in objects.ToArray())
						if (go.transform.parentT == null && !go.keep) DestroyNow(go);
					Application.loadedLevel = index;
					Application.loadedLevelName = load.Key;
				}
				if (SceneBuilding != null) SceneBuilding(load.Key, !load.Value);
				levelLoads.RemoveAt(0);
				Deferred(() => { scenes[index].Value(); return 0; });
			}
		}

		/// <summary>One frame of the player loop, dt seconds long.</summary>
		public static void Frame(float dt)
		{
			frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			// A script destroyed in its Awake goes before it would start.
			FlushDestroys();
			StartPending();
			if (FrameStarted != null) FrameStarted();
			fixedAccumulator += Time.deltaTime;
			// The number of fixed steps in one frame has no cap here: a dt of 1 second runs about
			// 50 FixedUpdate steps at the default 0.02, whereas Unity limits the time taken into
			// one frame by Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				float frameDelta = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Dispatch("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.deltaTime = frameDelta;
			}
			FlushDestroys();
			StartPending();
			Input.MouseOver();
			Dispatch("Update");
			ResumeCoroutines();
			FlushDestroys();
			Dispatch("LateUpdate");
			GUI.BeginFrame();
			Dispatch("OnGUI");
			GUI.EndFrame();
			FlushDestroys();
			LoadLevels();
			Input.EndFrame();
		}

		/// <summary>Runs frames of a fixed length for the given game time (tests).</summary>
		public static void Step(float seconds, float frameTime = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += frameTime) Frame(frameTime);
		}

		/// <summary>Destroys every object and forgets all state; scenes and assets stay registered.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			doomed.Clear();
			levelLoads.Clear();
			Errors.Clear();
			QuitRequested = false;
			Time.time = 0;
			Input.Clear();
			GUI.Clear();
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadAsset(path); }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static bool isLoadingLevel { get { return Engine.levelLoads.Count > 0; } }
		public static void LoadLevel(string name) { Engine.levelLoads.Add(new KeyValuePair<string, bool>(name, false)); }
		public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index)); }
		public static void LoadLevelAdditive(string name) { Engine.levelLoads.Add(new KeyValuePair<string, bool>(name, true)); }

		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit");
			Engine.QuitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;
		/// <summary>
		/// Always 1920 by 1080 in this stub, unlike Unity, where this reports the display's actual
		/// current mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

		public static void SetResolution(int w, int h, bool full)
		{
			// The new size shows in width and height at once in this stub, while Unity applies a
			// resolution change only after the current frame ends; width and height here are also
			// writable fields rather than Unity's read-only properties.
			width = w;
			height = h;
			fullScreen = full;
		}
	}
}
