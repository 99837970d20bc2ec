/*
 * Shows status text over the battle: a waiting message in network games, a READY/GO countdown when
 * the game resumes, and a game-over panel. Calling text shows the given message and enables the
 * panel, which has a restart button in local games only and a return-to-main-menu button in every
 * game.
 */
using UnityEngine;
using System.Collections;

public class onScreenText : MonoBehaviour {

	void Start () {
		if(!Constractor.LocalGame) guiText.text = "WAITING FOR PLAYER";
	}
	
	bool gameOver = false;
	void OnGUI () {
	
		if(gameOver)
		{
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginHorizontal("box");
			
			if(Constractor.LocalGame)
			{
				if(GUILayout.Button("RESTART BATTLE", GUILayout.Width(200), GUILayout.Height(25)))
				{
					Application.LoadLevel(Application.loadedLevel);
				}
			}
			
			if(GUILayout.Button("RETURN TO MAIN MENU", GUILayout.Width(200), GUILayout.Height(25)))
			{
				Coordinator.Exit();
			}
			
			GUILayout.EndHorizontal();
			GUILayout.Space(100);
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
	}//onGUI
	
	public void text(string txt)
	{
		guiText.text = txt;
		guiText.enabled = true;
		gameOver = true;
		this.enabled = true;
	}//text
	
	/// <summary>
	/// Each word stays on screen for 0.7 s, after which the text and this component are hidden, so
	/// no GUI is drawn.
	/// </summary>
	IEnumerator counter()
	{
		guiText.text = "READY";
		yield return new WaitForSeconds(.7f);
		guiText.text = "GO";
		yield return new WaitForSeconds(.7f);
		this.enabled = false;
		guiText.enabled = false;
	}
	
	void OnResumeGame()
	{
		StartCoroutine(counter());
	}
}//onScreenText
