/*
 * Draws an immediate-mode menu whose panel is chosen by the layer byte: a start screen, a server
 * browser, a create-game form, a connecting status box and a tutorial picker. OnGUI runs on every
 * GUI event and dispatches on layer. Buttons only change layer or start uLink calls. The uLink
 * callbacks answer later by setting alert and lastError, which the next OnGUI pass reads. A host
 * registers with the master server once its server is initialized, and each side loads the
 * networked game when a connection is made.
 */
using UnityEngine;
using uLink;
using System;
using System.Linq;

public class MainMenu : uLink.MonoBehaviour
{
	/// <summary>
	/// Captured once in Awake, so the resolution button offers the display mode seen at start-up,
	/// not any later change.
	/// </summary>
	Resolution resolution;
	public GUIStyle style;
	/// <summary>
	/// Selects the panel OnGUI draws: 1 is the start screen, 2 the server list or connecting
	/// status, 3 create game and 5 tutorials; any other value draws only the empty centred layout.
	/// </summary>
	byte layer = 1;
	Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Used when registering a hosted game and to hide the Join button on the host's own row in the
	/// list; Awake seeds it and the create panel lets the user edit it.
	/// </summary>
	string gameName;
	/// <summary>
	/// Status message drawn under the server list; null hides the box. Buttons and uLink callbacks
	/// set it.
	/// </summary>
	string alert;
	/// <summary>
	/// Any value other than NoError makes the connecting panel drop the connection on its next
	/// pass.
	/// </summary>
	NetworkConnectionError lastError;
	NetworkPlayerApproval approval;
	
	// the http://u-link.net free public server list variables
	HostData[] hosts; // live list of active servers requested from the Master Server
	int serverPort = 27001; // local game server port variables	
	int requestHostListInterval = 1; // UPDATE: Delay between requests of the host list, I'm setting this VERY low so that the scrollview list can update smoothly
	
	void Awake()
	{
		resolution = Screen.currentResolution;
		MasterServer.ipAddress = "69.65.54.14";
		MasterServer.port = 27479; 
		Network.useProxy = true;
		MasterServer.updateRate = 1;
		// Random.Range with int arguments excludes the upper bound, so the default name ends in a
		// number from 1 to 99.
		gameName = "game_" + UnityEngine.Random.Range (1, 100);
	}
	
