/*
 * Keeps the current scene in static state and wraps Unity level loading. LoadScene logs the user
 * out and goes to Login when Login is asked for or no user is logged in, and it skips reloading
 * the current scene. LoadLobby also adds the Master scene additively, once per run. The battle
 * loaders set CurrentScene directly without the login check.
 */
using UnityEngine;
using GO;
using milaFen;


namespace GO
{
	public class AppManager : MonoBehaviour
	{	
		public static GameScene CurrentScene {get; private set;}
		public static LocationKey CurrentLocation;

		public static bool InBattle
		{
			get { return CurrentScene == GameScene.LocalGame || CurrentScene == GameScene.NetworkGame; }
		}
		
		private static bool masterLoaded = false;
		
		
		
		private static void LoadScene(GameScene scene)
		{
			if(scene==GameScene.Login || !User.LoggedIn)
			{
				User.Logout();
				scene = GameScene.Login;
			}
			
			// The check runs after any redirect, so a logged-out request made while already at
			// Login does nothing.
			if(CurrentScene == scene) return; 
			CurrentScene = scene;			
			Application.LoadLevel(scene.ToString());
		}
		
		private static void LoadPersistent()
		{
			if(masterLoaded) return;
			
			masterLoaded = true;
			Application.LoadLevelAdditive("Master");
		}
		
		
		
		/*
		 * Static API
		 */
		public static void Logout()
		{
			User.Logout();
			LoadScene(GameScene.Login);
		}
		
		public static void LoadLobby()
		{
			LoadScene(GameScene.Lobby);
			
			if(!masterLoaded) LoadPersistent();
		}
		
		
		public static void LoadLocalGame(byte level)
		{
			CurrentScene = GameScene.LocalGame;
			Constractor.LocalGame = true;
			Constractor.PlayerNum = 1;
			// Level scenes are named "B" plus the number; level 3 loads "B3".
			Application.LoadLevel("B" + level);
			SrvLog.Info("AppManager", "start local battle level " + level);
		}
		
		public static void LoadNetworkGame()
		{
			CurrentScene = GameScene.NetworkGame;
			
			Application.LoadLevel("NetworkGame");
			// The location scene, named by the CurrentLocation value, is stacked on top of
			// NetworkGame.
			Application.LoadLevelAdditive(CurrentLocation.ToString());
			SrvLog.Info("AppManager", "Started network game in " + CurrentLocation.ToString());
		}
		
		
		public static void QuitApp() { Application.Quit(); }

	}
	
}
