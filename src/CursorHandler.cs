/*
 * Tracks a single pointer, either the first touch on Android and iPhone or the left mouse button
 * on desktop and web players, and turns it into a hold flag, a swipe vector and a release event.
 * Awake stores the instance in a static field, and the static properties and ResetMisclickCounter
 * read and write that instance's fields. Each frame Update records where a press began and
 * recomputes the swipe while held. The static raycast helpers map a screen point to a world
 * position or an enemy character.
 */
using UnityEngine;

public class CursorHandler : MonoBehaviour {

	public delegate void OnReleaseHandler (Vector2 cursorPos);
	/// <summary>
	/// Static, so subscribers register on the class; when a hold ends it receives the position
	/// where the press began.
	/// </summary>
	public static OnReleaseHandler OnRelease;
	
	Vector2 lastCursorPos = Vector2.zero;
	Vector2 currentSwipeVector = Vector2.zero;
	Vector2 lastClickedCoor = Vector2.zero;
	CharacterScript lastClickedCharacter = null;
	
	bool isHolding = false;

	int noticeMisclickedMoveTimes = 3;
	int noticeMisclickedAttackTimes = 3;
	int misclickedMoveTimes = 0;
	int misclickedAttackTimes = 0;

	/// <summary>
	/// Assigned in Awake, so the static accessors need a scene instance that has already run Awake,
	/// and the latest instance to wake replaces any earlier one.
	/// </summary>
	static CursorHandler staticScript;
	CursorModeEnum _currentMode;

	public static CursorModeEnum CurrentMode {
		get { return staticScript._currentMode; }
		set { staticScript._currentMode = value; }
	}

	public static Vector2 CurrentSwipeVector {
		get { return staticScript.currentSwipeVector; }
		set { staticScript.currentSwipeVector = value; }
	}

	public static Vector2 LastClickedPoint {
		get { return staticScript.lastClickedCoor; }
		set { staticScript.lastClickedCoor = value; }
	}

	public static CharacterScript LastClickedCharacter {
		get { return staticScript.lastClickedCharacter; }
		set { staticScript.lastClickedCharacter = value; }
	}

	public static bool IsHolding {
		get { return staticScript.isHolding; }
		set {staticScript.isHolding = value;}
	}

	void Awake () {
		staticScript = this;
	}

	// Use this for initialization
	void Start () {
		_currentMode = CursorModeEnum.NORMAL;
	}

	void Update () {

		// On platforms not listed in the switch this stays zero and holding never starts.
		Vector2 currentPos = Vector2.zero;

		switch (Application.platform) {

			// Touchable.
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if (Input.touchCount > 0) { 
					currentPos = Input.touches[0].position;
					
					// When the first touch is detected.
					if (Input.touches[0].phase == TouchPhase.Began) {
						isHolding = true;
						lastCursorPos = Input.touches[0].position;
						currentSwipeVector = Vector2.zero;
					}
				} else if (isHolding) {
					isHolding = false;
					// The argument is the press's start point, not where the finger lifted.
					OnRelease(lastCursorPos);
				}
				break;

			// Keyboard and mouse.
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsWebPlayer:
				if (Input.GetMouseButtonDown(0)) {
					isHolding = true;
					lastCursorPos = Input.mousePosition;
					currentSwipeVector = Vector2.zero;
				}
				
				if (Input.GetMouseButton(0)){
					currentPos = Input.mousePosition;

				} else if (isHolding) {
					isHolding = false;
					OnRelease(lastCursorPos);
				}
				break;
		}

		// Update the direction user swiped.
		if (isHolding) {
			// Start minus current, so pressing at (100,200) and dragging to (160,200) gives
			// (-60,0), pointing opposite the drag.
			currentSwipeVector = lastCursorPos - currentPos;
		}
	}

	public static Vector3 ScreenPointToWorldPos (Vector2 screenPoint, int[] layerNumbers) {

		// Current direction the player is pointing at.
		// Cast a line from camera to the designated coordinate until it hits something.
		Ray swipeRay = Camera.main.ScreenPointToRay(screenPoint);
		// For layers {8, 9} the mask is 256 | 512 = 768; the array needs at least one entry.
		LayerMask layerMask = 1 << layerNumbers[0];
		
		if (layerNumbers.Length > 1) {
			for (int i = 1; i < layerNumbers.Length; i++) {
				layerMask = layerMask | (1 << layerNumbers[i]);
			}
		}

		RaycastHit swipeRayHit;
		if (Physics.Raycast(swipeRay, out swipeRayHit, 1000, layerMask)) {
			return swipeRayHit.point;
		}

		// Returned when nothing in the mask is hit within 1000 units, which cannot be told apart
		// from a real hit at the origin.
		return Vector3.zero;
	}

	public static CharacterScript ScreenPointToEnemy (Vector2 screenPoint, int[] layerNumbers) {

		// Current direction the player is pointing at.
		// Cast a line from camera to the designated coordinate until it hits something.
		Ray swipeRay = Camera.main.ScreenPointToRay(screenPoint);
		LayerMask layerMask = 1 << layerNumbers[0];
		
		if (layerNumbers.Length > 1) {
			for (int i = 1; i < layerNumbers.Length; i++) {
				layerMask = layerMask | (1 << layerNumbers[i]);
			}
		}

		RaycastHit swipeRayHit;
		// The tag check runs only after a hit, and the CharacterObject component is read only when
		// the hit carries the enemy tag.
		if (Physics.Raycast(swipeRay, out swipeRayHit, 1000, layerMask)
		    && (swipeRayHit.transform.tag == Common.enemyTag)) {
			CharacterScript hitCharacter = swipeRayHit.transform.GetComponent<CharacterObject>().characterScript;
			return hitCharacter;
		}

		return null;
	}

	public static void ResetMisclickCounter () {
		staticScript.misclickedMoveTimes = 0;
		staticScript.misclickedAttackTimes = 0;
	}
}
