// Stand-in for the engine's immediate-mode GUI: nothing is drawn; labels, buttons and text fields are recorded.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name;
		/// <summary>
		/// Only the name is stored; Unity's conversion looks the name up as a style in the current
		/// GUI skin.
		/// </summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
	}

	public class GUILayoutOption { }

	public enum EventType { MouseDown, MouseUp, KeyDown, KeyUp, Repaint, Layout }

	public enum KeyCode { None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

	public class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public static Event current { get { return GUI.current; } }
	}

	public static class GUI
	{
		internal static Event current = new Event { type = EventType.Layout };
		internal static List<string> shown = new List<string>(), drawing = new List<string>();
		internal static string click;
		internal static int typeField;
		internal static string typeText;
		internal static KeyCode key;
		static int fields;
		public static Color color = Color.white;

		internal static string Plain(string text) { return Regex.Replace(text ?? "", "<[^>]*>", ""); }

		internal static void BeginFrame()
		{
			drawing = new List<string>();
			fields = 0;
			current = new Event { type = key == KeyCode.None ? EventType.Layout : EventType.KeyDown, keyCode = key };
		}

		internal static void EndFrame()
		{
			if (click != null) Debug.Log("no button " + click + " on screen");
			if (typeText != null) Debug.Log("no text field " + typeField + " on screen");
			click = typeText = null;
			key = KeyCode.None;
			current = new Event { type = EventType.Layout };
			shown = drawing;
		}

		internal static void Clear()
		{
			shown = new List<string>();
			click = typeText = null;
			key = KeyCode.None;
		}

		internal static bool Button(string text)
		{
			drawing.Add("[" + Plain(text) + "]");
			if (click != Plain(text)) return false;
			click = null;
			return true;
		}

		internal static string Field(string text, int maxLength, bool password)
		{
			fields++;
			if (typeText != null && typeField == fields)
			{
				text = typeText.Length > maxLength ? typeText.Substring(0, maxLength) : typeText;
				typeText = null;
			}
			drawing.Add("field " + fields + ": " + (password ? new string('*', text.Length) : text));
			return text;
		}

		internal static void Label(string text) { drawing.Add(Plain(text)); }

		/// <summary>
		/// The name is dropped here, whereas Unity gives it to the next control drawn.
		/// </summary>
		public static void SetNextControlName(string name) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float w) { return null; }
		public static GUILayoutOption Height(float h) { return null; }
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 position, GUIStyle style) { return position; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void Label(string text, params GUILayoutOption[] o) { GUI.Label(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.Label(text); }
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.Button(text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] o) { return GUI.Field(text, maxLength, false); }
		/// <summary>
		/// The mask argument is ignored and the recorded text always shows asterisks, whereas Unity
		/// draws the given mask character.
		/// </summary>
		public static string PasswordField(string password, char mask, int maxLength, params GUILayoutOption[] o) { return GUI.Field(password, maxLength, true); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly bool[] buttonDown = new bool[3];
		static readonly Dictionary<string, KeyValuePair<float, float>> axes = new Dictionary<string, KeyValuePair<float, float>>();
		static readonly Queue<KeyValuePair<Touch[], float>> touchSteps = new Queue<KeyValuePair<Touch[], float>>();
		static float touchStepEnd = -1;
		static Collider over;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetMouseButtonDown(int button) { return buttonDown[button]; }

		public static float GetAxis(string name)
		{
			KeyValuePair<float, float> a;
			// An axis name never set through Hold gives 0 here, while Unity throws for an axis
			// that is not set up; a held value also applies at full strength at once, with none of
			// Unity's gradual rise and fall for keyboard axes.
			return axes.TryGetValue(name, out a) && Time.time <= a.Value ? a.Key : 0;
		}

		internal static void Click(int button, Vector3 screenPoint)
		{
			mousePosition = screenPoint;
			buttonDown[button] = true;
		}

		internal static void Hold(string axis, float value, float seconds) { axes[axis] = new KeyValuePair<float, float>(value, Time.time + seconds); }

		/// <summary>Queues touch frames: each set of touches stays for the given seconds (0: one frame).</summary>
		internal static void AddTouches(Touch[] step, float seconds) { touchSteps.Enqueue(new KeyValuePair<Touch[], float>(step, seconds)); }

		internal static void BeginFrame()
		{
			if (touchStepEnd >= 0 && Time.time < touchStepEnd) return;
			touchStepEnd = -1;
			touches = new Touch[0];
			if (touchSteps.Count == 0) return;
			KeyValuePair<Touch[], float> step = touchSteps.Dequeue();
			touches = step.Key;
			touchStepEnd = Time.time + step.Value;
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < buttonDown.Length; i++) buttonDown[i] = false;
		}

		/// <summary>Sends OnMouseEnter and OnMouseExit to the collider under the mouse.</summary>
		internal static void MouseOver()
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			Collider now = cam != null && Physics.Raycast(cam.ScreenPointToRay(mousePosition), out hit, 1000, -1) ? hit.collider : null;
			if (now == over) return;
			if (over) over.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
			over = now;
			if (now) now.gameObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
		}

		internal static void Clear()
		{
			axes.Clear();
			touchSteps.Clear();
			touches = new Touch[0];
			touchStepEnd = -1;
			over = null;
			EndFrame();
		}
	}
}
