using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using GO;
using UnityEngine;
using Xunit;

namespace GO.Tests
{
	/// <summary>Leaves no network peer open, and fails a test whose game scripts threw, as the engine logs and goes on.</summary>
	public abstract class GameTest : IDisposable
	{
		public void Dispose()
		{
			uLink.Network.Disconnect();
			Assert.Empty(Engine.Errors);
		}
	}

	/// <summary>Starts the game as the player does, and drives it with the run loop's commands.</summary>
	static class Game
	{
		public static void Start()
		{
			Servers.Start();
			milaFen.SrvRequest.Url = Servers.AccountUrl;
			Scenes.Register();
			Engine.Reset();
			typeof(AppManager).GetProperty("CurrentScene").SetValue(null, GameScene.Login);
			typeof(AppManager).GetField("masterLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			User.Logout();
			UIMessage.Del();
			Application.LoadLevel(0);
			Engine.Step(0.1f);
		}

		/// <summary>Runs commands one a frame; `wait` steps the game that long.</summary>
		public static void Do(params string[] commands)
		{
			foreach (string c in commands)
			{
				float wait = Engine.Command(c);
				Engine.Step(Math.Max(wait, 0.04f));
			}
		}

		public static string Screen { get { return Engine.ScreenText(); } }

		/// <summary>Steps frames, giving the servers real time to answer, until the condition holds.</summary>
		public static void Until(Func<bool> condition, float seconds = 5)
		{
			Stopwatch clock = Stopwatch.StartNew();
			for (int frame = 0; !condition(); frame++)
			{
				Assert.True(frame * 0.02f < seconds || clock.Elapsed.TotalSeconds < 5, "timed out; screen:\n" + Screen);
				Engine.Step(0.02f);
				if (frame % 5 == 0) Thread.Sleep(1);
			}
		}

		/// <summary>Runs frames in real time until the condition holds, for games that talk to another.</summary>
		public static void Live(Func<bool> condition, float seconds = 20)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out; screen:\n" + Screen);
				Engine.Step(0.02f);
				Thread.Sleep(20);
			}
		}

		public static void LiveShown(string text, float seconds = 20) { Live(() => Screen.Contains(text), seconds); }

		public static void UntilShown(string text, float seconds = 5) { Until(() => Screen.Contains(text), seconds); }

		/// <summary>A logged-in player on the main menu, with the items loaded.</summary>
		public static void ToLobby(string name)
		{
			DataStore.Vehicles = new VehicleMeta[3];
			Start();
			User.Login(name);
			AppManager.LoadLobby();
			Until(() => DataStore.GetVehicle(VehiclePrefab.TerraHulk) != null);
			UntilShown("[MULTIPLAYER GAME]");
		}

		public static void LogIn(string name)
		{
			Do("click REGISTER", "type 1 " + name, "type 2 pw", "click REGISTER");
			UntilShown("registered");
			Do("click BACK", "type 1 " + name, "type 2 pw", "click LOGIN");
			UntilShown("[PLAY AGAINST AI]");
		}
	}
}

namespace GO.Tests
{
	/// <summary>A tutorial battle started from the main menu, and what a player does in it.</summary>
	static class Battle
	{
		public static void Start(int tutorial)
		{
			Game.ToLobby("player");
			Game.Do("click PLAY AGAINST AI", "click TUTORIAL " + tutorial);
			Game.UntilShown("onScreenText: GO");
		}

		public static string At(Vector3 p) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", p.x, p.z); }
		public static void Click(int button, Vector3 p) { Game.Do("mouse " + button + " " + At(p)); }
		public static void Click(int button, Component c) { Click(button, c.transform.position); }
		public static void Click(int button, Vehicle v) { Game.Do("mouse " + button + " " + v.name); }

		public static Nap[] Markers(string tag) { return System.Array.FindAll(UnityEngine.Object.FindObjectsOfType(typeof(Nap)), o => ((Nap)o).tag == tag).Cast<Nap>().ToArray(); }
		public static LifeBar Life(Vehicle v) { return v.GetComponentsInChildren<LifeBar>()[0]; }
		public static bool Damaged(Vehicle v) { return Life(v).currentHP < v.Param.HP; }
		public static string Message { get { return GameObject.Find("onScreenText").GetComponent<GUIText>().text; } }
	}
}
