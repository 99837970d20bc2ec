using System;
using System.Collections;
using milaFen;

namespace GO
{
	public static class UpdateManager
	{
		/// <summary>
		/// Fetches the item line from the server into DataStore; a failure hands its text to onError.
		/// </summary>
		public static IEnumerator UpdateItems(Action<string> onError)
		{
			return SrvRequest.Items(DataStore.Load, onError);
		}
	}
}
