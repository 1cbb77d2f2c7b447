// Stand-in for the Unity engine: GUILayout, as a simple one-pass flow layout over the recorded GUI.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal enum Type { fixedWidth, fixedHeight, minWidth, maxWidth, minHeight, maxHeight }
		internal readonly Type type;
		internal readonly float value;
		internal GUILayoutOption(Type type, float value) { this.type = type; this.value = value; }
	}

	// Unity measures every control in a layout pass and places it in a second pass; here each control is placed
	// at once where the current flow has got to: its width from the options or the style's CalcSize, its height
	// from the style (wrapped at that width for a word-wrapping style). FlexibleSpace and Expand* do nothing.
	public class GUILayout
	{
		sealed class Flow
		{
			public bool horizontal, isArea, isRoot;
			public float x, y;           // start, in the coordinates of the group current when it began
			public float cursor, cross;  // advance along the flow, largest size across it
			public GUILayoutOption[] options;
		}

		static List<Flow> flows = new List<Flow>();
		static Vector2 rootStart;   // where the implicit top-level flow starts (a window's padding inside windows)

		static Flow Current
		{
			get
			{
				if (flows.Count == 0) flows.Add(new Flow { x = rootStart.x, y = rootStart.y, isRoot = true });
				return flows[flows.Count - 1];
			}
		}

		// ---- controls ----

		public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GuiFrame.Record(GuiItemKind.Label, Place(content, style, options), content, style, "GUILayout.Label"); }

		public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GuiFrame.DoButton(Place(content, style, options), content, style, "GUILayout.Button"); }

		public static void FlexibleSpace() { }

		// ---- groups ----

		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, options); }
		public static void EndHorizontal() { End("GUILayout.EndHorizontal"); }
		public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, options); }
		public static void EndVertical() { End("GUILayout.EndVertical"); }

		static void Begin(bool horizontal, GUILayoutOption[] options)
		{
			Flow parent = Current;
			flows.Add(new Flow
			{
				horizontal = horizontal, options = options,
				x = parent.horizontal ? parent.x + parent.cursor : parent.x,
				y = parent.horizontal ? parent.y : parent.y + parent.cursor,
			});
		}

		static void End(string caller)
		{
			Flow f = flows.Count == 0 ? null : flows[flows.Count - 1];
			if (f == null || f.isRoot || f.isArea) { GuiFrame.LogOnce(true, caller + ": EndLayoutGroup: BeginLayoutGroup must be called first."); return; }
			flows.RemoveAt(flows.Count - 1);
			float w = f.horizontal ? f.cursor : f.cross, h = f.horizontal ? f.cross : f.cursor;
			Advance(Current, Constrain(w, h, f.options, out _));
		}

		// An area is a group (moves and clips) with its own vertical flow inside.
		public static void BeginArea(Rect screenRect) { BeginArea(screenRect, GUIContent.none, GUIStyle.none); }
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
		{
			if (content != null && content.Shown != "" || style != null && style != GUIStyle.none)
				GuiFrame.Record(GuiItemKind.Box, screenRect, content, style, "GUILayout.BeginArea");
			GuiFrame.PushGroup(screenRect, screenRect.position, GuiFrame.GroupKind.Area);
			RectOffset pad = style != null ? style.padding : new RectOffset();
			flows.Add(new Flow { isArea = true, x = pad.left, y = pad.top });
		}

		public static void EndArea()
		{
			int i = flows.FindLastIndex(f => f.isArea);
			if (i < 0) { GuiFrame.LogOnce(true, "GUILayout.EndArea: no area to end (more EndArea than BeginArea)."); return; }
			if (i != flows.Count - 1) GuiFrame.LogOnce(true, "GUILayout.EndArea: layout groups inside the area were not ended.");
			flows.RemoveRange(i, flows.Count - i);
			GuiFrame.PopGroup("GUILayout.EndArea");
		}

		// ---- options ----

		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth); }

		// ---- placing ----

		// Width: Width option, else the measured width between MinWidth and MaxWidth (MinWidth wins); height likewise.
		static Vector2 Constrain(float w, float h, GUILayoutOption[] options, out bool widthChanged)
		{
			float? fixedW = null, fixedH = null, minW = null, maxW = null, minH = null, maxH = null;
			if (options != null)
				foreach (GUILayoutOption o in options)
				{
					if (o == null) continue;
					switch (o.type)
					{
						case GUILayoutOption.Type.fixedWidth: fixedW = o.value; break;
						case GUILayoutOption.Type.fixedHeight: fixedH = o.value; break;
						case GUILayoutOption.Type.minWidth: minW = o.value; break;
						case GUILayoutOption.Type.maxWidth: maxW = o.value; break;
						case GUILayoutOption.Type.minHeight: minH = o.value; break;
						case GUILayoutOption.Type.maxHeight: maxH = o.value; break;
					}
				}
			float nw = w;
			if (fixedW.HasValue) nw = fixedW.Value;
			else { if (maxW.HasValue) nw = Mathf.Min(nw, maxW.Value); if (minW.HasValue) nw = Mathf.Max(nw, minW.Value); }
			widthChanged = nw != w;
			if (fixedH.HasValue) h = fixedH.Value;
			else { if (maxH.HasValue) h = Mathf.Min(h, maxH.Value); if (minH.HasValue) h = Mathf.Max(h, minH.Value); }
			return new Vector2(nw, h);
		}

		static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			GUIStyle s = style ?? GUIStyle.none;
			Vector2 natural = s.CalcSize(content);
			Vector2 size = Constrain(natural.x, natural.y, options, out bool widthChanged);
			bool fixedH = options != null && System.Array.Exists(options, o => o != null && o.type == GUILayoutOption.Type.fixedHeight);
			if (!fixedH && widthChanged && s.wordWrap && s.fixedHeight == 0f)
				size.y = Constrain(size.x, s.CalcHeight(content, size.x), options, out _).y;
			Flow f = Current;
			RectOffset m = s.margin;
			Rect r = f.horizontal
				? new Rect(f.x + f.cursor + m.left, f.y + m.top, size.x, size.y)
				: new Rect(f.x + m.left, f.y + f.cursor + m.top, size.x, size.y);
			Advance(f, new Vector2(size.x + m.horizontal, size.y + m.vertical));
			return r;
		}

		static void Advance(Flow f, Vector2 size)
		{
			if (f.horizontal) { f.cursor += size.x; f.cross = Mathf.Max(f.cross, size.y); }
			else { f.cursor += size.y; f.cross = Mathf.Max(f.cross, size.x); }
		}

		// ---- state, for GuiFrame ----

		internal static void ResetState() { flows.Clear(); rootStart = Vector2.zero; }

		internal static void CheckBalanced(string where)
		{
			if (flows.Exists(f => !f.isRoot))
				GuiFrame.LogOnce(true, "GUI Error: Invalid GUILayout state (" + where + "). Verify that all layout Begin/End calls match.");
			flows.Clear();
		}

		// A window function lays out from the window's padding, in its own flows.
		internal static object SaveState(Vector2 start)
		{
			var saved = new KeyValuePair<List<Flow>, Vector2>(flows, rootStart);
			flows = new List<Flow>();
			rootStart = start;
			return saved;
		}
		internal static void RestoreState(object state, string where)
		{
			CheckBalanced(where);
			var saved = (KeyValuePair<List<Flow>, Vector2>)state;
			flows = saved.Key;
			rootStart = saved.Value;
		}
	}
}
