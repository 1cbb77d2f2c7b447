// Stand-in for the Unity engine: GUIStyle (with a text measure from the font size instead of a real font),
// GUIStyleState, GUIContent and the IMGUI enums TextAnchor, FontStyle, ScaleMode, ImagePosition.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }
	public enum FontStyle { Normal = 0, Bold = 1 }
	public enum ScaleMode { StretchToFill = 0, ScaleToFit = 2 }
	public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2 }

	public class GUIContent
	{
		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }

		public GUIContent(string text) : this(text, null, "") { }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }

		public static GUIContent none = new GUIContent("");

		// What the text screen shows for this content: its text, else its image's name.
		internal string Shown { get { return !string.IsNullOrEmpty(text) ? text : image != null ? image.name : ""; } }
	}

	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
		internal GUIStyleState Clone() { return new GUIStyleState { background = background, textColor = textColor }; }
	}

	public sealed class GUIStyle
	{
		/// <summary>Font size used when fontSize is 0 (the font's own size), as for Unity's default font.</summary>
		public const int DefaultFontSize = 14;

		// In Unity the getters of padding/margin/states hand out live objects (style.padding.left = 5 changes the
		// style) while the setters copy the values in; the same here.
		RectOffset m_Padding = new RectOffset(), m_Margin = new RectOffset(), m_Border = new RectOffset(), m_Overflow = new RectOffset();
		GUIStyleState m_Normal = new GUIStyleState(), m_Hover = new GUIStyleState(), m_Active = new GUIStyleState(), m_Focused = new GUIStyleState();
		GUIStyleState m_OnNormal = new GUIStyleState(), m_OnHover = new GUIStyleState(), m_OnActive = new GUIStyleState(), m_OnFocused = new GUIStyleState();
		string m_Name = "";

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null)
			{
				Debug.LogError("Copied style is null. Using StyleNotFound instead.");
				other = GUISkin.ErrorStyle();
			}
			m_Name = other.m_Name;
			fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; imagePosition = other.imagePosition;
			fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			m_Padding = other.m_Padding.Clone(); m_Margin = other.m_Margin.Clone(); m_Border = other.m_Border.Clone(); m_Overflow = other.m_Overflow.Clone();
			m_Normal = other.m_Normal.Clone(); m_Hover = other.m_Hover.Clone(); m_Active = other.m_Active.Clone(); m_Focused = other.m_Focused.Clone();
			m_OnNormal = other.m_OnNormal.Clone(); m_OnHover = other.m_OnHover.Clone(); m_OnActive = other.m_OnActive.Clone(); m_OnFocused = other.m_OnFocused.Clone();
		}

		static GUIStyle s_None;
		public static GUIStyle none { get { return s_None ?? (s_None = new GUIStyle { name = "none" }); } }

		public string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public ImagePosition imagePosition { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }

		public RectOffset padding { get { return m_Padding; } set { m_Padding = Copy(value); } }
		public RectOffset margin { get { return m_Margin; } set { m_Margin = Copy(value); } }
		static RectOffset Copy(RectOffset r) { return r == null ? new RectOffset() : r.Clone(); }

		public GUIStyleState normal { get { return m_Normal; } }
		public GUIStyleState hover { get { return m_Hover; } }

		// ---- the text measure: a monospace-ish estimate from the font size, no real font ----

		// 0 means the font's default size; a negative size measures as nothing (so shrink-to-fit loops end).
		int EffectiveSize { get { return fontSize == 0 ? DefaultFontSize : System.Math.Max(fontSize, 0); } }
		float CharWidth { get { return 0.55f * EffectiveSize; } }
		public float lineHeight { get { return (float)System.Math.Round(EffectiveSize * 1.2, System.MidpointRounding.AwayFromZero); } }

		static readonly Regex RichTag = new Regex(@"</?(b|i|color|size|material)(=[^>]*)?>|<quad[^>]*>", RegexOptions.IgnoreCase);
		string VisibleText(GUIContent content)
		{
			string t = content == null || content.text == null ? "" : content.text.Replace("\r", "");
			return richText ? RichTag.Replace(t, "") : t;
		}

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = VisibleText(content).Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = System.Math.Max(longest, line.Length);
			float w = longest * CharWidth, h = lines.Length * lineHeight;
			Texture image = content == null ? null : content.image;
			if (image != null)
			{
				if (longest == 0 || imagePosition == ImagePosition.ImageOnly) { w = image.width; h = image.height; }
				else if (imagePosition == ImagePosition.ImageAbove) { w = System.Math.Max(w, image.width); h += image.height; }
				else if (imagePosition == ImagePosition.ImageLeft) { w += image.width; h = System.Math.Max(h, image.height); }
			}
			w += padding.horizontal;
			h += padding.vertical;
			return new Vector2(fixedWidth > 0f ? fixedWidth : w, fixedHeight > 0f ? fixedHeight : h);
		}

		// Word-wraps the text (on spaces and '\n'; a word longer than a line is broken) at width minus padding.
		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f) return fixedHeight;
			return WrappedLines(VisibleText(content), width - padding.horizontal) * lineHeight + padding.vertical;
		}

		int WrappedLines(string text, float available)
		{
			float cw = CharWidth;
			string[] paragraphs = text.Split('\n');
			if (cw <= 0f) return paragraphs.Length;
			// Characters that fit on one line (at least one, so a too-narrow box still ends).
			int perLine = System.Math.Max(1, (int)System.Math.Floor(available / cw + 1e-4));
			int lines = 0;
			foreach (string paragraph in paragraphs)
			{
				lines++;
				int used = 0;
				bool first = true;
				foreach (string word in paragraph.Split(' '))
				{
					int len = word.Length;
					if (!first && used + 1 + len <= perLine) { used += 1 + len; continue; }
					if (!first) lines++;
					first = false;
					// A word longer than a line is broken over as many lines as it needs.
					while (len > perLine) { lines++; len -= perLine; }
					used = len;
				}
			}
			return lines;
		}

		public override string ToString() { return "GUIStyle '" + m_Name + "'"; }
	}
}
