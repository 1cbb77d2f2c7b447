// Stand-in for the Unity engine: GUISkin, a set of named GUIStyles (the built-in ones and customStyles).
namespace UnityEngine
{
	public sealed class GUISkin : Object
	{
		GUIStyle[] m_CustomStyles = new GUIStyle[0];

		/// <summary>A skin with plain built-in styles (font size 14, Unity-like paddings); the host adds customStyles.</summary>
		public GUISkin()
		{
			box = Make("box", new RectOffset(4, 4, 4, 4), new RectOffset(4, 4, 4, 4), TextAnchor.UpperCenter, true);
			button = Make("button", new RectOffset(6, 6, 3, 3), new RectOffset(4, 4, 3, 3), TextAnchor.MiddleCenter, false);
			label = Make("label", new RectOffset(2, 2, 1, 2), new RectOffset(4, 4, 2, 2), TextAnchor.UpperLeft, true);
			window = Make("window", new RectOffset(8, 8, 18, 8), new RectOffset(0, 0, 0, 0), TextAnchor.UpperCenter, false);
		}

		static GUIStyle Make(string name, RectOffset padding, RectOffset margin, TextAnchor alignment, bool wordWrap)
		{
			var s = new GUIStyle { name = name, fontSize = GUIStyle.DefaultFontSize, padding = padding, margin = margin, alignment = alignment, wordWrap = wordWrap };
			s.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1f);
			return s;
		}

		public GUIStyle box { get; set; }
		public GUIStyle button { get; set; }
		public GUIStyle label { get; set; }
		public GUIStyle window { get; set; }
		public GUIStyle[] customStyles { set { m_CustomStyles = value ?? new GUIStyle[0]; } }

		GUIStyle[] BuiltIns { get { return new[] { box, button, label, window }; } }

		/// <summary>The skin's own style object (callers may change it in place), or null when the skin has none of that name.</summary>
		public GUIStyle FindStyle(string styleName)
		{
			if (styleName == null) return null;
			foreach (GUIStyle s in BuiltIns)
				if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in m_CustomStyles)
				if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}

		// Unity logs a warning and hands out its error style rather than null. The warning is printed once per
		// skin and name here (OnGUI asks every frame).
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s != null) return s;
			GuiFrame.LogOnce(false, "Unable to find style '" + styleName + "' in skin '" + name + "'");
			return ErrorStyle();
		}

		internal static GUIStyle ErrorStyle()
		{
			var s = new GUIStyle { name = "StyleNotFoundError" };
			s.normal.textColor = Color.red;
			return s;
		}

		internal override Object CloneAsset()
		{
			var c = (GUISkin)base.CloneAsset();
			c.box = Clone(box); c.button = Clone(button); c.label = Clone(label); c.window = Clone(window);
			c.m_CustomStyles = new GUIStyle[m_CustomStyles.Length];
			for (int i = 0; i < m_CustomStyles.Length; i++) c.m_CustomStyles[i] = Clone(m_CustomStyles[i]);
			return c;
		}
		static GUIStyle Clone(GUIStyle s) { return s == null ? null : new GUIStyle(s); }
	}
}
