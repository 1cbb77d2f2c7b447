// Stand-in for the Unity engine: TextMesh (3D text). It keeps its text and settings; nothing is drawn.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		string textValue = "";

		public string text { get { return textValue; } set { textValue = value ?? ""; } }
		/// <summary>0 means the font's own size, as in Unity.</summary>
		public int fontSize { get; }
		public FontStyle fontStyle { get; set; } = FontStyle.Normal;
	}
}
