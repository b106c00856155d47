// Stand-in for the Unity engine: immediate-mode GUI. Controls are kept in draw order for the frame,
// and a control answers the action that the player aims at it, as the engine's input would.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = new Color(1, 1, 1);
		public static Color backgroundColor = new Color(1, 1, 1);
		public static bool enabled = true;
		public static int depth;
		static GUISkin currentSkin;
		internal static readonly GUISkin defaultSkin = new GUISkin { name = "default" };

		public static GUISkin skin
		{
			get { return currentSkin ?? defaultSkin; }
			set { currentSkin = value; }
		}

		/// <summary>GUI state starts anew for every OnGUI call.</summary>
		internal static void Reset()
		{
			color = backgroundColor = new Color(1, 1, 1);
			enabled = true;
			depth = 0;
			currentSkin = null;
		}

		static string Name(Texture image) { return image == null ? string.Empty : image.name; }

		public static bool Button(Rect position, string text) { return Engine.Draw("Button", text) != null; }
		public static void Label(Rect position, string text) { Engine.Draw("Label", text); }
		/// <summary>
		/// The style is ignored here, while Unity draws the label with it.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Engine.Draw("Label", text); }
		public static void Box(Rect position, Texture image) { Engine.Draw("Box", Name(image)); }
		public static void DrawTexture(Rect position, Texture image) { Engine.Draw("Texture", Name(image)); }

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			return Engine.Draw("Toggle", text + (value ? "[on]" : "[off]")) != null ? !value : value;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return Engine.Field("TextField", text, text, maxLength);
		}

		public static string PasswordField(Rect position, string password, char maskChar, int maxLength)
		{
			return Engine.Field("PasswordField", new string(maskChar, password.Length), password, maxLength);
		}

		/// <summary>
		/// BeginGroup and EndGroup do nothing here, and the layout calls and Rect positions are
		/// ignored as well. In Unity they clip and place controls; here controls are told apart
		/// only by draw order and text.
		/// </summary>
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options) { Engine.Draw("Label", text); }
		public static void Box(Texture image) { GUI.Box(new Rect(), image); }
		public static bool Button(string text) { return GUI.Button(new Rect(), text); }

		public static int Toolbar(int selected, string[] texts)
		{
			string shown = string.Empty;
			for (int i = 0; i < texts.Length; i++)
				shown += (i > 0 ? " " : string.Empty) + (i == selected ? "[" + texts[i] + "]" : texts[i]);
			Engine.Action action = Engine.Draw("Toolbar", shown, texts);
			int index = action == null ? -1 : Array.IndexOf(texts, action.text);
			return index < 0 ? selected : index;
		}

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
		{
			return GUI.TextField(new Rect(), text, maxLength);
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue)
		{
			Engine.Action action = Engine.Draw("Slider", value.ToString("0.##", CultureInfo.InvariantCulture));
			float typed;
			if (action == null || !float.TryParse(action.text, NumberStyles.Float, CultureInfo.InvariantCulture, out typed))
				return value;
			return Mathf.Clamp(typed, leftValue, rightValue);
		}

		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, Texture image) { GUI.Box(screenRect, image); }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public class Event
	{
		public EventType type;
		/// <summary>In GUI coordinates: y runs down from the top of the screen.</summary>
		public Vector2 mousePosition;

		public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
	}
}
