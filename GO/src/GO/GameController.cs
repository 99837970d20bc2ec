/*
 * Sets the network send rate and a 60 fps frame cap at startup, keeps this object across scene
 * loads, and logs the user out on quit.
 */
using uLink;
using UnityEngine;

namespace GO 
{
	public class GameController : UnityEngine.MonoBehaviour 
	{
		void Awake()
		{
			uLink.Network.sendRate = 15;
			Application.targetFrameRate = 60;
		}
		
		void Start()
		{
			DontDestroyOnLoad(gameObject);
		}
		
		void OnApplicationQuit()
		{
			if(User.LoggedIn) User.Logout();
		}
	}
}
