// Stand-in for ShadowAndOutline: draws outlined GUI text as a single label in the inner colour (the outline is skipped).
using UnityEngine;

public static class ShadowAndOutline
{
	/// <summary>One GUI.Label of the text with the style, its normal text colour set to inColor for the call.</summary>
	public static void DrawOutline(Rect rect, string text, GUIStyle style, Color outColor, Color inColor, float size)
	{
		if (style == null) { GUI.Label(rect, text); return; }
		Color kept = style.normal.textColor;
		style.normal.textColor = inColor;
		GUI.Label(rect, text, style);
		style.normal.textColor = kept;
	}
}
