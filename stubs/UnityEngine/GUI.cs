// Stand-in for the Unity engine: GUI, Unity's immediate-mode GUI. Nothing is drawn: each control is recorded
// (kind, text, screen rect, style, color) for the host's text screen, and buttons answer the host's clicks.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color { get { return GuiFrame.color; } set { GuiFrame.color = value; } }
		public static int depth { set { GuiFrame.depth = value; } }
		/// <summary>The skin that style-less calls use: a plain built-in skin.</summary>
		public static GUISkin skin { get { return GuiFrame.Skin; } }

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { GuiFrame.Record(GuiItemKind.Label, position, content, style, "GUI.Label"); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { GuiFrame.Record(GuiItemKind.Box, position, content, style, "GUI.Box"); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return GuiFrame.DoButton(position, content, style, "GUI.Button"); }

		// The recorded text is the texture's name; the rect is the given one whatever the scale mode.
		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { GuiFrame.RecordTexture(position, image, "GUI.DrawTexture"); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTextureWithTexCoords(position, image, texCoords, true); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { GuiFrame.RecordTexture(position, image, "GUI.DrawTextureWithTexCoords"); }

		// A group moves the origin to its top left and clips what is drawn inside to it.
		public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, new GUIContent(text), style); }
		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
		{
			// Unity draws the style's background (and the content) behind the group unless both are "none".
			if (content != null && content.Shown != "" || style != null && style != GUIStyle.none)
				GuiFrame.Record(GuiItemKind.Box, position, content, style, "GUI.BeginGroup");
			GuiFrame.PushGroup(position, position.position, GuiFrame.GroupKind.Group);
		}
		public static void EndGroup() { GuiFrame.PopGroup("GUI.EndGroup"); }

		// The contents are drawn at viewRect coordinates, moved by -scrollPosition and clipped to position.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return BeginScrollView(position, scrollPosition, viewRect, false, false); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(0f, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, viewRect.height - position.height));
			GuiFrame.PushGroup(position, position.position - scrollPosition - viewRect.position, GuiFrame.GroupKind.ScrollView);
			return scrollPosition;
		}
		public static void EndScrollView() { GuiFrame.PopGroup("GUI.EndScrollView"); }

		// Windows are placed in screen space (groups do not move them); the function runs at once, its contents
		// relative to the window's top left and clipped to it. The window cannot be dragged: the rect comes back.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, new GUIContent(text), style); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style) { return GuiFrame.DoWindow(id, clientRect, func, title, style, false); }

		// A modal window: while one is shown (this frame or the last), only the buttons inside it can be clicked.
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return ModalWindow(id, clientRect, func, new GUIContent(text), style); }
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style) { return GuiFrame.DoWindow(id, clientRect, func, content, style, true); }
	}

	/// <summary>The state of the GUI in the current frame: the group stack, the matrix, the recorded items and the clicks.</summary>
	internal static class GuiFrame
	{
		internal enum GroupKind { Group, ScrollView, Area, Window }
		internal sealed class Group
		{
			public Vector2 origin;   // where the group's (0,0) is, before the matrix
			public Rect clip;        // what stays visible, same space
			public bool empty;       // nothing inside can be seen
			public GroupKind kind;
		}

		internal static List<Group> groups = new List<Group>();
		internal static GuiMatrix matrix = GuiMatrix.identity;
		internal static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		internal static int depth;
		internal static bool enabled = true;
		static GUISkin defaultSkin;
		internal static GUISkin Skin { get { return defaultSkin ?? (defaultSkin = new GUISkin { name = "BuiltinSkin" }); } }

		static List<GuiItem> items = new List<GuiItem>();
		static int modalDepth;                 // > 0 inside a modal window's function
		static bool modalThisFrame, modalLastFrame;
		static bool textQueued, textActive, pointQueued, pointActive;
		static string queuedText, activeText;
		static Vector2 queuedPoint, activePoint;
		internal static bool lastClickHit;
		static readonly HashSet<string> logged = new HashSet<string>();

		internal static Vector2 Origin { get { return groups.Count == 0 ? Vector2.zero : groups[groups.Count - 1].origin; } }

		// The same message is printed once (OnGUI repeats it every frame) until the engine is reset.
		internal static void LogOnce(bool error, string message)
		{
			if (!logged.Add(message)) return;
			if (error) Debug.LogError(message); else Debug.LogWarning(message);
		}

		static GUIStyle Check(GUIStyle style, string caller)
		{
			if (style != null) return style;
			LogOnce(true, caller + ": the GUIStyle is null; drawing with GUIStyle.none");
			return GUIStyle.none;
		}

		// ---- groups ----

		internal static void PushGroup(Rect position, Vector2 origin, GroupKind kind)
		{
			Vector2 o = Origin;
			var g = new Group { origin = o + origin, clip = new Rect(position.x + o.x, position.y + o.y, position.width, position.height), kind = kind };
			if (groups.Count > 0)
			{
				Group parent = groups[groups.Count - 1];
				g.empty = parent.empty || !Intersect(g.clip, parent.clip, out g.clip);
			}
			groups.Add(g);
		}

		internal static void PopGroup(string caller)
		{
			if (groups.Count == 0) { LogOnce(true, "GUI Error: You are popping more GUIClips than you are pushing (" + caller + "). Make sure they are balanced."); return; }
			if (groups[groups.Count - 1].kind == GroupKind.Window) { LogOnce(true, caller + ": no group is open in this window function."); return; }
			groups.RemoveAt(groups.Count - 1);
		}

		static bool Intersect(Rect r, Rect c, out Rect result)
		{
			float x0 = Mathf.Max(r.xMin, c.xMin), y0 = Mathf.Max(r.yMin, c.yMin);
			float x1 = Mathf.Min(r.xMax, c.xMax), y1 = Mathf.Min(r.yMax, c.yMax);
			result = Rect.MinMaxRect(x0, y0, Mathf.Max(x0, x1), Mathf.Max(y0, y1));
			return x1 >= x0 && y1 >= y0;
		}

		// The screen rect of a rect given in the current group: moved by the groups, clipped, then through the matrix.
		// False when it lies wholly outside the visible part (Unity draws nothing and a click cannot reach it).
		static bool ToScreen(Rect local, out Rect screen)
		{
			Vector2 o = Origin;
			Rect r = new Rect(local.x + o.x, local.y + o.y, local.width, local.height);
			screen = r;
			if (groups.Count > 0)
			{
				Group g = groups[groups.Count - 1];
				if (g.empty || !Intersect(r, g.clip, out r)) return false;
			}
			screen = matrix.Apply(r);
			return true;
		}

		// ---- recording ----

		internal static GuiItem Record(GuiItemKind kind, Rect position, GUIContent content, GUIStyle style, string caller)
		{
			style = Check(style, caller);
			if (!ToScreen(position, out Rect screen)) return null;
			var item = new GuiItem(kind, content == null ? "" : content.Shown, screen, style.name, color, enabled);
			items.Add(item);
			return item;
		}

		internal static void RecordTexture(Rect position, Texture image, string caller)
		{
			if (image == null) { LogOnce(false, "null texture passed to " + caller); return; }
			if (!ToScreen(position, out Rect screen)) return;
			items.Add(new GuiItem(GuiItemKind.Texture, image.name, screen, "", color, enabled));
		}

		internal static bool DoButton(Rect position, GUIContent content, GUIStyle style, string caller)
		{
			GuiItem item = Record(GuiItemKind.Button, position, content, style, caller);
			if (item == null || !enabled || item.Rect.width <= 0f || item.Rect.height <= 0f) return false;
			if (modalDepth == 0 && (modalLastFrame || modalThisFrame)) return false;   // blocked by a modal window
			if (textActive && (item.Text == activeText || StripTags(item.Text) == activeText))
			{
				textActive = false;
				return Hit();
			}
			if (pointActive && item.Rect.Contains(activePoint))
			{
				pointActive = false;
				return Hit();
			}
			return false;
		}
		static bool Hit() { lastClickHit = true; return true; }
		static string StripTags(string s) { return System.Text.RegularExpressions.Regex.Replace(s, "<[^>]*>", ""); }

		internal static Rect DoWindow(int id, Rect clientRect, GUI.WindowFunction func, GUIContent title, GUIStyle style, bool modal)
		{
			style = Check(style, modal ? "GUI.ModalWindow" : "GUI.Window");
			if (modal) modalThisFrame = true;
			items.Add(new GuiItem(modal ? GuiItemKind.ModalWindow : GuiItemKind.Window, title == null ? "" : title.Shown, matrix.Apply(clientRect), style.name, color, enabled));

			List<Group> savedGroups = groups;
			object savedLayout = GUILayout.SaveState(new Vector2(style.padding.left, style.padding.top));
			groups = new List<Group> { new Group { origin = clientRect.position, clip = clientRect, kind = GroupKind.Window } };
			if (modal) modalDepth++;
			try { if (func != null) func(id); }
			finally
			{
				if (modal) modalDepth--;
				if (groups.Count > 1) LogOnce(true, "GUI Error: You are pushing more GUIClips than you are popping (window " + id + "). Make sure they are balanced.");
				GUILayout.RestoreState(savedLayout, "window " + id);
				groups = savedGroups;
			}
			return clientRect;
		}

		// ---- clicks ----

		internal static void QueueText(string text) { queuedText = text ?? ""; textQueued = true; lastClickHit = false; }
		internal static void QueuePoint(Vector2 p) { queuedPoint = p; pointQueued = true; lastClickHit = false; }

		// ---- frames ----

		// Per-call state (Unity resets it before every OnGUI call).
		internal static void ResetCallState()
		{
			groups.Clear();
			matrix = GuiMatrix.identity;
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			GUILayout.ResetState();
		}

		// After an OnGUI call (or a frame): what was left open is reported and dropped, as Unity does.
		internal static void CheckBalanced(string where)
		{
			if (groups.Count > 0) LogOnce(true, "GUI Error: You are pushing more GUIClips than you are popping (" + where + "). Make sure they are balanced.");
			GUILayout.CheckBalanced(where);
			groups.Clear();
			modalDepth = 0;
		}

		internal static void BeginFrame()
		{
			ResetCallState();
			depth = 0;
			items = new List<GuiItem>();
			modalThisFrame = false;
			modalDepth = 0;
			textActive = textQueued; activeText = queuedText; textQueued = false;
			pointActive = pointQueued; activePoint = queuedPoint; pointQueued = false;
		}

		internal static List<GuiItem> EndFrame()
		{
			CheckBalanced("end of frame");
			modalLastFrame = modalThisFrame;
			// A click that no button took is dropped.
			if (textActive || pointActive) { textActive = pointActive = false; }
			return items;
		}

		internal static void Reset()
		{
			ResetCallState();
			depth = 0;
			items = new List<GuiItem>();
			modalDepth = 0;
			modalThisFrame = modalLastFrame = false;
			textQueued = textActive = pointQueued = pointActive = false;
			queuedText = activeText = null;
			lastClickHit = false;
			logged.Clear();
			defaultSkin = null;
		}
	}
}
