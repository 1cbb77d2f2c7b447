/*
 * Adds crit chance equal to its level to the unit when the chip is added. On the first critical
 * hit in each attack it shows a burst effect with sound on the victim. Crazy_Board in
 * EffectActiveList marks the effect as shown and is removed in OnFinishAttack, so the next attack
 * can show it again.
 */
using UnityEngine;

public class chip007 : SpecifiedChip
{
	public chip007 ()
	{
		
	}

	public override void Init ()
	{
	
	}

	public override void OnAddChip ()
	{
		// This is added on each OnAddChip call, and nothing in this file subtracts it.
		parent.unit.ModifierItemCritChance += parent.GetValueCritChance ();
	}

	public override float GetValueCritChance ()
	{
		return parent.Level;
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + parent.Level;
	}

	public override string StatisticDescription ()
	{
		return "+" + parent.Level + "% Critical Chance";
	}

	public override void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (isCritted)
		{
			if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Crazy_Board))
			{
				parent.OnActiveEffect (victim);
			}
		}
	}

	public override void OnPerformAttackProjectile (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (isCritted)
		{
			if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Crazy_Board))
			{
				parent.OnActiveEffect (victim);
			}
		}
	}

	public override void OnFinishAttack ()
	{
		parent.unit.EffectActiveList.Remove (ChipNameEnum.Crazy_Board);
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		// The sound and the effect are placed at the victim, not at the unit.
		SoundManager.PlayClipEnum (SoundClipEnum.electrical_burst, 0f, affectedCharacter.characterObject.myTransform);
		parent.unit.EffectActiveList.Add (ChipNameEnum.Crazy_Board);
		EffectManager.ShowEffect (GraphicalEffect.CrazyBoard, 
			affectedCharacter.characterObject.myTransform.position + affectedCharacter.characterObject.myTransform.up * 0.5f, 2f);
	}
}
