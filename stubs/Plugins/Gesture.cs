// Stand-in for the Input.Touches Gesture detector: raises a screen-point event when the left mouse button or a touch is released.
using UnityEngine;

/// <summary>
/// Put one in each scene that needs taps (one is enough: the events are static). Each Update raises
/// onMouse1UpE with Input.mousePosition when the left button was released this frame, and onTouchUpE
/// with the position of each touch that ended. Positions are screen points (origin bottom left).
/// </summary>
public class Gesture : MonoBehaviour
{
	public delegate void TouchUpHandler(Vector2 pos);
	public delegate void Mouse1UpHandler(Vector2 pos);

	public static event TouchUpHandler onTouchUpE;
	public static event Mouse1UpHandler onMouse1UpE;

	void Update()
	{
		if (Input.GetMouseButtonUp(0) && onMouse1UpE != null)
		{
			Vector3 mouse = Input.mousePosition;
			onMouse1UpE(new Vector2(mouse.x, mouse.y));
		}
		Touch[] touches = Input.touches;
		if (touches == null) return;
		foreach (Touch touch in touches)
			if (touch.phase == TouchPhase.Ended && onTouchUpE != null) onTouchUpE(touch.position);
	}
}
