using UnityEngine;
using GO;

/// <summary>
/// The game's scenes in build order, each as code that creates its objects. No art: plain
/// placeholders stand where the scripts expect components.
/// </summary>
public static partial class Scenes
{
	static bool registered;

	public static void Register()
	{
		if (registered) return;
		registered = true;
		Engine.AddScene("Login", Login);
		Engine.AddScene("Lobby", Lobby);
		Engine.AddScene("Master", () => new GameObject("GameController").AddComponent<GameController>());
		RegisterBattles();
		RegisterAssets();
	}

	static void Login()
	{
		GameObject login = new GameObject("Login");
		login.AddComponent<Login>();
		login.AddComponent<Registration>().enabled = false;
		new GameObject("UIMessage").AddComponent<UIMessage>();
	}

	static void Lobby()
	{
		new GameObject("LobbyController").AddComponent<LobbyController>();
		new GameObject("MainMenu").AddComponent<MainMenu>();
		new GameObject("UIMessage").AddComponent<UIMessage>();
	}
}
