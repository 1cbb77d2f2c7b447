/*
 * Shows a single popup box through a static instance set in Awake. PopUp stores the rect, text,
 * font size and ID, StopPopUp clears them, and OnGUI draws the box on each GUI pass while it is
 * shown. PopUp needs Start to have loaded the styles first.
 */
using UnityEngine;

public class PopUpManager : MonoBehaviour {
	
	string popupContent;
	POPUPID popupID;
	Rect popupRect;
	
	GUIStyle labelStyle;
	GUIStyle label5x1Style;
	
	bool _isShowingPopUp = false;
	
	static PopUpManager staticScript;
	
	void Awake() {
		staticScript = this;
	}
	
	void Start () {
		labelStyle = GameManager.Skin.GetStyle("popup");
		label5x1Style = GameManager.Skin.GetStyle("popup5x1");
	}
	
	public static void PopUp(Rect _popupRect, string content, int fontSize) {
		PopUp(_popupRect, content, fontSize, POPUPID.general);
	}
	
	public static void PopUp(Rect _popupRect, string content, int fontSize, POPUPID _popupID) {
		staticScript.labelStyle.fontSize = fontSize;
		staticScript.popupRect = _popupRect;
		staticScript.popupContent = content;
		staticScript._isShowingPopUp = true;
		staticScript.popupID = _popupID;
	}
	
	public static void StopPopUp() {
		staticScript.popupContent = string.Empty;
		staticScript._isShowingPopUp = false;
	}
	
	public static bool IsShowingPopup() {
		return staticScript._isShowingPopUp;
	}
	
	public static bool IsShowingPopup(POPUPID _popupID) {
		if (_popupID == staticScript.popupID) {
			return staticScript._isShowingPopUp;
		} else {
			return false;
		}
	}

	void OnGUI () {
		if (_isShowingPopUp) {
			// Boxes at least three times as wide as they are tall use the wide style: 300x100
			// does, but 290x100 does not.
			if (popupRect.width >= 3*popupRect.height) {
				GUI.Box(popupRect, popupContent, label5x1Style);
			} else {
				GUI.Box(popupRect, popupContent, labelStyle);
			}
		}
	}
}
