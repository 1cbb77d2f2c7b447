/*
 * Drives a screen that shows the player's unrefined loot chips one rarity tier at a time and turns
 * one of them into a randomized boost chip. Counts are read from and written to
 * GameManager.UnrefinedLoot. SwitchToNextAvaiableChip cycles through tiers 1 to 3 and uses
 * SwitchChipObject to slide the matching chip object into view. Choosing a tier starts a
 * three-second countdown in AnalyzeChip, which Update ticks down until AnalyzeFinish spends one
 * chip, saves the counts, adds the new chip and shows it. BacktoChipListing then returns to the
 * tier list, or shows the no-loot text once every count is zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MineDataMonitorGUI : MonoBehaviour {
	const int COMMON_ITEM_RARE = 1;
	const int UNCOMMON_ITEM_RARE = 2;
	const int LEGEND_ITEM_RARE = 3;
	const int MAX_ITEM_RARE = 4;

	/// <summary>
	/// Set in Awake so that the static IsAnalyzingChip can read this instance's countdown; it holds
	/// whichever instance woke last.
	/// </summary>
	private static MineDataMonitorGUI staticScript;
	/// <summary>
	/// Indexed directly by tier code 1 to 3. When Start sets the tier to 0,
	/// SwitchToNextAvaiableChip reads slot 0 as the previous chip.
	/// </summary>
	public GameObject[] unrefinedChips;
	public Transform quantityLabelTransform;
	public GameObject analyzeScreenObj;
	public GameObject functionScreenObj;
	public GameObject emptyScreenObj;
	public GameObject listUnrefinedChipScreenObj;
	public GameObject analyzedChipScreenObj;
	public GameObject noLootTextObj;
	public AnalyzedChip analyzedChipObj;
	int currentRareType = COMMON_ITEM_RARE;
	int quantity = 0;
	float timeSinceLastSwitchChip = 0.0f;
	float analyzeFinishCountdown = 0;
	int analyzingRareType;
	BoostChipInfo analyzedChipInfo;
    Rect quantityRect;

	public static System.Action OnAnalyzedAChip;
		
	void Awake()
	{
		staticScript = this;
	}

	// Use this for initialization
	void Start () {
        if (GameManager.UnrefinedLoot.HasLoot())
        {
            currentRareType = 0;
            SwitchToNextAvaiableChip();
        }
        InitRects();
	}

    void InitRects()
    {
        quantityRect.height = Screen.height * 0.08f;
        quantityRect.y = Screen.height * 0.01f;
        quantityRect.x = Screen.width * 0.5f;
        quantityRect.width = Screen.width * 0.5f;
    }

	bool HasChipOfThisType(int rareType, ref int _quantity)
	{
		_quantity = 0;
		bool result = false;
		switch(rareType)
		{
			case COMMON_ITEM_RARE:
			result = (GameManager.UnrefinedLoot.normalChipCount > 0);
			if (result)
			{	
				_quantity = GameManager.UnrefinedLoot.normalChipCount;
			}
			break;
			
			case UNCOMMON_ITEM_RARE:
			result = (GameManager.UnrefinedLoot.rareChipCount > 0);
			if (result)
			{	
				_quantity = GameManager.UnrefinedLoot.rareChipCount;
			}
			break;
			
			case LEGEND_ITEM_RARE:
			result = (GameManager.UnrefinedLoot.legendChipCount > 0);
			if (result)
			{	
				_quantity = GameManager.UnrefinedLoot.legendChipCount;
			}
			break;
		}
		return result;
	}
	
	void SwitchToNextAvaiableChip()
	{
		GameObject prevChip = unrefinedChips[currentRareType];
		int oldType = currentRareType;
		bool isFound = false;
		// Five tries cover all three tiers, the current one included. Starting from tier 1, the
		// tiers tested are 2, 3, 1, 2, 3.
		int tryCount = 5;
		while(!isFound &&
			tryCount > 0)
		{
			currentRareType ++;
			if (currentRareType == MAX_ITEM_RARE)
			{
				currentRareType = COMMON_ITEM_RARE;
			}
			isFound = HasChipOfThisType(currentRareType, ref quantity);
			tryCount--;
		}
		if (tryCount == 0) 
		{
			currentRareType = oldType;
		}else{
			timeSinceLastSwitchChip = 0;
		}
		// With no object in the old slot there is nothing to slide out, so the new chip is just
		// shown. Otherwise the chip animates only when the tier actually changed.
		if (prevChip == null)
		{
			unrefinedChips[currentRareType].SetActive(true);
		}
		else{
			if (oldType != currentRareType)
				StartCoroutine(SwitchChipObject(prevChip, unrefinedChips[currentRareType]));
		
		}
		quantityLabelTransform.GetComponent<TextMesh>().text = "Quantity: " + quantity;
	}
	
	/// <summary>
	/// Slides the shown chip 10 units right while the next chip starts 10 units left of its own
	/// spot and tweens to the old chip's position. After 0.45 s, just past the 0.4 s tweens, the
	/// old chip is hidden and put back at that position so it can slide in again later.
	/// </summary>
	IEnumerator SwitchChipObject(GameObject currentChip, GameObject nextChip)
	{
		Vector3 showPos = currentChip.transform.position;
		iTween.MoveBy(currentChip, 10*Vector3.right, 0.4f);
		nextChip.transform.position-= 10*Vector3.right;
		nextChip.SetActive(true);
		yield return new WaitForEndOfFrame();
		
		iTween.MoveTo(nextChip, showPos, 0.4f);
		yield return new WaitForSeconds(0.45f);
		currentChip.SetActive(false);
		currentChip.transform.position = showPos;
	}
	
	// Update is called once per frame
	void Update () {
		timeSinceLastSwitchChip += Time.deltaTime;
		if (analyzeFinishCountdown > 0)
		{
			analyzeFinishCountdown -= Time.deltaTime;
			if (analyzeFinishCountdown <= 0)
			{
				AnalyzeFinish();
		}
	}
	}
	
	void OnGUI()
	{
    }
	
	// ==================ACTIONS==================================
	//Action
	//Next chip
	void ClickNext()
	{
		// Keeps a new switch from starting while the slide from the last one may still be running.
		if (timeSinceLastSwitchChip >= 0.5f)
		{
			SwitchToNextAvaiableChip();
		}
	}
	
	void ClickNormalChip()
	{
		AnalyzeChip(COMMON_ITEM_RARE);
	}

	void ClickRareChip()
	{
		AnalyzeChip(UNCOMMON_ITEM_RARE);
	}
	
	void ClickLegendChip()
	{
		AnalyzeChip(LEGEND_ITEM_RARE);
	}
	
	void ClickDoneAnalyze()
	{
		if (!IsAnalyzingChip()){
			BacktoChipListing();
		}else{
			GameManager.ShowDialog("Analyzing chip, please wait a few seconds!", 3.0f, DialogPosEnum.CENTER);
		}
	}
	
	void ClickAnalyzedChip()
	{
		BacktoChipListing();
	}
	
	void BacktoChipListing()
	{
		analyzedChipScreenObj.SetActive(false);
        if (GameManager.UnrefinedLoot.HasLoot())
        {
            listUnrefinedChipScreenObj.SetActive(true);
			
			//Decrease to show prev type
			int currentQuantity = 0;
			// If the current tier still has chips, stepping back one lets the first increment in
			// SwitchToNextAvaiableChip land on that tier again; for example, tier 2 with chips
			// left becomes 1, then 2 is found. A tier that is now empty moves on to the next tier
			// that has chips.
			if (HasChipOfThisType(currentRareType, ref currentQuantity))
			{
				currentRareType-- ;
			}
			
            SwitchToNextAvaiableChip();
        }
        else
        {
            noLootTextObj.SetActive(true);
        }
	}
	
	// ==================ANALYZE==================================
	void AnalyzeChip(int rareTier)
	{	
		if (OnAnalyzedAChip != null)
			OnAnalyzedAChip();
	
		//Local object
		analyzeScreenObj.SetActive(true);
		functionScreenObj.SetActive(false);
		emptyScreenObj.SetActive(false);
		listUnrefinedChipScreenObj.SetActive(false);
		
		//Set Info
		analyzeFinishCountdown = 3;
		analyzingRareType = rareTier;
		GameManager.ShowDialog("Analyzing Chip", 3.0f, DialogPosEnum.CENTER);
	}
	
	public static bool IsAnalyzingChip()
	{
		return staticScript.analyzeFinishCountdown > 0;
	}
	
	void AnalyzeFinish()
	{
		//Local object
		analyzeScreenObj.SetActive(false);
		functionScreenObj.SetActive(true);
		emptyScreenObj.SetActive(true);
		analyzedChipScreenObj.SetActive(true);
		
		//Set Info
		analyzedChipInfo = GameManager.RandomizedChip(analyzingRareType);

		switch (analyzingRareType)
		{
			case COMMON_ITEM_RARE:
			GameManager.UnrefinedLoot.normalChipCount--;
			break;

			case UNCOMMON_ITEM_RARE:
			GameManager.UnrefinedLoot.rareChipCount--;
			break;

			case LEGEND_ITEM_RARE:
			GameManager.UnrefinedLoot.legendChipCount--;
			break;
		}
		
		PlayerData.SaveUnrefinedLoot(GameManager.UnrefinedLoot);
		
		GameManager.AddChip(analyzedChipInfo);
		analyzedChipObj.SetChip(analyzedChipInfo);
	}
}
