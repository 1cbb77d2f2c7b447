// Stand-in for the Unity engine: TextMesh (3D text). It keeps its text and settings; nothing is drawn.
namespace UnityEngine
{
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public sealed class TextMesh : Component
	{
		string textValue = "";

		public string text { get { return textValue; } set { textValue = value ?? ""; } }
		/// <summary>0 means the font's own size, as in Unity.</summary>
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; } = FontStyle.Normal;
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public float offsetZ { get; set; }
		public float tabSize { get; set; } = 4f;
		public bool richText { get; set; } = true;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; } = TextAlignment.Left;
		public Color color { get; set; } = Color.white;
	}
}
