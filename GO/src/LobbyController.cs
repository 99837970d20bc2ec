/*
 * On entering the lobby, starts an item update; any error is shown as an alert and logs the user
 * out.
 */
using GO;
using UnityEngine;

public class LobbyController : MonoBehaviour 
{
	void Start()
	{
		StartCoroutine(UpdateManager.UpdateItems(onItemsUpdateError));
	}
	
	void onItemsUpdateError(string error)
	{
		UIMessage.Add(error, UIElementLevel.Alert);
		AppManager.Logout();
	}
}//LobbyController
