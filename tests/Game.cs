using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using GO;
using UnityEngine;
using Xunit;

namespace GO.Tests
{
	/// <summary>Starts the game as the player does, and drives it with the run loop's commands.</summary>
	static class Game
	{
		public static void Start(int scene = 0)
		{
			Servers.Start();
			milaFen.SrvRequest.Url = Servers.AccountUrl;
			Scenes.Register();
			Engine.Reset();
			typeof(AppManager).GetProperty("CurrentScene").SetValue(null, GameScene.Login);
			typeof(AppManager).GetField("masterLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			User.Logout();
			UIMessage.Del();
			Application.LoadLevel(scene);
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
			while (!condition())
			{
				Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out; screen:\n" + Screen);
				Engine.Step(0.02f);
				Thread.Sleep(2);
			}
		}

		public static void UntilShown(string text) { Until(() => Screen.Contains(text)); }

		public static void LogIn(string name)
		{
			Do("click REGISTER", "type 1 " + name, "type 2 pw", "click REGISTER");
			UntilShown("registered");
			Do("click BACK", "type 1 " + name, "type 2 pw", "click LOGIN");
			UntilShown("[PLAY AGAINST AI]");
		}
	}
}
