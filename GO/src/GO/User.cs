/*
 * Static login state: Login stores the name and sets LoggedIn; Logout clears both.
 */
namespace GO
{
	public static class User
	{
		public static bool LoggedIn { get; private set; }
		public static string Name { get; private set; }
		
		public static void Login(string name)
		{
			Name = name;
			LoggedIn = true;
		}
		
		public static void Logout()
		{
			Name = null;
			LoggedIn = false;
		}
	}
}
