// Stand-in for the Unity engine: the GUI part of the player loop (the frame hooks) and what the host sees of the
// GUI: the items drawn in the last frame, as text, and clicks on buttons by text or by screen point.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public enum GuiItemKind { Label, Box, Button, Window, ModalWindow, Texture }

	/// <summary>One control drawn by OnGUI: Rect is in GUI space (origin top left, y down), moved by the groups,
	/// clipped to them and passed through GUI.matrix.</summary>
	public sealed class GuiItem
	{
		public GuiItemKind Kind { get; }
		/// <summary>The text, or the texture's name (DrawTexture, image-only content).</summary>
		public string Text { get; }
		public Rect Rect { get; }
		/// <summary>The style's name ("" for DrawTexture and unnamed styles).</summary>
		public string Style { get; }
		/// <summary>GUI.color when it was drawn.</summary>
		public Color Color { get; }
		/// <summary>GUI.enabled when it was drawn (a disabled button cannot be clicked).</summary>
		public bool Enabled { get; }

		public GuiItem(GuiItemKind kind, string text, Rect rect, string style, Color color, bool enabled)
		{
			Kind = kind; Text = text ?? ""; Rect = rect; Style = style ?? ""; Color = color; Enabled = enabled;
		}

		// Button "PLAY" (x:1000, y:576, w:230, h:58), then the color when not white and "disabled" when so.
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append(Kind).Append(" \"").Append(Text.Replace("\r", "").Replace("\n", "\\n")).Append("\" (x:").Append(Num(Rect.x))
				.Append(", y:").Append(Num(Rect.y)).Append(", w:").Append(Num(Rect.width)).Append(", h:").Append(Num(Rect.height)).Append(')');
			if (Color.r != 1f || Color.g != 1f || Color.b != 1f || Color.a != 1f)
				sb.Append(" color:(").Append(Num(Color.r, "0.##")).Append(", ").Append(Num(Color.g, "0.##")).Append(", ")
					.Append(Num(Color.b, "0.##")).Append(", ").Append(Num(Color.a, "0.##")).Append(')');
			if (!Enabled) sb.Append(" disabled");
			return sb.ToString();
		}
		static string Num(float v, string format = "0.#") { return v.ToString(format, CultureInfo.InvariantCulture); }
	}

	public static partial class Engine
	{
		static readonly IList<GuiItem> noGuiItems = new List<GuiItem>().AsReadOnly();
		static IList<GuiItem> guiItems = noGuiItems;

		/// <summary>What OnGUI drew in the last completed frame, in drawing order.</summary>
		public static IList<GuiItem> GuiItems { get { return guiItems; } }

		/// <summary>The last frame's GUI, one item a line (the host's `screen` command).</summary>
		public static string ScreenText()
		{
			var sb = new StringBuilder();
			foreach (GuiItem item in guiItems) sb.Append(item).Append('\n');
			return sb.ToString();
		}

		/// <summary>Presses a button by its text in the next frame: the first GUI.Button/GUILayout.Button drawn with
		/// that text (rich-text tags ignored; an image-only button answers to its texture's name) that is enabled,
		/// visible and not blocked by a modal window returns true, once.</summary>
		public static void ClickButton(string text) { GuiFrame.QueueText(text); }

		internal static void ClickGuiAt(Vector2 guiPoint) { GuiFrame.QueuePoint(guiPoint); }

		/// <summary>After a frame: whether a button took the last queued click (false while it is still queued,
		/// and when nothing took it: the click is then dropped).</summary>
		public static bool LastClickHit { get { return GuiFrame.lastClickHit; } }

		static partial void GuiBeginFrame() { GuiFrame.BeginFrame(); }
		static partial void GuiEndFrame() { guiItems = GuiFrame.EndFrame().AsReadOnly(); }
		static partial void GuiReset() { GuiFrame.Reset(); guiItems = noGuiItems; }

		// Optional, for the player loop: Unity resets the GUI state (groups, layout, matrix, colors, enabled, skin)
		// before every OnGUI call, and reports groups left open after it. Without these calls the reset happens
		// once a frame, so one script's leftovers reach the next script's OnGUI in the same frame.
		internal static void GuiBeforeOnGUI() { GuiFrame.ResetCallState(); }
		internal static void GuiAfterOnGUI(MonoBehaviour mb) { GuiFrame.CheckBalanced(mb == null ? "OnGUI" : mb.GetType().Name + ".OnGUI"); }
	}
}
