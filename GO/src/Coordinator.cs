/*
 * Runs a battle. OnReadyToStart unpauses the game after 0.7 s and starts gameChecker, which polls
 * both static vehicle arrays every 1.5 s until one side has nothing alive; endBattle then pauses
 * and shows the result. Pausing broadcasts OnPauseGame or OnResumeGame to every GameObject and
 * stops or plays the audio. The selection and action methods route clicks to the vehicle at index
 * seVID, where 100 means nothing is selected. The constructor classes fill the vehicle and
 * opponents arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GO;

public class Coordinator : MonoBehaviour {
	IEnumerator OnReadyToStart() {
		yield return new WaitForSeconds(0.7f);
		pauseGame(false);
		StartCoroutine("gameChecker");
	}

	#region ## Game Pause ##
	/// <summary>
	/// Starts as true so that the first pauseGame(false) really resumes; a request that matches the
	/// current state returns early, so no message is sent twice.
	/// </summary>
	private bool pause = true;

	private void pauseGame() {
		pauseGame(!pause);
	}
	
	private void pauseGame(bool stop) {
		if (pause == stop) {
			return;
		}

		pause = stop;

		// get all game objects
		UnityEngine.Object[] objects = FindObjectsOfType(typeof(GameObject));
		foreach (GameObject o in objects) {
			if (stop) {
				o.SendMessage("OnPauseGame", SendMessageOptions.DontRequireReceiver);
			} else {
				o.SendMessage("OnResumeGame", SendMessageOptions.DontRequireReceiver);
			}
		}

		// audio
		if (stop) {
			audio.Stop();
		} else {
			audio.Play();
		}
	}

	#endregion

	#region ## Selection ##

	// vehicle IDs
	private int exVID;
	/// <summary>
	/// The value 100 is the "nothing selected" marker, and each action checks for it before
	/// indexing the vehicle array.
	/// </summary>
	private int seVID = 100;
	
	public void nap_selected(RaycastHit hit) {
		vehicle[seVID].NapDestroy(hit.transform.GetComponent<Nap>().index);
	}

	public void fip_selected(RaycastHit hit) {
		vehicle[seVID].unsetTarget();
	}

	public void vehicle_selected(string name) {
		// name - vehicle name for selection
		int vID = name2VID(name);
		// Clicking the vehicle that is already selected skips the swap but still calls
		// Selected(true).
		if (vID != seVID) {
			exVID = seVID;
			seVID = vID;

			selectedVehicle = vehicle[seVID];

			// deselect
			if (exVID != 100) {
				vehicle[exVID].Selected(false);
			}
		}

		selectedVehicle.Selected(true);
	}

	public void opponent_selected(Transform target) {
		if (seVID == 100) {
			return;
		}

		vehicle[seVID].SetTarget(target);
	}

	public void opponent_unselect(Transform target) {
		if (seVID == 100) {
			return;
		}

		if (target == vehicle[seVID].target) {
			vehicle[seVID].unsetTarget();
		}
	}
	#endregion

	#region ## Actions ##
	// internal command creator for fip target
	public void place_fip(Vector3 p) {
		if (seVID == 100) {
			return;
		}

		vehicle[seVID].setTarget(new Vector3(p.x, 0f, p.z));
	}
	
	// internal command creator method for NAP
	public void place_nap(Vector3 p) {
		if (seVID == 100) {
			return;
		}

		vehicle[seVID].NapCreate(new Vector3(p.x, 0f, p.z));
	}
	#endregion
	public static Vehicle[] vehicle;
	public static Vehicle[] opponents;

	private Vehicle selectedVehicle;
	private bool battleIsOver = false;
	private bool freeze;

	IEnumerator gameChecker() {
		// Starts at 1 so that the loop condition holds on the first check.
		int alive = 1;
		bool opp = true;

		while (alive > 0 && opp) {
			yield return new WaitForSeconds(1.5f);

			alive = 0;
			foreach (Vehicle v in vehicle) {
				if (v.alive) {
					alive++;
				}
			}

			opp = false;
			foreach (Vehicle o in opponents) {
				if (o.alive) {
					opp = true;
					break;
				}
			}
		}

		// A draw needs both sides to be wiped out within the same 1.5 s poll; with alive at 2 and
		// opp false, the message is "You WIN with 2 vehicles left".
		if (alive == 0 && !opp) {
			endBattle("Draw");
		} else {
			endBattle((alive > 0 ? "You WIN with " + alive + " vehicles left" : "You Lost"));
		}
	}

	void endBattle(string message) {
		battleIsOver = true;

		// endBattle can also come from the disconnect handlers while the checker is still running.
		StopCoroutine("gameChecker");
		pauseGame(true);

		if (selectedVehicle != null) {
			selectedVehicle.Selected(false);
		}

		GameObject.Find("onScreenText").GetComponent<onScreenText>().text(message);
	}

	// convert vehicle name to ID
	public static int name2VID(string name) {
		// Reads the character at index 10 as a digit: "vehicle-1-3" gives '3', which maps to 3, so
		// only indexes 0 to 9 can be decoded.
		return name[10] - '0';
	}

	private void uLink_OnDisconnectedFromServer() {
		// battleIsOver keeps a second disconnect event from ending the battle twice.
		if (!battleIsOver) {
			endBattle("Player Disconnected");
		}
	}

	private void uLink_OnPlayerDisconnected() {
		if (!battleIsOver) {
			endBattle("Player Disconnected");
		}
	}

	// the way back to lobby
	public static void Exit() {
		if (!Constractor.LocalGame) {
			// disconnect from game server and switch to lobby server
			uLink.Network.Disconnect();
		}

		AppManager.LoadLobby();
	}
}
