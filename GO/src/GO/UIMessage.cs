/*
 * Keeps one static list shared by every UIMessage object and kept across scene loads. Each GUI
 * pass draws the list in bold inside a box over the screen's bottom 120 pixels, and nothing is
 * drawn while the list is empty. Add wraps Alert text in red markup.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GO
{
	/// <summary>
	/// Messages for the player, kept across scenes until Del clears them.
	/// </summary>
	public class UIMessage : MonoBehaviour
	{
		private static List<string> messages = new List<string>();
		
		public static void Add(string text, UIElementLevel level)
		{
			messages.Add(level == UIElementLevel.Alert ? "<color=red>" + text + "</color>" : text);
		}
		
		public static void Del()
		{
			messages.Clear();
		}
		
		void OnGUI()
		{
			if(messages.Count == 0) return;
			
			GUILayout.BeginArea(new Rect(0, Screen.height - 120, Screen.width, 120));
			GUILayout.BeginVertical("Box");
			foreach(string m in messages)
				GUILayout.Label("<b>" + m + "</b>");
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
}
