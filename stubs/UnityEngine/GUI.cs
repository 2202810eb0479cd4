// Stand-in for the Unity engine's immediate-mode GUI. Nothing is drawn: each frame keeps a line for every control
// (what the start prints as the screen), and the host's click, taken through GUI.matrix with y from the top, acts on
// the first control that it falls in, as a click does in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperCenter }
	public enum FontStyle { Normal }

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public Font font;
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
		static GUISkin current = defaultSkin;
		internal static Vector2? click;
		/// <summary>What the OnGUI calls of the last frame drew, a line a control.</summary>
		public static List<string> drawn = new List<string>();

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get { return current; } set { current = value ?? defaultSkin; } }

		internal static void BeginFrame() { drawn = new List<string>(); }
		internal static void BeginCall() { matrix = Matrix4x4.identity; current = defaultSkin; }

		// Where the click falls inside the rect, or null.
		static Vector2? Hit(Rect r)
		{
			if (click == null) return null;
			Vector3 p = matrix.InverseMultiplyPoint(new Vector3(click.Value.x, click.Value.y, 0));
			if (!r.Contains(new Vector2(p.x, p.y))) return null;
			click = null;
			return new Vector2(p.x - r.x, p.y - r.y);
		}

		public static void Label(Rect position, string text) { drawn.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { drawn.Add(text); }
		public static void Label(Rect position, Texture image) { DrawTexture(position, image); }
		public static void Box(Rect position, Texture image, GUIStyle style) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image) { drawn.Add("<" + (image == null ? "" : image.name) + ">"); }

		public static bool Button(Rect position, string text)
		{
			drawn.Add("[" + text + "]");
			return Hit(position) != null;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			if (Hit(position) != null) value = !value;
			drawn.Add((value ? "[x] " : "[ ] ") + text);
			return value;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			Vector2? at = Hit(position);
			if (at != null)
			{
				int rows = (texts.Length + xCount - 1) / xCount;
				int cell = (int)(at.Value.y / (position.height / rows)) * xCount + (int)(at.Value.x / (position.width / xCount));
				if (cell < texts.Length) selected = cell;
			}
			drawn.Add(string.Join(" ", texts.Select((t, i) => (i == selected ? "(*) " : "( ) ") + (t == "" ? skin.name : t))));
			return selected;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Vector2? at = Hit(position);
			if (at != null) value = leftValue + (rightValue - leftValue) * Mathf.Clamp01(at.Value.x / position.width);
			drawn.Add("slider " + value.ToString("0.00"));
			return value;
		}
	}
}
