/*
 * Sets up a networked battle. Awake sizes Coordinator.opponents to 5 and checks that PlayerNum is
 * 1 or 2. Start spawns each prefab through uLink at the player's start points, passing PlayerNum
 * and the vehicle index as instantiation data. Once local readiness passes, RD is sent as an RPC
 * to the other peers, and on the receiving side it waits for that side's own ready flag before
 * sending OnReadyToStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GO;

public class NGConstractor : Constractor {
	public VehiclePrefab[] playerVehicles = new VehiclePrefab[] { VehiclePrefab.LandRaider, VehiclePrefab.AssaultTank, VehiclePrefab.TerraHulk, VehiclePrefab.AssaultTank, VehiclePrefab.LandRaider };
	private byte opponentVehicles = 5;

	void Start() {
		loadVehicles();
		Location.Instance.DestroyWaypoints();

		// start game initialization checker
		StartCoroutine(AreWeReady());
	}

	protected override void Awake() {
		base.Awake();

		Coordinator.opponents = new Vehicle[opponentVehicles];
		// This only logs the problem; Start still runs and spawns vehicles.
		if (PlayerNum == 0 || PlayerNum > 2) {
			Debug.LogError("Check that player index is set properly");
			return;
		}
	}

	protected override IEnumerator AreWeReady() {
		yield return StartCoroutine(base.AreWeReady());

		// check is both players are in game world and ready to roll
		status = "Waiting for Opponent...";
		uLink.NetworkView.Get(this).RPC("RD", uLink.RPCMode.Others);
	}

	[RPC]
	private IEnumerator RD() {
		while (!ready) {
			yield return null;
		}

		gameObject.SendMessage("OnReadyToStart", SendMessageOptions.DontRequireReceiver);
	}

	void loadVehicles() {
		Coordinator.vehicle = new Vehicle[playerVehicles.Length];
		Transform[] startPoints = Location.Instance.PlayerWaypoints(PlayerNum);
		
		for (byte vID = 0; vID < playerVehicles.Length; vID += 1) {
			// Only the yaw of the start point is kept, and the height is set to 0.
			Quaternion rot  = Quaternion.Euler(0f, startPoints[vID].rotation.eulerAngles.y, 0f);
			Vector3 pos = new Vector3(startPoints[vID].position.x, 0, startPoints[vID].position.z);
			
			loadVehicle(vID, playerVehicles[vID], pos, rot);
		}
	}

	void loadVehicle(byte vID, VehiclePrefab vPrefab, Vector3 position, Quaternion rotation) {
		// Loads the prefab from the "Vehicles/" path using the enum name; the spawned object is
		// not stored in Coordinator.vehicle here.
		GameObject vehicle = uLink.Network.Instantiate("Vehicles/" + vPrefab, position, rotation, 0, new object[] { PlayerNum, vID });
		if (vehicle == null) {
			Debug.Log("Missing Vehicle Instance");
			return;
		}
	}
}
