/*
 * Each test starts a tutorial battle through Battle.Start, which logs a player in with
 * Game.ToLobby and clicks through the menus, then issues mouse, key and touch commands through
 * Battle.Click and Game.Do. Game time is advanced by Game.Until, Game.UntilShown and Engine.Step,
 * and the test checks markers, targets, health, screen text, scene names and the camera. Markers
 * are found by their tag, "nap" or "fip". Through GameTest, every test ends by disconnecting uLink
 * and failing if the engine logged errors.
 */
using System.Text.RegularExpressions;
using GO.Battle;
using GO.BattleUI;
using UnityEngine;
using Xunit;

namespace GO.Tests
{
	public class BattleTests : GameTest
	{
		[Fact]
		public void SelectedTankDrivesThroughWaypointsThatCanBeRemoved()
		{
			// A left click on the tank selects it, which switches on its Selector and FireRadius
			// children.
			Battle.Start(1);
			Vehicle tank = Coordinator.vehicle[0];
			Battle.Click(0, tank);
			Assert.True(tank.GetComponentsInChildren<Selector>()[0].enabled);
			Assert.True(tank.GetComponentsInChildren<FireRadius>()[0].enabled);

			Battle.Click(0, new Vector3(-40, 0, -40));
			Battle.Click(0, new Vector3(-20, 0, -20));
			Battle.Click(0, new Vector3(0, 0, 0));
			Assert.Equal(3, Battle.Markers("nap").Length);
			// Clicking the second waypoint again takes the count from three to one, so the test
			// expects the clicked waypoint and every later one to go.
			Battle.Click(0, new Vector3(-20, 0, -20));
			Assert.Single(Battle.Markers("nap"));

			// By default this waits up to five seconds of stepped time. The tank should stop
			// within 8 units of the only waypoint left.
			Game.Until(() => Battle.Markers("nap").Length == 0);
			Assert.True(Vector3.Distance(tank.transform.position, new Vector3(-40, 0, -40)) < 8);

			Battle.Click(0, new Vector3(-40, 0, -10));
			Battle.Click(0, new Vector3(-40, 0, 10));
			Assert.Equal(2, Battle.Markers("nap").Length);
			// Clicking the already selected tank again clears its two queued waypoints.
			Battle.Click(0, tank);
			Assert.Empty(Battle.Markers("nap"));
		}

		[Fact]
		public void FirePointAndEnemyTargets()
		{
			Battle.Start(1);
			Vehicle tank = Coordinator.vehicle[0];
			Vehicle enemy = Coordinator.opponents[0];
			Battle.Click(0, tank);
			// A right click on open ground sets a fire point, shown as a single "fip" marker, and
			// does not set targetMTR.
			Battle.Click(1, new Vector3(10, 0, -60));
			Assert.Single(Battle.Markers("fip"));
			Assert.False(tank.targetMTR);

			// Once the tank drops its target, the fire point marker is gone, and a TankExplosion
			// clone appears later.
			Game.Until(() => tank.target == null);
			Assert.Empty(Battle.Markers("fip"));
			Game.Until(() => GameObject.Find("TankExplosion(Clone)") != null);

			// A right click on the enemy makes it the tank's target and lights its Selector. A
			// left click on the same enemy clears both.
			Battle.Click(1, enemy);
			Assert.Equal(enemy.transform, tank.target);
			Assert.True(enemy.GetComponentsInChildren<Selector>()[0].enabled);
			Battle.Click(0, enemy);
			Assert.Null(tank.target);
			Assert.False(enemy.GetComponentsInChildren<Selector>()[0].enabled);
		}

		[Fact]
		public void MachineGunAndTankGunWinTheFirstTutorialAndAWreckBurns()
		{
			Battle.Start(1);
			Vehicle tank = Coordinator.vehicle[0], raider = Coordinator.vehicle[1];
			Vehicle enemyRaider = Coordinator.opponents[0], enemyTank = Coordinator.opponents[1];
			Battle.Click(0, tank);
			Battle.Click(1, enemyTank);
			Battle.Click(0, raider);
			Battle.Click(1, enemyRaider);
			// Each vehicle is ordered onto the enemy of the matching kind. Up to 60 seconds are
			// allowed before the enemy raider takes its first hit.
			Game.Until(() => Battle.Damaged(enemyRaider), 60);
			float duel = Time.time;
			Game.Until(() => !enemyRaider.alive, 30);
			// The raider duel must last more than 10 seconds of game time before the raider is
			// sent on to the enemy tank.
			Assert.True(Time.time - duel > 10);
			Battle.Click(0, raider);
			Battle.Click(1, enemyTank);

			Game.UntilShown("[RETURN TO MAIN MENU]", 60);
			Assert.Equal("You WIN with 2 vehicles left", Battle.Message);
			// The wreck loses its tag, its health and its collider.
			Assert.Equal("Untagged", enemyRaider.tag);
			Assert.Equal(0, Battle.Life(enemyRaider).currentHP);
			Assert.False(enemyRaider.collider.enabled);
			ParticleEmitter fire = enemyRaider.transform.Find("Fire(Clone)").GetComponent<ParticleEmitter>();
			// After 36 more seconds the fire has died down to a maximum emission of 3. After 25
			// more, 61 in all, it stops emitting.
			Engine.Step(36);
			Assert.Equal(3, fire.maxEmission);
			Engine.Step(25);
			Assert.False(fire.emit);
		}

