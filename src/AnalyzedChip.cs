/*
 * Fills a chip display from a BoostChipInfo: name text, a shape texture from a shared cache loaded
 * from Resources, star objects for the chip's level, and a word-wrapped description. Awake copies
 * the skin's label style at the description's font size, and WordWrapString measures text with it.
 * SetChip loads the textures itself if Awake has not.
 */
using UnityEngine;

public class AnalyzedChip : MonoBehaviour {
	public TextMesh chipName;
	public GameObject[] starObjs;
	public Renderer chipshape;
	public TextMesh chipDescriptions;
	
	/// <summary>
	/// Used only to measure text width while wrapping, so it must be set up in Awake before SetChip
	/// runs.
	/// </summary>
	GUIStyle labelStyle;
	
	private float descriptionWidth = 180;
	
	void Awake() {
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.fontSize = chipDescriptions.fontSize;
			
		if(shapeChipTex == null) {
			InitTextures();
		}
	}
	
	/// <summary>
	/// Shared by all instances and filled once with nine textures, indexed by the chip's shapeType.
	/// </summary>
	private static Texture[] shapeChipTex;
	void InitTextures() {
		shapeChipTex = new Texture[9];
		for(int i = 0; i < shapeChipTex.Length; i++) {
			shapeChipTex[i] = Resources.Load("Textures/GUI/Chips/Shapes/" + i ) as Texture;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// At each character, the rest of the current word is measured together with the pending line.
	/// If it fits, only that character is added. Otherwise the pending line is closed with a
	/// newline, the word starts the next line, and the index skips past it. A word wider than the
	/// width stays whole on its own line, and an empty input returns an empty string.
	/// </summary>
	string WordWrapString(string origionalString, float width) {
		string s = string.Empty;
		string tmpStr = string.Empty;
		
		for(int i = 0; i < origionalString.Length; i++) {
			string tmpStr2 = string.Empty;
			if(!char.IsWhiteSpace(origionalString[i])) {
				for(int j = i; j < origionalString.Length; j++) {
					if(char.IsWhiteSpace(origionalString[j])) {
						break;
					}
					tmpStr2 += origionalString[j];
				}
			}
			
			if(labelStyle.CalcSize(new GUIContent(tmpStr + tmpStr2)).x < width) {
				tmpStr += origionalString[i];
			} else {
				s += tmpStr + "\n";
				
				tmpStr = tmpStr2;
				
				i += tmpStr2.Length-1;
			}
		}
		
		s += tmpStr;
		
		return s;
	}

	public void SetChip(BoostChipInfo chipInfo) {
		if(shapeChipTex == null) {
			InitTextures();
		}
		
		Chip chip = new Chip(chipInfo);
		
		chipName.text = chipInfo.chipName;
		chipshape.material.mainTexture = shapeChipTex[chipInfo.shapeType]; 
		
		int star = Common.ChipStar(chipInfo.level);
		// Stars below the count are shown and the rest of the three are hidden, so a reused
		// display drops stars left from an earlier chip.
		for(int i = 0; i < star; i++) {
			starObjs[i].SetActive(true);
		}
		
		for(int i = star; i < 3; i++) {
			starObjs[i].SetActive(false);
		}
			
		// The description format for this chip number and level is filled from the Chip built from
		// the same info.
		string chipDesStr = string.Format(Common.GetChipDescriptionFormat(chipInfo.chipNumber, chipInfo.level), chip.DescriptionInfo());
		
		chipDescriptions.text = WordWrapString(chipDesStr, descriptionWidth);
	}
}
