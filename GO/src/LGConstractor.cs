/*
 * Sets up an offline battle. Children of "Opponents" are renamed, tagged and stored in
 * Coordinator.opponents. The PlayerVehicles prefabs are spawned at the player's waypoints into
 * Coordinator.vehicle, and then the waypoints are removed. After the base readiness coroutine
 * finishes, OnReadyToStart is sent to the components on this GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GO;

// Very simple local game constractor
internal class LGConstractor : Constractor {
	public VehiclePrefab[] PlayerVehicles = new VehiclePrefab[1];

	void Start() {
		defineOpponents();
		loadVehicles();

		Location.Instance.DestroyWaypoints();

		// start game initialization checker
		StartCoroutine(AreWeReady());
	}

	protected override void Awake() {
		base.Awake();
	}

	protected override IEnumerator AreWeReady() {
		yield return StartCoroutine(base.AreWeReady());
		gameObject.SendMessage("OnReadyToStart", SendMessageOptions.DontRequireReceiver);
	}

	void defineOpponents() {
		Vehicle[] vehicles = GameObject.Find("Opponents").GetComponentsInChildren<Vehicle>();
		if (vehicles == null) {
			return;
		}
		
		Coordinator.opponents = new Vehicle[vehicles.Length];
		int i = 0;
		foreach (Vehicle v in vehicles) {
			// Names follow the "vehicle-2-i" pattern, whose character at index 10 is read by
			// Coordinator.name2VID.
			v.name = "vehicle-2-" + i;
			v.tag = "opponent";
			Coordinator.opponents[i]= v;
			i++;
		}
	}

	void loadVehicles() {
		Coordinator.vehicle = new Vehicle[PlayerVehicles.Length];
		Transform[] w = Location.Instance.PlayerWaypoints(PlayerNum);

		for (byte i = 0; i < PlayerVehicles.Length; i++) {
			// Requires at least as many waypoints as there are entries in PlayerVehicles.
			Vehicle v = DataStore.Vehicles[(byte) PlayerVehicles[i]].InstantiatePrefab(w[i]);
			if (v == null) {
				Debug.Log("Missing Vehicle Instance");
				milaFen.SrvLog.Error("LGConstractor.loadVehicles", "Null Vehicle Instance");
				// Returning here leaves the remaining slots of Coordinator.vehicle empty.
				return;
			}
			
			v.name = "vehicle-" + PlayerNum + "-" + i;
			v.tag = "vehicle";

			v.IsMine = true;
			Coordinator.vehicle[i] = v;
		}
	}
}
