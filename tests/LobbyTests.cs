/*
 * Logs a player in and checks that the lobby loads vehicle data from the account server, that an
 * unreachable server logs the player out and returns to Login, and that the main menu's screens,
 * resolution button and quit work.
 */
using GO;
using UnityEngine;
using Xunit;

namespace GO.Tests
{
	public class LobbyTests : GameTest
	{
		[Fact]
		public void TheLobbyFillsTheDataStoreFromTheServer()
		{
			// The vehicle table is emptied so the wait below can only pass on data loaded during
			// this test.
			DataStore.Vehicles = new VehicleMeta[3];
			Game.Start();
			Game.LogIn(Servers.Name("erin"));
			Game.Until(() => DataStore.GetVehicle(VehiclePrefab.TerraHulk) != null);

			VehicleMeta hulk = DataStore.GetVehicle(VehiclePrefab.TerraHulk);
			Assert.True(hulk.ArcFire);
			Assert.Equal(AmmoPrefab.Artillery, hulk.Ammunition.Prefab);
			Assert.Equal(AmmoPrefab.MachineGun, DataStore.Vehicles[(byte)VehiclePrefab.LandRaider].Ammunition.Prefab);
			Assert.True(DataStore.GetVehicle(VehiclePrefab.LandRaider).Ammunition.RapidFire > 1);
		}

		[Fact]
		public void WithTheServerDownTheLobbyAlertsAndLogsOut()
		{
			Game.Start();
			// Game.Start sets the account URL, so this override has to come after it.
			milaFen.SrvRequest.Url = "http://127.0.0.1:9/";
			User.Login("frank");
			AppManager.LoadLobby();
			Game.UntilShown("connection to server lost");

			Assert.False(User.LoggedIn);
			Game.Until(() => Application.loadedLevelName == "Login");
		}

		[Fact]
		public void MainMenuScreensResolutionAndQuit()
		{
			Game.ToLobby("gina");
			Assert.Contains("> Use arrows and mouse wheel to move/zoom camera", Game.Screen);

			Game.Do("click PLAY AGAINST AI");
			Assert.Contains("[TUTORIAL 1]", Game.Screen);
			Assert.Contains("[TUTORIAL 2]", Game.Screen);
			Game.Do("click Back to Main Menu", "click MULTIPLAYER GAME");
			Assert.Contains("[Create Game]", Game.Screen);
			// The resolution button should set the screen to 1920 wide and full screen.
			Game.Do("click Back to Main Menu", "click SET RESOLUTION TO CURRENT ( 1920 x 1080 full screen)");
			Assert.Equal(1920, UnityEngine.Screen.width);
			Assert.True(UnityEngine.Screen.fullScreen);

			Game.Do("click QUIT");
			Assert.True(Engine.QuitRequested);
			Assert.False(User.LoggedIn);
		}
	}
}