		[Fact]
		public void ArtilleryShellLandsOnAStillTarget()
		{
			Battle.Start(2);
			Vehicle hulk = Coordinator.vehicle[0];
			Vehicle enemy = Coordinator.opponents[0];
			// The enemy is paused and moved to (-40, 0, 20), so the shell has a still target.
			enemy.gameObject.SendMessage("OnPauseGame");
			enemy.transform.position = new Vector3(-40, 0, 20);
			Battle.Click(0, hulk);
			Battle.Click(1, enemy);

			// A Missile clone must exist before the enemy takes damage, and the hulk must survive.
			Game.Until(() => GameObject.Find("Missile(Clone)") != null);
			Game.Until(() => Battle.Damaged(enemy));
			Assert.True(hulk.alive);
		}

		[Fact]
		public void AnIdlePlayerLosesAndTheEndMenuRestartsOrLeaves()
		{
			Battle.Start(1);
			// After 25 idle seconds no player vehicle is hurt yet. The loss may take up to 180
			// seconds, and every opponent must then be below z = 40.
			Game.Do("wait 25");
			Assert.DoesNotContain(Coordinator.vehicle, Battle.Damaged);
			Game.UntilShown("You Lost", 180);
			Assert.All(Coordinator.opponents, o => Assert.True(o.transform.position.z < 40));

			Vehicle before = Coordinator.vehicle[0];
			// Restarting reloads scene B1 with new vehicle objects, so the old reference differs
			// from the new first vehicle.
			Game.Do("click RESTART BATTLE");
			Game.UntilShown("onScreenText: GO");
			Assert.NotSame(before, Coordinator.vehicle[0]);
			Assert.Equal("B1", Application.loadedLevelName);

			// Quitting returns to the Lobby scene, and tutorial 2 loads scene B2.
			Game.Do("click Quit Battle", "wait 0.1");
			Assert.Equal("Lobby", Application.loadedLevelName);
			Game.Do("click PLAY AGAINST AI", "click TUTORIAL 2");
			Game.UntilShown("onScreenText: GO");
			Assert.Equal("B2", Application.loadedLevelName);
		}

		[Fact]
		public void CameraPansAndZoomsAndTheHudShows()
		{
			Battle.Start(1);
			Transform cam = Camera.main.transform;
			Vector3 start = cam.position;
			Game.Do("axis Horizontal 1 0.3", "wait 0.4", "axis Vertical 1 0.3", "wait 0.4");
			// Each axis input must move the camera more than 50 units, first along x, then along
			// z.
			Assert.True(cam.position.x > start.x + 50);
			Assert.True(cam.position.z > start.z + 50);
			Game.Do("axis Mouse ScrollWheel 0.1 0.1");
			// Scrolling the mouse wheel zooms in, bringing the field of view below 65.
			Assert.True(Camera.main.fieldOfView < 65);

			Assert.Matches(new Regex("onScreenFPS: \\d+ FPS"), Game.Screen);
			onScreenDebug.print("debug line");
			Game.Do("wait 0.1");
			Assert.Contains("debug line", Game.Screen);
			// The Fade component stays disabled until FadeOut turns it on. Half a second later its
			// alpha is above 0.2.
			Fade fade = GameObject.Find("UI").GetComponent<Fade>();
			Assert.False(fade.enabled);
			fade.FadeOut();
			Game.Do("wait 0.5");
			Assert.True(fade.enabled && fade.alpha > 0.2f);
		}

		[Fact]
		public void HoveringAWaypointFadesTheRestAndNavLinesFollow()
		{
			Battle.Start(1);
			Vehicle tank = Coordinator.vehicle[0];
			Battle.Click(0, tank);
			Battle.Click(0, new Vector3(-40, 0, 0));
			Battle.Click(0, new Vector3(-40, 0, 30));
			Game.Do("wait 0.5");
			// Right-clicking the first waypoint (index 0) sets every waypoint ring's alpha to 0.7,
			// compared to 2 decimal places.
			Nap first = System.Array.Find(Battle.Markers("nap"), n => n.index == 0);
			Battle.Click(1, first);
			Assert.All(Battle.Markers("nap"), n => Assert.Equal(0.7f, n.GetComponentsInChildren<NapRing>()[0].renderer.material.color.a, 2));
			Assert.NotNull(GameObject.Find("vehicle-1-0-NavLine-1"));

			// Nav lines are switched off only for this restart. The finally block restores them
			// even if Start throws, so later tests see the default.
			Settings.showNavLines = false;
			try { Battle.Start(1); }
			finally { Settings.showNavLines = true; }
			Assert.Null(GameObject.Find("vehicle-1-0-NavLine-1"));
		}

		[Fact]
		public void TouchCommandsOfTheMobileBuild()
		{
			Battle.Start(1);
			GameObject game = GameObject.Find("Game");
			// The PC controller is replaced by the mobile one, so the commands below go through
			// touch input.
			Object.Destroy(game.GetComponent<Controler_PC>());
			game.AddComponent<Controler_MB>();
			Vehicle tank = Coordinator.vehicle[0];
			Game.Do("tap " + tank.name, "wait 0.1");
			Assert.True(tank.GetComponentsInChildren<Selector>()[0].enabled);

			Game.Do("tap -40 0", "wait 0.1");
			Assert.Single(Battle.Markers("nap"));
			// A press followed by a 0.6 second wait places a fire point, where a tap placed a
			// waypoint.
			Game.Do("press 10 -60", "wait 0.6");
			Assert.Single(Battle.Markers("fip"));

			Vector3 cam = Camera.main.transform.position;
			Game.Do("drag -40 0", "wait 0.1");
			Assert.True(Camera.main.transform.position.x > cam.x);
			Game.Do("pinch 20", "wait 0.1");
			// A pinch sets the field of view to exactly 60.
			Assert.Equal(60, Camera.main.fieldOfView);
		}
	}
}