	void OnGUI()
	{
		// The flexible spaces on both sides of each axis centre whichever panel the switch draws;
		// every Begin here and in the panels must meet its End in the same pass, or GUILayout
		// reports a layout mismatch.
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		switch (layer)
		{
			case 1: // enter name layer
				OnGUI_MainMenu();
				break;
			case 2: // networking & game list layer
				// While a client connection is pending or open, the status panel replaces the
				// list; a host or a disconnected peer sees the list.
				if (!Network.isServer && Network.status != NetworkStatus.Disconnected) 
				{
					OnGUI_ClientConnecting (); 
				}
				else 
				{
					OnGUI_Networking (); 
				}
				break;
			case 3: // create game layer
				OnGUI_CreateGame ();
				break;			
			case 5: // local game
				OnGUI_LocalGame ();
				break;
		
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	void OnGUI_MainMenu()
	{
		// Four boxes of width 560 stacked vertically: mode choice, resolution, controls help and
		// quit.
		GUILayout.BeginVertical("Box", GUILayout.Width(560));
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
	        GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("PLAY AGAINST AI", GUILayout.Width(190), GUILayout.Height(25)))
		        {
					layer = 5;
				} 
				GUILayout.Space(10);
				if (GUILayout.Button("MULTIPLAYER GAME", GUILayout.Width(190), GUILayout.Height(25)))
		        {
					layer = 2;
				} 
				GUILayout.FlexibleSpace();
		    GUILayout.EndHorizontal();
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
		GUILayout.EndVertical();		

		GUILayout.BeginVertical("Box", GUILayout.Width(560));
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
	        GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("SET RESOLUTION TO CURRENT ( " + resolution.width + " x " + resolution.height + " full screen)", GUILayout.Width(395), GUILayout.Height(25)))
		        {
					// The last argument asks for full screen at the resolution stored in Awake.
					Screen.SetResolution(resolution.width, resolution.height, true);
				} 
				GUILayout.FlexibleSpace();
		    GUILayout.EndHorizontal();
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
		GUILayout.EndVertical();		

		GUILayout.BeginVertical("Box", GUILayout.Width(560));
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
	        GUILayout.BeginHorizontal();
				GUILayout.Space(15);
				// Uses the style assigned in the inspector for the multi-line help text.
				GUILayout.Label ("> Click left mouse button to select your tank\n" +
							      "> Left click again on selected tank, cancel move commands\n" +
								  "> Left mouse click on ground, place NAP (navigation point)\n" +
								  "> Right mouse click on ground, place fire point\n" +
								  "> Right mouse click on enemy, make him a target\n" +
								  "> Left click on targeted enemy, remove target\n" +
								  "> Use arrows and mouse wheel to move/zoom camera", style);
		    GUILayout.EndHorizontal();
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
		GUILayout.EndVertical();					

		GUILayout.BeginVertical("Box", GUILayout.Width(560));
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
	        GUILayout.BeginHorizontal();
				GUILayout.Space(15);
				GUILayout.Label ("Created by Alex Morgan, Thank you for testing");
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("QUIT", GUILayout.Width(100), GUILayout.Height(25)))
		        {
					GO.AppManager.QuitApp();
				}
				GUILayout.Space(15);
		    GUILayout.EndHorizontal();
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
		GUILayout.EndVertical();		
	}


	void OnGUI_Networking()
	{
		// The header widths 100, 90, 60, 140 and 60 match the label widths in each host row below,
		// so the columns line up.
		GUILayout.BeginVertical("Box", GUILayout.Width (580));
		
		GUILayout.BeginHorizontal("box");
		GUILayout.Space (5);
		GUILayout.Label("Name", GUILayout.Width (100));
		GUILayout.Label("Level", GUILayout.Width (90));
		GUILayout.Label("Players", GUILayout.Width (60));
		GUILayout.Label("Host", GUILayout.Width (140));
		GUILayout.Label("Ping", GUILayout.Width (60));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal(GUILayout.Height (260));
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, "Box");
	
		// Polled on every GUI event with the game type and requestHostListInterval; until a reply
		// arrives the result can be null or empty, which the check below handles.
		hosts = MasterServer.PollAndRequestHostList("GO2", requestHostListInterval);
		
		if (hosts != null && hosts.Length > 0) 
		{
				// Sorting by name keeps row order steady between refreshes; the comparison is by
				// character, so game_12 comes before game_7.
				Array.Sort(hosts, delegate(HostData x, HostData y) 
				{ 
					return x.gameName.CompareTo(y.gameName); 
				});
			foreach (HostData hostData in hosts) {
				GUILayout.BeginHorizontal();
					GUILayout.Space (5);
					GUILayout.Label(hostData.gameName, GUILayout.Width (100));
					GUILayout.Label(hostData.gameLevel, GUILayout.Width (90));
					GUILayout.Label(hostData.connectedPlayers +"/"+ hostData.playerLimit, GUILayout.Width (60));
					GUILayout.Label(hostData.ipAddress +":"+ hostData.port, GUILayout.Width (140));
					GUILayout.Label(hostData.ping.ToString(), GUILayout.Width (60));
					GUILayout.FlexibleSpace();
					GUILayout.Space (5);
					// Join appears only on rows whose name differs from this player's gameName and
					// only while disconnected, so a host is not offered its own game and a client
					// cannot start a second connection.
					if (hostData.gameName != gameName && Network.status == NetworkStatus.Disconnected) 
					{
						// A full game, for example 2/2, shows running instead of Join.
						if (hostData.playerLimit > hostData.connectedPlayers) 
						{
							if (GUILayout.Button("Join")) 
							{
								// Cleared first so a failure stored from an earlier attempt does
								// not make the connecting panel drop this new connection at once.
								lastError = NetworkConnectionError.NoError;
								Network.Connect (hostData);
							}
						} 
						else 
						{
							GUILayout.Label("running", GUILayout.Width (60));
						}
					}
					GUILayout.Space (10);
				GUILayout.EndHorizontal();
			}
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label("Please wait for the list to begin populating...");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
        
		GUILayout.BeginVertical();
			GUILayout.Space (2);
		GUILayout.EndVertical();
		
        GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("Back to Main Menu", GUILayout.Width (150), GUILayout.Height(25)))
	        {
				// Disconnects before leaving so a hosted server does not stay up behind the start
				// screen.
				if (Network.peerType != NetworkPeerType.Disconnected)
				{
					Network.Disconnect ();
				}
				layer = 1;
	        	alert = null;
			}
		
			GUILayout.Space (5);
			// While hosting, the peer is not disconnected, so the second button becomes Delete
			// Game, which shuts the server down and stays on this panel.
			if (Network.peerType == NetworkPeerType.Disconnected) 
	        {
		        if (GUILayout.Button("Create Game", GUILayout.Width (150), GUILayout.Height(25)))
		        {
					layer = 3;
				}
			}
			else
			{
				if (GUILayout.Button("Delete Game", GUILayout.Width (150), GUILayout.Height(25)))
				{
					Network.Disconnect ();
					alert = "Your game removed, you can now join other games";
				}
			}
			GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.BeginVertical();
			GUILayout.Space (2);
		GUILayout.EndVertical();
		
		GUILayout.EndVertical();	
		// Drawn outside the main box; alert may hold rich-text color tags from the master server
		// callbacks and is wrapped in bold here.
		if (alert != null)
		{
			GUILayout.BeginHorizontal("box", GUILayout.Width (580));
			GUILayout.FlexibleSpace();
			GUILayout.Label("<b>"+ alert +"</b>");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
	}
	
	void OnGUI_CreateGame()
	{
		GUILayout.BeginVertical("Box");
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
	        GUILayout.BeginHorizontal();
				GUILayout.Space(13);
				GUILayout.Label("NAME OF THE GAME");
				// Input is capped at 20 characters.
				gameName = GUILayout.TextField(gameName, 20, GUILayout.Width (150));
				GUILayout.Space(15);
		    GUILayout.EndHorizontal();
			GUILayout.Space(10);
		    GUILayout.BeginHorizontal();
				GUILayout.Space(10);
		        if (GUILayout.Button("Back", GUILayout.Width (150), GUILayout.Height(25)))
		        {
		                layer = 2;
		        }
				GUILayout.Space(10);
				if (GUILayout.Button("Create", GUILayout.Width (150), GUILayout.Height(25)))
		        {
					// An empty name does nothing and the panel stays open.
					if (gameName.Length>0)
					{
						// Allows one connection on serverPort, with NAT punch-through requested by
						// the third argument; registration with the master server happens later in
						// uLink_OnServerInitialized.
						Network.InitializeServer(1, serverPort, true);
		                layer = 2;	
					}
		        }
				GUILayout.Space(10);
		    GUILayout.EndHorizontal();
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
		GUILayout.EndVertical();		
	}	
	
	void OnGUI_ClientConnecting()
	{
		GUILayout.BeginVertical("Box", GUILayout.Width (220));
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
		    GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
		        // Runs on each pass while this panel shows, so a stored failure closes the
		        // connection and, once status is Disconnected, OnGUI falls back to the list.
		        if (lastError != NetworkConnectionError.NoError)
		        {
		                Network.DisconnectImmediate();
		        }
		        if (Network.status == NetworkStatus.Connected)
		        {
		                // A connected client stays here until uLink_OnConnectedToServer starts
		                // loading the networked level.
		                GUILayout.Label("Instantiating...");
		        }
				else if (Network.status == NetworkStatus.Connecting)
		        {
		                GUILayout.Label("Connecting...");
		        }
				else if (Network.status == NetworkStatus.Disconnecting)
		        {
		                GUILayout.Label("Disconnecting...");
		        }
				GUILayout.FlexibleSpace();
		    GUILayout.EndHorizontal();
			if (Network.status == NetworkStatus.Connecting)
			{
				GUILayout.BeginVertical();
					GUILayout.Space(5);
				GUILayout.EndVertical();
				GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					if (GUILayout.Button("Cancel", GUILayout.Width (80), GUILayout.Height(25)))
			        {
							// Shown only while Connecting; it drops the attempt and clears
							// lastError so the next Join starts clean.
							Network.DisconnectImmediate();
							lastError = NetworkConnectionError.NoError;
			        }
					GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
			GUILayout.BeginVertical();
				GUILayout.Space(5);
			GUILayout.EndVertical();
		GUILayout.EndVertical();
		
	}
	
	void OnGUI_LocalGame()
	{
		GUILayout.BeginVertical("Box", GUILayout.Width (560));
		GUILayout.BeginVertical();
			GUILayout.Space(5);
		GUILayout.EndVertical();

		GUILayout.BeginHorizontal("Box");
		GUILayout.FlexibleSpace();
		
			if (GUILayout.Button("TUTORIAL 1", GUILayout.Width(100), GUILayout.Height(25)))
	        {
				GO.AppManager.LoadLocalGame (1);
			}
			GUILayout.Space(10);
			if (GUILayout.Button("TUTORIAL 2", GUILayout.Width(100), GUILayout.Height(25)))
	        {
				GO.AppManager.LoadLocalGame (2);
			}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.BeginVertical();
			GUILayout.Space(5);
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical();
			GUILayout.Space(5);
		GUILayout.EndVertical();
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(15);
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("Back to Main Menu", GUILayout.Width (150), GUILayout.Height(25)))
			{
				layer = 1;
			}
		GUILayout.Space(15);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginVertical();
			GUILayout.Space(5);
		GUILayout.EndVertical();
		GUILayout.EndVertical();		
	}	
	
	void uLink_OnServerInitialized()
	{
		// Runs after InitializeServer succeeds; it registers under game type GO2, the same type
		// the list polls, so the game shows in other browsers under the user's gameName.
		MasterServer.RegisterHost("GO2", gameName, "comment", "pvp", "Area 27");
	}
    
	void uLink_OnServerUninitialized()
	{
	}
	
	void uLink_OnConnectedToServer()
	{
		alert = "Loading level...";
		// The joining client is player 2; the host sets itself to player 1 in
		// uLink_OnPlayerConnected, so both sides load the same location with different player
		// numbers.
		Constractor.LocalGame = false;
		Constractor.PlayerNum = 2;
		GO.AppManager.CurrentLocation = LocationKey.Area27;
		GO.AppManager.LoadNetworkGame ();
	}
	
    void uLink_OnPlayerConnected(NetworkPlayer player)
    {
		// Fires on the host when a client joins, which starts the host's load alongside the
		// client's.
		alert = "Player connected";
		Constractor.PlayerNum = 1;
		Constractor.LocalGame = false;
		GO.AppManager.CurrentLocation = LocationKey.Area27;
		GO.AppManager.LoadNetworkGame ();
	}
	
	void uLink_OnFailedToConnect(NetworkConnectionError error)
	{
		// Stored so OnGUI_ClientConnecting can drop a half-open connection; it stays set until
		// Cancel or the next Join clears it.
		lastError = error;
		// NoError leaves alert unchanged; two common errors get readable text and any other error
		// falls back to the enum name.
		switch(error)
		{
			case NetworkConnectionError.NoError:
				break;
			case NetworkConnectionError.TooManyConnectedPlayers:
				alert = "Too Many Connected Players";
				break;
			case NetworkConnectionError.ConnectionFailed:
				alert = "Connection with Server Failed";
				break;
			default:
				alert = "ERROR: " + error;
				break;
		}
	}
	
	void uLink_OnFailedToConnectToMasterServer(NetworkConnectionError error)
	{
		lastError = error;
		alert = "<color=red>Failed to connect to master server</color>";
	}

	void uLink_OnMasterServerEvent(MasterServerEvent msEvent)
	{
		switch(msEvent)
		{
		// Only registration outcomes change alert; other master server events are ignored.
		case MasterServerEvent.RegistrationSucceeded:
			alert = "<color=#99FF66>Your game successfully created, please wait for someone to join</color>";
			break;
		
		case MasterServerEvent.RegistrationFailedNoServer:
		case MasterServerEvent.RegistrationFailedGameType:
		case MasterServerEvent.RegistrationFailedGameName:
		case MasterServerEvent.RegistrationFailedGameSessionStartCompleted:
			alert = "<color=red>There was an error to register your game: " + msEvent + "</color>";
			// A failed registration shuts the server down, so the user returns to the Create Game
			// button instead of hosting a game nobody can see in the list.
			if (Network.peerType != NetworkPeerType.Disconnected)
			{
				Network.Disconnect ();
			}
			break;
		}
	} 
	
	void OnApplicationQuit()
	{
		// Closes any open server or client connection when the app exits.
		if (Network.peerType != NetworkPeerType.Disconnected)
		{
			Network.Disconnect ();
		}
	}


		
}
