/// <summary>
/// Network maps; the name is the scene loaded on top of NetworkGame.
/// </summary>
public enum LocationKey
{
	Area27
}
