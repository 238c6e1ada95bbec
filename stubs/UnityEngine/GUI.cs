// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, Event) for OnGUI: keeps state, draws nothing;
// GUI.labels keeps the labels of the last frame's OnGUI calls (the host's show prints them); GUI.typed and GUI.pressed
// are the host's text field and button press for the Facebook example menus.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, Repaint = 7 }

	// GUI coordinates: origin at the top left of the screen, y down.
	// Event.current is the event the host set (until set back to null); else one made from Input this frame:
	// MouseDown / MouseUp / MouseDrag for mouse button 0 at Input.mousePosition turned to GUI coordinates, otherwise Repaint.
	public class Event
	{
		public EventType type = EventType.Repaint;
		public Vector2 mousePosition;
		static Event set;
		public static Event current
		{
			get
			{
				if (set != null) return set;
				Vector3 m = Input.mousePosition;
				EventType t = Input.GetMouseButtonDown(0) ? EventType.MouseDown : Input.GetMouseButtonUp(0) ? EventType.MouseUp
					: Input.GetMouseButton(0) ? EventType.MouseDrag : EventType.Repaint;
				return new Event { type = t, mousePosition = new Vector2(m.x, Screen.height - m.y) };
			}
			set { set = value; }
		}
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static Color color = Color.white;
		// Host-set: the text typed into the text field, the label of the button pressed this frame.
		public static string typed, pressed;
		public static readonly List<KeyValuePair<Rect, string>> labels = new List<KeyValuePair<Rect, string>>();
		public static void DrawTexture(Rect position, Texture image) { }
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(new KeyValuePair<Rect, string>(position, text)); }
	}

	public static class GUILayout
	{
		public static void Space(float pixels) { }
	}
}
