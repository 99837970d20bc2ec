// Stand-in for the engine's player: runs frames in real time and takes a person's (or a script's) commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static partial class Engine
	{
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static Vector2 ScreenPoint(float x, float z)
		{
			Camera cam = Camera.main;
			if (cam == null) throw new UnityException("no main camera");
			return cam.WorldToScreenPoint(new Vector3(x, 0, z));
		}

		/// <summary>The screen point of the world point X,0,Z given from word i on, or of the active object named there.</summary>
		static Vector2 ScreenPoint(string[] w, int i)
		{
			if (w.Length > i + 1) return ScreenPoint(F(w[i]), F(w[i + 1]));
			GameObject target = GameObject.Find(w[i]);
			if (target == null) throw new UnityException("no active object " + w[i]);
			return ScreenPoint(target.transform.position.x, target.transform.position.z);
		}

		static Touch OneTouch(Vector2 p, TouchPhase phase, Vector2 delta = default(Vector2)) { return new Touch { position = p, phase = phase, deltaPosition = delta }; }

		/// <summary>Runs one command of the run loop; `wait` returns its seconds, everything else 0.</summary>
		public static float Command(string line)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return 0;
			string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
			try
			{
				switch (w[0])
				{
					case "click": GUI.click = rest; break;
					case "type":
						GUI.typeField = int.Parse(w[1]);
						GUI.typeText = w.Length > 2 ? rest.Substring(w[1].Length).Trim() : "";
						break;
					case "key": GUI.key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]); break;
					case "mouse": Input.Click(int.Parse(w[1]), ScreenPoint(w, 2)); break;
					case "axis": Input.Hold(string.Join(" ", w, 1, w.Length - 3), F(w[w.Length - 2]), F(w[w.Length - 1])); break;
					case "tap":
					case "press":
						Vector2 p = ScreenPoint(w, 1);
						Input.AddTouches(new[] { OneTouch(p, TouchPhase.Began) }, 0);
						if (w[0] == "press") Input.AddTouches(new[] { OneTouch(p, TouchPhase.Stationary) }, 0.5f);
						Input.AddTouches(new[] { OneTouch(p, TouchPhase.Ended) }, 0);
						break;
					case "drag":
						Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f), d = new Vector2(F(w[1]), F(w[2]));
						Input.AddTouches(new[] { OneTouch(c, TouchPhase.Began) }, 0);
						Input.AddTouches(new[] { OneTouch(c + d, TouchPhase.Moved, d) }, 0);
						Input.AddTouches(new[] { OneTouch(c + d, TouchPhase.Ended) }, 0);
						break;
					case "pinch":
						Vector2 m = new Vector2(Screen.width / 2f, Screen.height / 2f), half = new Vector2(100, 0), grow = new Vector2(F(w[1]) / 2, 0);
						Input.AddTouches(new[] { OneTouch(m + half + grow, TouchPhase.Moved, grow), OneTouch(m - half - grow, TouchPhase.Moved, grow * -1) }, 0);
						break;
					case "wait": return F(w[1]);
					case "screen": Console.Write(ScreenText()); break;
					case "objects": Console.Write(ObjectsText()); break;
					case "quit": Application.Quit(); break;
					default: Console.WriteLine("unknown command: " + w[0]); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is UnityException)
			{
				Console.WriteLine("bad command '" + line + "': " + e.Message);
			}
			return 0;
		}

		/// <summary>The GUI recorded in the last frame, then the enabled GUITexts.</summary>
		public static string ScreenText()
		{
			StringBuilder b = new StringBuilder("--- screen ---\n");
			foreach (string s in GUI.shown) b.AppendLine(s);
			foreach (GUIText t in FindObjectsOfType(typeof(GUIText)).Cast<GUIText>())
				if (t.enabled) b.AppendLine(t.name + ": " + GUI.Plain(t.text));
			return b.Append("---\n").ToString();
		}

		public static string ObjectsText()
		{
			StringBuilder b = new StringBuilder("--- objects ---\n");
			foreach (GameObject go in objects.Where(g => g.activeInHierarchy))
				b.AppendLine(go.name + " [" + go.tag + "] " + go.transform.position);
			return b.Append("---\n").ToString();
		}

		/// <summary>Runs frames in real time at Application.targetFrameRate, one command a frame, until Quit.</summary>
		public static void Run(TextReader input)
		{
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string l;
				while ((l = input.ReadLine()) != null) lines.Add(l);
				lines.Add("quit");
			}) { IsBackground = true };
			reader.Start();
			Stopwatch clock = Stopwatch.StartNew();
			double last = 0, waitUntil = 0;
			while (!QuitRequested)
			{
				string line;
				if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out line))
					waitUntil = clock.Elapsed.TotalSeconds + Command(line);
				double now = clock.Elapsed.TotalSeconds;
				Frame((float)Math.Max(Math.Min(now - last, 0.1), 0.001));
				last = now;
				double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
				double sleep = last + frame - clock.Elapsed.TotalSeconds;
				if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
			}
		}
	}
}
