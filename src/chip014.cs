/*
 * Reports a heat cost reduction percentage equal to the chip level. In scene index 2 it requests
 * the cooling effect from Init.
 */
using UnityEngine;

public class chip014 : SpecifiedChip
{
	public chip014 ()
	{
		
	}

	public override void Init ()
	{
		// OnActiveEffect adds CoolDown_Module and nothing in this file removes it, so the effect
		// is requested only while the entry is absent.
		if (parent.unit != null && GameManager.CurrentSceneIndex == 2 && !parent.unit.EffectActiveList.Contains (ChipNameEnum.CoolDown_Module))
		{
			parent.OnActiveEffect (null);	
		}
	}

	public override float GetValuePercentHeatCostReduction ()
	{
		return parent.Level;
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + parent.Level;
	}

	public override string StatisticDescription ()
	{
		return "-" + DescriptionInfo () + " Heat Cost";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.EffectActiveList.Add (ChipNameEnum.CoolDown_Module);
		EffectManager.ShowEffect (GraphicalEffect.WaterCooling, parent.unit.characterObject.myTransform.position, 1f);
	}
}
