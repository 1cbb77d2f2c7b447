using UnityEngine;

public class ClickChipCell : MonoBehaviour {
	public GameObject chipCellCamera;
	public int chipCellNumber;
	public int chipIndex = -1;
	public BoostChipInfo residedChip;
	public float blinkSpeed = 2.0f;
	public Renderer innerRenderer;
	
	Color noChipColor;
	Color origionalColor;
	Color origionalHighlightColor;
	
	bool isBlinking;
	
	/// <summary>
	/// Clicks report to the camera object only when a chip sits here; an index of -1 means the cell
	/// is empty.
	/// </summary>
	void OnMouseDown() {
		if (chipIndex > -1) {
			chipCellCamera.SendMessage("ClickChipCell", chipIndex);
		}
	}

	void Awake () {
		// Read in Awake, before any Start, so this keeps the renderer's color from scene load.
		noChipColor = innerRenderer.material.color;
	}
	
	// Use this for initialization
	void Start () {
		origionalColor = innerRenderer.material.color;
	}
	
	// Update is called once per frame
	void Update () {
		// Blinking effect here (independent of time scale).
		if (isBlinking) {
			innerRenderer.material.color = new Color(
				origionalHighlightColor.r,
				origionalHighlightColor.g,
				origionalHighlightColor.b,
				(Mathf.Sin (Time.timeSinceLevelLoad * blinkSpeed) + 3) / 4
				);
		}
	}

	public void StartBlink() {
		isBlinking = true;
		// The color is read at the moment blinking starts, so blinking uses whatever color the
		// cell has then.
		origionalHighlightColor = innerRenderer.material.color;
	}

	public void StopBlink() {

		// Don't change the color if there isn't a chip in this cell.
		if (chipIndex != -1) {
			innerRenderer.material.color = origionalColor;
		}

		isBlinking = false;
	}
}
