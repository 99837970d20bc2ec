/*
 * Draws a centred login form with immediate-mode GUI and submits the credentials when the LOGIN
 * button or Return is pressed. The isRunning flag keeps attempts to one at a time: authenticate
 * sets it, a validation failure clears it at once, and a failed server reply clears it only after
 * a half-second wait. A successful reply records the user and loads the lobby. The REGISTER button
 * disables this component and enables Registration on the same object, and re-enabling the form
 * wipes both fields.
 */
using milaFen;
using GO;
using UnityEngine;
using System.Collections;

public class Login : MonoBehaviour 
{
	/// <summary>
	/// Set when a login is sent; while true, further button clicks and Return presses are ignored.
	/// </summary>
	bool isRunning = false;
	
	string username = string.Empty;
	string password = string.Empty;
	
	void Awake()
	{
		Screen.SetResolution(1024,580,false);
		
		//if for some reason user is still logged in
		if(User.LoggedIn) User.Logout();
	}
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical("Box");
		
		GUILayout.BeginVertical();
		GUILayout.Space(5);
		GUILayout.EndVertical();
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(13);
		GUILayout.Label("<b><color=#AAA><size=12>USERNAME</size></color></b>");
		GUI.SetNextControlName("1");
		username = GUILayout.TextField(username, 15, GUILayout.Width(150));
		GUILayout.Space(15);
		GUILayout.EndHorizontal();
		
		GUILayout.Space(5);

		GUILayout.BeginHorizontal();
		GUILayout.Space(13);
		GUILayout.Label("<b><color=#AAA><size=12>PASSWORD</size></color></b>");
		GUI.SetNextControlName("2");
		// Masked with '*' and limited to 20 characters by the field itself.
		password = GUILayout.PasswordField(password, '*', 20, GUILayout.Width(150));
		GUILayout.Space(15);
		GUILayout.EndHorizontal();
		
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		if(GUILayout.Button("<b>REGISTER</b>", GUILayout.Width(100), GUILayout.Height(25)))
		{
			this.enabled = false;
			GetComponent<Registration>().enabled = true;
		}
		
		GUILayout.Space(10);
		GUI.SetNextControlName("3");
		if(GUILayout.Button("<b>LOGIN</b>", GUILayout.Width(100), GUILayout.Height(25)))
		{
			if(!isRunning) authenticate();
		}
		GUILayout.Space(10);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginVertical();
		GUILayout.Space(5);
		GUILayout.EndVertical();
		
		GUILayout.EndVertical();
		
		GUILayout.Space(80);
		
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
		
		// Checked after the layout is closed, so pressing Return anywhere in the window submits
		// the form just like the LOGIN button.
		Event e = Event.current;
		if(e.type == EventType.KeyDown && e.keyCode == KeyCode.Return)
		{
			if(!isRunning) authenticate();
		}
	}//OnGUI
	
	void authenticate()
	{
		if(isRunning) return;
		isRunning = true;
		
		if(!validate())
		{
			isRunning = false;
			return;
		}
		
		StartCoroutine(SrvRequest.Login(username, password, onLoginSuccess, onLoginFailed));
	}
	
	void onLoginSuccess()
	{
		User.Login(username);
		UIMessage.Del();
		AppManager.LoadLobby();
	}
	
	/// <summary>
	/// Keeps the form locked until onLoginFailedWait finishes, so a new attempt cannot start right
	/// after the alert.
	/// </summary>
	void onLoginFailed(string message)
	{
		UIMessage.Add(message, UIElementLevel.Alert);
		StartCoroutine(onLoginFailedWait());
	}
	
	IEnumerator onLoginFailedWait()
	{
		yield return new WaitForSeconds(.5f);
		isRunning = false;
	}
	
	bool validate()
	{
		// The checks run in order and stop at the first failure, so each attempt shows at most one
		// alert.
		if(username.Length < 1) { UIMessage.Add("Login failed, username is missing", UIElementLevel.Alert); return false; }
		if(password.Length < 1) { UIMessage.Add("Login failed, password is missing", UIElementLevel.Alert); return false; }
		if(username.Length > 50 || password.Length > 50) { UIMessage.Add("Login failed, parameter is too long", UIElementLevel.Alert); return false; }
		return true;
	}
	
	/// <summary>
	/// Runs on first enable and again each time the component is re-enabled, so earlier input never
	/// reappears.
	/// </summary>
	void OnEnable()
	{
		username = string.Empty;
		password = string.Empty;
	}
}//Login
