// Stand-in for the Unity engine (headless): immediate-mode GUI. Nothing is drawn: each call is
// kept as a record (kind, rect on the screen, text or texture name) for the host to print, and a
// host click makes the first button drawn under it return true.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUIRecord
	{
		public string kind, text;
		public Rect rect;
		public override string ToString() { return kind + " " + rect + " " + text; }
	}

	public static class GUI
	{
		/// <summary>
		/// Stored but never read here, while Unity draws the GUI of scripts with a lower depth on
		/// top.
		/// </summary>
		public static int depth;
		internal static Vector2? click;
		static bool clickTaken;
		static Vector2 offset;
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();

		internal static void BeginFrame()
		{
			clickTaken = false;
			offset = new Vector2();
			offsets.Clear();
		}

		static Rect Record(string kind, Rect r, string text)
		{
			Rect onScreen = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			Engine.Drawn.Add(new GUIRecord { kind = kind, rect = onScreen, text = text });
			return onScreen;
		}

		/// <summary>
		/// The style is ignored here and only the record is kept, while Unity draws with it.
		/// </summary>
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content.text); }
		/// <summary>
		/// The scale mode is ignored here, while Unity uses it to fit the texture into the rect.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("Texture", position, image == null ? "(none)" : image.name ?? "(" + image.width + "x" + image.height + ")"); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Rect onScreen = Record("Button", position, content.text);
			if (clickTaken || click == null || !onScreen.Contains(click.Value)) return false;
			clickTaken = true;
			return true;
		}

		public static void BeginGroup(Rect position)
		{
			offsets.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}

		public static void EndGroup() { offset = offsets.Pop(); }

		/// <summary>What is inside is placed at the view rect's coordinates, moved by the scroll position (kept within the view).</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Mathf.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, viewRect.height - position.height));
			offsets.Push(offset);
			offset = new Vector2(offset.x + position.x - viewRect.x - scrollPosition.x, offset.y + position.y - viewRect.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView() { EndGroup(); }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent() { text = string.Empty; }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public int fontSize;
		public Font font;
		public FontStyle fontStyle;
		public TextAnchor alignment;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active);
			fontSize = other.fontSize; font = other.font; fontStyle = other.fontStyle; alignment = other.alignment;
		}

		static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, textColor = s.textColor }; }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle(), horizontalSlider = new GUIStyle(),
			horizontalSliderThumb = new GUIStyle(), verticalScrollbar = new GUIStyle(), horizontalScrollbar = new GUIStyle();
	}

	public class Font : Object { }
}
