// Stand-in for the Unity engine: asset objects (TextAsset, Texture, Texture2D, AudioClip, Material, Shader).
// They keep their state; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text ?? ""; }
		public string text { get { return content; } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		/// <summary>
		/// The mip level is ignored and the whole image comes back; Unity returns that mip level's
		/// pixels.
		/// </summary>
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
		/// <summary>
		/// Does nothing in this stub; in Unity Apply uploads the changed pixels to the graphics
		/// card.
		/// </summary>
		public void Apply() { }
		internal override Object CloneAsset()
		{
			var copy = (Texture2D)base.CloneAsset();
			copy.pixels = (Color[])pixels.Clone();
			return copy;
		}
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Fixed at one second in this stub; in Unity length is the clip's real duration.
		/// </summary>
		public float length { get; } = 1f;
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name yields a shader, made on first use and shared afterwards; Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			textures = new Dictionary<string, Texture>(source.textures);
		}
		internal Material() : this(Shader.Find("Diffuse")) { }

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } }

		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
	}
}
