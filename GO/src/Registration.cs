/*
 * Draws a centred box with username and password fields and BACK and REGISTER buttons, on the same
 * object as Login. REGISTER starts one SrvRequest.Register coroutine at a time, and its callbacks
 * report the result through UIMessage. BACK hands the screen back to Login.
 */
using milaFen;
using GO;
using UnityEngine;

public class Registration : MonoBehaviour 
{
	/// <summary>
	/// Set while a request runs, so further clicks start no second request; both callbacks clear
	/// it.
	/// </summary>
	bool isRunning = false;
	
	string username = string.Empty;
	string password = string.Empty;
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical("Box");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(13);
		GUILayout.Label("<b><color=#AAA><size=12>NEW USERNAME</size></color></b>");
		// The username is limited to 15 characters and the password to 20.
		username = GUILayout.TextField(username, 15, GUILayout.Width(150));
		GUILayout.Space(15);
		GUILayout.EndHorizontal();
		
		GUILayout.Space(5);

		GUILayout.BeginHorizontal();
		GUILayout.Space(13);
		GUILayout.Label("<b><color=#AAA><size=12>NEW PASSWORD</size></color></b>");
		password = GUILayout.PasswordField(password, '*', 20, GUILayout.Width(150));
		GUILayout.Space(15);
		GUILayout.EndHorizontal();
		
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		if(GUILayout.Button("<b>BACK</b>", GUILayout.Width(100), GUILayout.Height(25)))
		{
			this.enabled = false;
			GetComponent<Login>().enabled = true;
		}
		
		GUILayout.Space(10);
		if(GUILayout.Button("<b>REGISTER</b>", GUILayout.Width(100), GUILayout.Height(25)))
		{
			if(!isRunning)
			{
				isRunning = true;
				StartCoroutine(SrvRequest.Register(username, password, onRegisterSuccess, onRegisterFailed));
			}
		}
		GUILayout.Space(10);
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		GUILayout.Space(80);
		
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
	}//OnGUI
	
	void onRegisterSuccess()
	{
		isRunning = false;
		// Old messages are cleared first, so the success note stands alone.
		UIMessage.Del();
		UIMessage.Add("Account " + username + " registered, you can log in now", UIElementLevel.Alert);
	}
	
	void onRegisterFailed(string message)
	{
		isRunning = false;
		UIMessage.Add(message, UIElementLevel.Alert);
	}
	
	void OnEnable()
	{
		// The fields are emptied each time the component is enabled, so a return to this form
		// starts blank.
		username = string.Empty;
		password = string.Empty;
	}
}//Registration
