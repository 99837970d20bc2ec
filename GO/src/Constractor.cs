using UnityEngine;
using System.Collections;
using GO;

public class Constractor : MonoBehaviour
{	
	public static bool LocalGame = false;
	public static byte PlayerNum = 0;
	public static string status;
	
	protected bool ready = false;
		
	
	
	protected virtual void Awake()
	{
		status = "Loading...";

		// Controlers
		#if UNITY_IPHONE || UNITY_ANDROID
		gameObject.AddComponent("Controler_MB");
		#else
		gameObject.AddComponent("Controler_PC");
		#endif
	}
	
	
	
	
	protected virtual IEnumerator AreWeReady()
	{
		bool loading = true;
		status = "Loading Vehicles...";

		while(loading)
		{
			yield return null;
			
			loading = false;
			foreach(Vehicle v in Coordinator.vehicle)
			{
				if(v == null)
				{
					loading = true;
					break;
				}
				
			}
		}
		
		
		loading = true;
		status = "Opponent Loading...";

		while(loading)
		{
			yield return null;
			
			loading = false;
			foreach(Vehicle v in Coordinator.opponents)
			{
				if(v == null)
				{
					loading = true;
					break;
				}
				
			}
		}
		
		ready = true;
	}
}
