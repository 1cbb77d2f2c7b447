// Stand-in for the Unity engine: Input (mouse and touches), Touch, TouchPhase. A desktop player: the host feeds the
// mouse through Engine.Tap / Engine.Drag (Engine.Input.cs); there are never touches (touchCount is 0).
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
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
		public static bool mousePresent { get { return true; } }
		public static bool anyKey { get { return held; } }
		public static bool anyKeyDown { get { return down; } }

		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index)
		{
			Debug.LogError("Index out of bounds: there are no touches");
			return new Touch();
		}
		public static bool touchSupported { get { return false; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;

		internal static void Reset()
		{
			mouse = Vector3.zero;
			held = down = up = false;
		}
	}
}
