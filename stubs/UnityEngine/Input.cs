// Stand-in for the Unity engine: Input (mouse and touches), Touch, TouchPhase. A desktop player: the host feeds the
// mouse through Engine.Tap / Engine.Drag (Engine.Input.cs); there are never touches (touchCount is 0).
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Ended = 3 }

	public struct Touch
	{
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public sealed class Input
	{
		internal static Vector3 mouse;
		internal static bool held, down, up;

		/// <summary>Pixels, origin at the bottom left of the screen.</summary>
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>Only the left button (0) is ever pressed.</summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		/// <summary>True during the frame the left button went down.</summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		/// <summary>True during the frame the left button was released.</summary>
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		internal static void Reset()
		{
			mouse = Vector3.zero;
			held = down = up = false;
		}
	}
}
