/*
 * Names for the login, lobby, local game and network game scenes.
 */
namespace GO
{
	public enum GameScene
	{
		Login,
		Lobby,
		LocalGame,
		NetworkGame
	}
}
