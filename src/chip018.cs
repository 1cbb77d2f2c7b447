/*
 * Reports a heat reduction that rises by one every four levels. In scene index 2 it requests the
 * cooling effect from Init unless Speed_Cooling is already active.
 */
using System;
using UnityEngine;

public class chip018 : SpecifiedChip
{
	float numberHeatReduction;

	public chip018 ()
	{
		
	}

	public override void Init ()
	{		
		if (parent.unit != null && GameManager.CurrentSceneIndex == 2 && !parent.unit.EffectActiveList.Contains (ChipNameEnum.Speed_Cooling))
		{
			parent.OnActiveEffect (null);	
		}
	}

	public override float GetValueHeatReduction ()
	{
		// Integer division: levels 1 to 4 give 1, levels 5 to 8 give 2, and level 20 gives 5.
		return ((parent.Level - 1) / 4 + 1);
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + ((parent.Level - 1) / 4 + 1);
	}

	public override string StatisticDescription ()
	{
		return "-" + DescriptionInfo () + " Heat Cost/Turn";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.EffectActiveList.Add (ChipNameEnum.Speed_Cooling);
		EffectManager.ShowEffect (GraphicalEffect.WaterCooling, parent.unit.characterObject.myTransform.position, 1f);
	}
}
