/*
 * When the chip is added, grants out-of-battle health regen of twice the chip level. In scene
 * index 2 it also requests the activation effect unless Water_Replan is already active.
 */
using UnityEngine;

public class chip010 : SpecifiedChip
{
	public chip010 ()
	{
		
	}

	public override void OnAddChip ()
	{
		base.OnAddChip ();
		if (GameManager.CurrentSceneIndex == 2 && !parent.unit.EffectActiveList.Contains (ChipNameEnum.Water_Replan))
		{
			parent.OnActiveEffect (null);	
		}
		parent.unit.ModifierItemHealthRegenOutside += parent.GetValueHealthRegenOutside ();
	}

	public override float GetValueHealthRegenOutside ()
	{
		// Level 4 gives 8.
		return (2 * parent.Level);
	}

	public override string DescriptionInfo ()
	{
		return GetValueHealthRegenOutside ().ToString ();
	}

	public override string StatisticDescription ()
	{
		return "Restore " + GetValueHealthRegenOutside() + "HP/Sec when not in battle";
	}
}
