/*
 * Word-wraps a TextMesh's text once on wake. It measures candidate lines with a label style sized
 * like the mesh's font and breaks wherever a line would reach the configured width.
 */
using UnityEngine;

public class TextMeshWithFormat : MonoBehaviour {

	// Use this for initialization
	
	private GUIStyle labelStyle;
	public float width;
	void Awake () {
		TextMesh textMesh = GetComponent<TextMesh>();
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.fontSize = textMesh.fontSize;
		textMesh.text = WordWrapString(textMesh.text, width);
	}
	
	string WordWrapString(string origionalString, float width) {
		string returnString = string.Empty;
		string currentLine = string.Empty;
		for (int i = 0; i < origionalString.Length; i++) {
			string currentWord = string.Empty;
			if (!char.IsWhiteSpace(origionalString[i])) {
				for (int j = i; j < origionalString.Length; j++) {
					if (char.IsWhiteSpace(origionalString[j])) {
						break;
					} else {
						currentWord += origionalString[j];
					}
				}
			}
			
			// A word is measured whole at its first character. If it fits, characters are copied
			// one at a time; otherwise the line breaks, the word starts the next line and i skips
			// past it.
			if (labelStyle.CalcSize(new GUIContent(currentLine + currentWord)).x < width) {
				currentLine += origionalString[i];
			} else {
				Debug.Log(labelStyle.CalcSize(new GUIContent(currentLine + currentWord)).x);
				returnString += currentLine + "\n";
				currentLine = currentWord;
				i += Mathf.Max(currentWord.Length - 1, 0);
			}
		}
		returnString += currentLine;
		
		return returnString;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
