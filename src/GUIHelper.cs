using UnityEngine;

/// <summary>
/// Scales GUI sizes from the 1080x1920 design to the screen and draws the custom labels and
/// buttons of the menus and popups.
/// </summary>
public class GUIHelper
{
	const float designWidth = 1080f;
	const float designHeight = 1920f;

	public float ScreenWidth { get { return Screen.width; } }
	public float ScreenHeight { get { return Screen.height; } }

	/// <summary>
	/// Design pixels scaled by the smaller of the two screen ratios, so a popup fits either way
	/// round; for example 120 gives 60 on a 540x960 screen.
	/// </summary>
	public int value(int designPixels)
	{
		float scale = Mathf.Min(ScreenWidth / designWidth, ScreenHeight / designHeight);
		return (int)System.Math.Round(designPixels * scale);
	}

	public Rect createCenteredRect(float width, float height)
	{
		return new Rect((ScreenWidth - width) / 2f, (ScreenHeight - height) / 2f, width, height);
	}

	public static void drawCustomLabel(Rect rect, GUIContent content, GUIStyle style)
	{
		GUI.Label(rect, content, style);
	}

	public static bool drawCustomButton(Rect rect, GUIContent content, GUIStyle style)
	{
		return GUI.Button(rect, content, style);
	}

	/// <summary>
	/// A copy of the style whose normal background is a 1x1 texture of the given colour; the
	/// style passed in is left as it is.
	/// </summary>
	public static GUIStyle SetBackground(GUIStyle style, float r, float g, float b, float a)
	{
		Texture2D background = new Texture2D(1, 1);
		background.SetPixels(new Color[] { new Color(r, g, b, a) });
		background.Apply();
		GUIStyle copy = new GUIStyle(style);
		copy.normal.background = background;
		return copy;
	}
}
