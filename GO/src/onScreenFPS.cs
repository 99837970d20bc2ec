/*
 * Shows the average frame rate in the attached GUIText every 0.3 s, in red below 35, next to a
 * count of the slow intervals. When a uLink connection exists, it appends the first connection's
 * average ping, in red at 50 or above. Pausing the game disables updates, and the connected flag
 * is checked again on both pause and resume.
 */
using UnityEngine;

public class onScreenFPS : MonoBehaviour {
	private const float updateInterval = 0.3f;
	
	private int lowFpsCount;
	private float accum;
	private int frames;
	private float timeleft;
	private bool connected;
	
	void Start() {
		timeleft = updateInterval;
		if (!Constractor.LocalGame && uLink.Network.status == uLink.NetworkStatus.Connected) {
			connected = true;
		}
	}
	
	void Update() {
		timeleft -= Time.deltaTime;
		// Adds up the instantaneous rate of each frame; frames of 0.02 s and 0.04 s average to (50
		// + 25) / 2 = 37.5.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0) {
			float fps = accum / frames;
			
			// current fps
			if (fps < 35) {
				guiText.text = "<color=red>" + fps.ToString("0") + " FPS (" + lowFpsCount + ")</color>";
				// The count shown is the value before this slow interval is added.
				lowFpsCount++;
			} else {
				guiText.text = fps.ToString("0") + " FPS (" + lowFpsCount + ")";
			}
			
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
			
			// current ping
			if (connected && uLink.Network.connections.Length > 0) {
				int avg = uLink.Network.connections[0].averagePing;
				if (avg < 50) {
					guiText.text += " PING " + avg;
				} else {
					guiText.text += " <color=red>PING " + avg + "</color>";
				}
			}
		}
	}
	
	private void OnPauseGame() {
		enabled = false;
		connected = !Constractor.LocalGame && uLink.Network.status == uLink.NetworkStatus.Connected;
	}
	
	private void OnResumeGame() {
		enabled = true;
		connected = !Constractor.LocalGame && uLink.Network.status == uLink.NetworkStatus.Connected;
	}
}
