/*
 * Exercises multiplayer through the in-process game, extra listings and a second game process. One
 * test registers games directly with the master server over its text protocol, including one whose
 * port accepts but never answers and one already holding a player, then checks list order,
 * deleting, joining, cancelling and failures. The other test has a Peer host a game that this
 * process joins, checks vehicle ownership on both sides, scores a hit, refuses a third player and
 * quits back to the lobby.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GO;
using UnityEngine;
using Xunit;

namespace GO.Tests
{
	public class NetworkTests : GameTest
	{
		/// <summary>Lists a game with the master server for as long as the returned connection stays open.</summary>
		static TcpClient Listing(string name, int port, int players)
		{
			// Port 27479 is the master server port that Servers.Start opens; the listing line
			// carries the name, the game's port and the player count in pipe-separated fields.
			TcpClient c = new TcpClient("127.0.0.1", 27479);
			StreamWriter w = new StreamWriter(c.GetStream()) { AutoFlush = true };
			w.WriteLine("REGISTER GO2|" + name + "|test|Area 27|" + port + "|1|" + players);
			// Reading one reply line waits until the master server has taken the registration, so
			// the listing exists before the test looks for it.
			new StreamReader(c.GetStream()).ReadLine();
			return c;
		}

		[Fact]
		public void MultiplayerMenuCreatesListsDeletesAndReportsFailures()
		{
			Servers.Start();
			Game.ToLobby("lister");
			// Creating with an empty name must leave the create form up and start no network peer.
			Game.Do("click MULTIPLAYER GAME", "click Create Game", "type 1", "click Create");
			Assert.Contains("NAME OF THE GAME", Game.Screen);
			Assert.Equal(uLink.NetworkPeerType.Disconnected, uLink.Network.peerType);

			// Accepts connections on 27011 but never answers, so joining the game listed there
			// stalls at Connecting... instead of failing.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 27011);
			silent.Start();
			using (TcpClient ghost = Listing("zghost", 1, 0))
			using (TcpClient hang = Listing("hang", 27011, 0))
			using (TcpClient full = Listing("full", 27012, 1))
			{
				Game.Do("type 1 agame", "click Create");
				Game.LiveShown("successfully created");
				Game.Live(() => new[] { "agame", "full", "hang", "zghost" }.All(Game.Screen.Contains));
				string list = Game.Screen;
				// The list is expected in alphabetical order, and no Join button shows while the
				// player's own game is listed.
				Assert.True(list.IndexOf("agame") < list.IndexOf("full") && list.IndexOf("full") < list.IndexOf("hang") && list.IndexOf("hang") < list.IndexOf("zghost"));
				Assert.DoesNotContain("[Join]", list);

				Game.Do("click Delete Game");
				Assert.Contains("Your game removed", Game.Screen);
				// Deleting the own game brings back Join buttons for the other listings.
				Game.LiveShown("[Join]");
				Assert.Contains("running", Game.Screen);

				Game.Do("click Join");
				Game.LiveShown("Connecting...");
				Game.Do("click Cancel");
				Game.LiveShown("[Create Game]");

				// Once 'hang' leaves the list, a Join must end in a connection failure; listing
				// port 27011 again as 'hang2' brings back the stalled Connecting... state.
				hang.Close();
				Game.Live(() => !Game.Screen.Contains("hang"));
				Game.Do("click Join");
				Game.LiveShown("Connection with Server Failed");
				using (TcpClient retry = Listing("hang2", 27011, 0))
				{
					Game.Live(() => Game.Screen.Contains("hang2"));
					Game.Do("click Join");
					Game.LiveShown("Connecting...");
					Game.Do("click Cancel");
				}
			}
			silent.Stop();

			// An unreachable master server address must make the menu report the failure; the
			// finally restores the variable even if the wait times out.
			Environment.SetEnvironmentVariable("ULINK_MASTER_SERVER", "127.0.0.2");
			try { Game.LiveShown("Failed to connect to master server"); }
			finally { Environment.SetEnvironmentVariable("ULINK_MASTER_SERVER", null); }
			Game.Do("click Back to Main Menu");
			Assert.Contains("[MULTIPLAYER GAME]", Game.Screen);
			// Keeps stepping the game for two more seconds after returning to the main menu.
			Stopwatch settle = Stopwatch.StartNew();
			Game.Live(() => settle.Elapsed.TotalSeconds > 2);
		}

		[Fact]
		public void TwoGamesPlayANetworkBattle()
		{
			Servers.Start();
			using (Peer host = new Peer())
			{
				host.WaitFor("[LOGIN]");
				host.LogIn(Servers.Name("host"));
				host.Do("click MULTIPLAYER GAME", "click Create Game", "type 1 netgame", "click Create");
				host.WaitFor("successfully created");

				Game.ToLobby("joiner");
				Game.Do("click MULTIPLAYER GAME");
				// Waits until netgame is listed and exactly one Join line shows.
				Game.Live(() => Game.Screen.Contains("netgame") && Game.Screen.Split('\n').Count(l => l == "[Join]") == 1);
				Game.Do("click Join");
				// Joining loads NetworkGame; both vehicle arrays must be fully populated before
				// ownership is checked.
				Game.Live(() => Application.loadedLevelName == "NetworkGame" && Array.TrueForAll(Coordinator.opponents, v => v != null) && Array.TrueForAll(Coordinator.vehicle, v => v != null));
				Assert.Equal(5, Coordinator.vehicle.Length);
				// The joiner owns the vehicle-2-* vehicles and sees the host's vehicle-1-* ones as
				// opponents; the host must see the joiner's vehicle-2-4 as an opponent.
				Assert.True(Array.TrueForAll(Coordinator.vehicle, v => v.IsMine && v.name.StartsWith("vehicle-2-")));
				Assert.True(Array.TrueForAll(Coordinator.opponents, v => !v.IsMine && v.name.StartsWith("vehicle-1-")));
				host.WaitFor("vehicle-2-4 [opponent]");
				Game.LiveShown("onScreenText: GO");
				host.WaitFor("onScreenText: GO");

				// Two mouse commands on the host move its first vehicle; the joiner must see it
				// cross z = -50, so positions reach the other side.
				host.Do("mouse 0 -40 -60", "mouse 0 -40 -30");
				Game.Live(() => Coordinator.opponents[0].transform.position.z > -50);
				Battle.Click(0, Coordinator.vehicle[2]);
				Battle.Click(1, Coordinator.opponents[2]);
				Game.Live(() => Battle.Damaged(Coordinator.opponents[2]), 30);
				Assert.Contains("PING", Game.Screen);

				// A third game tries to join the running battle and must be refused as over
				// capacity, while an extra 'again' listing stays open.
				using (Peer late = new Peer())
				using (TcpClient again = Listing("again", 27001, 0))
				{
					late.WaitFor("[LOGIN]");
					late.LogIn(Servers.Name("late"));
					late.Do("click MULTIPLAYER GAME");
					late.WaitFor("running");
					late.Do("click Join");
					late.WaitFor("Too Many Connected Players");
				}

				// Quitting returns the joiner to the Lobby, and the host must report the
				// disconnect.
				Game.Do("click Quit Battle");
				Game.Live(() => Application.loadedLevelName == "Lobby");
				host.WaitFor("Player Disconnected");
				host.Do("click RETURN TO MAIN MENU");
				host.WaitFor("[PLAY AGAINST AI]");
			}
		}
	}
}
