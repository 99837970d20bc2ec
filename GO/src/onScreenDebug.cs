/*
 * Keeps a static text log and shows it in a box at the top of the screen whenever it is not empty.
 * print puts the new text first and keeps up to 11 of the earlier lines, so the box holds a short,
 * newest-first history.
 */
using UnityEngine;
using GO;

public class onScreenDebug : MonoBehaviour {
	private static string message = string.Empty;

	void OnGUI() {
		if (message.Length > 0) {
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, 150));
		
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();

			GUILayout.BeginHorizontal("box", GUILayout.Width(200), GUILayout.Height(250));
			GUILayout.FlexibleSpace();
			GUILayout.Label(message);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.Space(5);
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
	}

	void Start() {
	}

	void Update() {
	}

	public static void print(string text) {
		string[] strs = message.Split('\n');
		// The buffer is rebuilt from null, which concatenation treats as empty.
		message = null;

		for (int i = 0; i < strs.Length; ++i) {
			message += strs[i] + '\n';
			// Stops after index 10, so the old text is cut to 11 lines, counting the empty entry
			// left by a trailing newline.
			if (i == 10) {
				break;
			}
		}

		message = text + '\n' + message;
	}
}
