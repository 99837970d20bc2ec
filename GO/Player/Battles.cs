/*
 * Builds the battle scenes from code. Battle makes the Game object, the camera and the UI. Ground
 * makes a 400-unit square collider on layer 9, and Location makes each player's start points.
 * Tutorial combines these into a local battle and places the opponents from the vehicle assets.
 * Area27 holds only start points and ground.
 */
using UnityEngine;

/// <summary>
/// The battle scenes: the two tutorials, the network battle and its map.
/// </summary>
public static partial class Scenes
{
	static void Battle(bool network)
	{
		GameObject game = new GameObject("Game");
		if (network) {
			game.AddComponent<uLink.NetworkView>();
			game.AddComponent<NGConstractor>();
		}
		game.AddComponent<Coordinator>();
		game.AddComponent<AudioSource>();

		GameObject cam = Child(null, "Main Camera", typeof(Camera), typeof(Animation));
		cam.tag = "MainCamera";
		CameraControl control = cam.AddComponent<CameraControl>();
		// Player 1's camera sits at -20, and player 2's sits at 20, turned 180 degrees, in line
		// with the start rows: player 1 in the south, player 2 facing them.
		control.player1_CamPosition = -20;
		control.player2_CamRotation = 180;
		control.player2_CamPosition = 20;

		Child(null, "onScreenText", typeof(GUIText), typeof(onScreenText));
		Child(null, "onScreenFPS", typeof(GUIText), typeof(onScreenFPS));
		Child(null, "UI", typeof(InBattleUI), typeof(onScreenDebug), typeof(Fade));
	}

	static void Ground()
	{
		BoxCollider ground = Child(null, "Ground").AddComponent<BoxCollider>();
		// A height of 1 with centre -0.5 puts the top face at y 0.
		ground.size = new Vector3(400, 1, 400);
		ground.center = new Vector3(0, -0.5f, 0);
		ground.tag = "ground";
		ground.gameObject.layer = 9;
	}

	/// <summary>Start points in rows across the map, row units from its middle: player 1 in the south facing north, player 2 opposite.</summary>
	static void Location(int perPlayer, int row)
	{
		GameObject location = Child(null, "Location", typeof(Location));
		for (int p = 1; p <= 2; p++) {
			Transform player = Child(location.transform, "Player" + p).transform;
			for (int i = 0; i < perPlayer; i++) {
				Transform point = Child(player, "start" + i).transform;
				// For row 90 this gives start0 at x -40 and start1 at x -20, with player 1's
				// points at z -90 and player 2's at z 90.
				point.position = new Vector3(-40 + 20 * i, 0, p == 1 ? -row : row);
				point.rotation = Quaternion.Euler(0, p == 1 ? 0 : 180, 0);
			}
		}
	}

	static void Tutorial(VehiclePrefab[] player, VehiclePrefab[] opponents)
	{
		Battle(false);
		// The object is found by name because Battle returns nothing; the local constructor gets
		// the player's vehicle list.
		GameObject.Find("Game").AddComponent<LGConstractor>().PlayerVehicles = player;
		Location(player.Length, 90);
		Ground();
		Transform folder = new GameObject("Opponents").transform;
		for (int i = 0; i < opponents.Length; i++) {
			// Opponents stand in a row at z 120, at x -30, 0 and 30, facing south.
			GameObject v = Object.Instantiate(Resources.Load("Vehicles/" + opponents[i]), new Vector3(-30 + 30 * i, 0, 120), Quaternion.Euler(0, 180, 0)) as GameObject;
			v.transform.parent = folder;
			// The cast goes by enum order: LandRaider gets MachineGun, AssaultTank gets TankGun,
			// and TerraHulk gets Artillery.
			v.AddComponent<AI_DumpAttacker>().ammunition = (AmmoPrefab) opponents[i];
		}
	}

	static void RegisterBattles()
	{
		Engine.AddScene("B1", () => Tutorial(new[] { VehiclePrefab.AssaultTank, VehiclePrefab.LandRaider }, new[] { VehiclePrefab.LandRaider, VehiclePrefab.AssaultTank }));
		Engine.AddScene("B2", () => Tutorial(new[] { VehiclePrefab.TerraHulk, VehiclePrefab.AssaultTank }, new[] { VehiclePrefab.TerraHulk, VehiclePrefab.AssaultTank }));
		Engine.AddScene("NetworkGame", () => Battle(true));
		// Area27 adds only start points and ground, to be loaded on top of NetworkGame.
		Engine.AddScene("Area27", () => {
			Location(5, 60);
			Ground();
		});
	}
}
