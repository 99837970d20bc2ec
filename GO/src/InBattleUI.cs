/*
 * Draws a 25-pixel-high strip at the top of the screen with a build label and a Quit Battle
 * button. The button calls Coordinator.Exit, which disconnects a networked game and loads the
 * lobby. The layout is rebuilt in every OnGUI call.
 */
using UnityEngine;
using GO;

public class InBattleUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnGUI() {
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, 25));
		GUILayout.BeginHorizontal();

		GUILayout.FlexibleSpace();
		GUILayout.Label("<b><color=#FFF><size=11>GO2 PROTOTYPE (Build 33)</size></color></b>");
		GUILayout.Space(25);

		GUILayout.BeginVertical();
		GUILayout.Space(5);
		if (GUILayout.Button("Quit Battle", GUILayout.Width(90), GUILayout.Height(20))) {
			Coordinator.Exit();
		}
		GUILayout.EndVertical();
		GUILayout.Space(10);
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
