/*
 * Drives the login and registration screens through scripted clicks, typing and keys, then checks
 * the rendered screen text. It covers empty-field errors, input cut to field length, a wrong
 * password answered by the account server, a half-second pause before the next login counts, and a
 * name that is already registered. Names go through Servers.Name so each run registers fresh
 * accounts.
 */
using GO;
using UnityEngine;
using Xunit;

namespace GO.Tests
{
	public class LoginTests : GameTest
	{
		[Fact]
		public void ValidatesTheFieldsAndCutsWhatIsTyped()
		{
			Game.Start();
			Game.Do("click LOGIN");
			Assert.Contains("Login failed, username is missing", Game.Screen);

			// 26 letters go in; the screen keeps only the first 15.
			Game.Do("type 1 abcdefghijklmnopqrstuvwxyz", "key Return");
			Assert.Contains("field 1: abcdefghijklmno\n", Game.Screen);
			Assert.Contains("Login failed, password is missing", Game.Screen);

			// 24 digits go in; the field shows 20 masked characters.
			Game.Do("type 2 123456789012345678901234");
			Assert.Contains("field 2: " + new string('*', 20) + "\n", Game.Screen);
		}

		[Fact]
		public void AWrongPasswordShowsTheServersAnswerAndTheNextTryWaitsHalfASecond()
		{
			Game.Start();
			Game.Do("click REGISTER", "type 1 " + Servers.Name("carol"), "type 2 right", "click REGISTER");
			Game.UntilShown("registered");
			Game.Do("click BACK", "type 1 " + Servers.Name("carol"), "type 2 wrong", "key Return");
			Game.UntilShown("wrong username or password");

			Game.Do("type 2 right", "key Return");
			// Only about 0.4 s have passed since the refusal, so this Return must not log in yet.
			System.Threading.Thread.Sleep(300);
			Engine.Step(0.1f);
			Assert.Contains("[LOGIN]", Game.Screen);

			Game.Do("wait 0.5", "key Return");
			Game.UntilShown("[PLAY AGAINST AI]");
			Assert.True(User.LoggedIn);
			Assert.Equal("Lobby", Application.loadedLevelName);
			Assert.Single(Object.FindObjectsOfType(typeof(GameController)));
		}

		[Fact]
		public void RegistersAnAccountRefusesATakenNameAndGoesBack()
		{
			Game.Start();
			Game.Do("click REGISTER");
			Assert.Contains("NEW USERNAME", Game.Screen);

			Game.Do("type 1 " + Servers.Name("dave"), "type 2 pw", "click REGISTER");
			Game.UntilShown("registered");
			Game.Do("click REGISTER");
			Game.UntilShown("username already taken");

			Game.Do("click BACK");
			Assert.Contains("[LOGIN]", Game.Screen);
			Game.Do("type 1 " + Servers.Name("dave"), "type 2 pw", "click LOGIN");
			Game.UntilShown("[PLAY AGAINST AI]");
		}
	}
}
