/*
 * Hands out end-of-game chips one per call: GetCurrentLootToShow moves a cursor through the normal
 * chips, then the rare ones, then the legendary ones. For example, counts of 2, 1 and 0 give
 * Normal, Normal, Rare and then None.
 */
using UnityEngine;

public class EndGameLoot {
	
	int currentLootIndex;
	
	public int normalChipCount;
	public int rareChipCount;
	public int legendChipCount;

	public bool HasLoot ()
	{
		return (normalChipCount > 0 || rareChipCount > 0 || legendChipCount > 0);
	}
	
	public LootType GetCurrentLootToShow()
	{
		if (currentLootIndex < normalChipCount)
		{
			currentLootIndex++;
			return LootType.NormalChip;
		}
		else if (currentLootIndex < normalChipCount +  rareChipCount)
		{
			currentLootIndex++;
			return LootType.RareChip;
		}
		else if (currentLootIndex < normalChipCount +  rareChipCount + legendChipCount)
		{
			currentLootIndex++;
			return LootType.LegendChip;
		}
		else
		{
			return LootType.None;
		}
		
	}
}
