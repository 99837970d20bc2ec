/*
 * Message levels; UIMessage shows Alert, the only one, in red.
 */
namespace GO
{
	public enum UIElementLevel
	{
		Alert
	}
}
