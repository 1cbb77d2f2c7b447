/*
 * Heals the owning unit on every hit it lands, by number times the unit's level, and shows one
 * healing effect per attack. The Water_Recycle entry in the unit's EffectActiveList marks the
 * effect as shown: OnActiveEffect adds it and OnFinishAttack removes it, so later hits in the same
 * attack still heal but show no second effect.
 */
using UnityEngine;

public class chip001 : SpecifiedChip
{
	int number;

	public chip001 ()
	{
		
	}

	public override void Init ()
	{
		// Integer division rounds down after adding one, so level 4 gives 2 and level 5 gives 3.
		number = (parent.Level + 1) / 2;
	}

	public override void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		
		parent.unit.Heal (number * parent.unit.Level);

		if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Water_Recycle))
		{
			parent.OnActiveEffect (victim);	
		}
	}

	public override void OnPerformAttackProjectile (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		parent.unit.Heal (number * parent.unit.Level);
		if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Water_Recycle))
		{
			parent.OnActiveEffect (victim);	
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + number + " HP per level";
	}

	public override string StatisticDescription ()
	{
		return "+" + number + " HP/hit per level";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.EffectActiveList.Add (ChipNameEnum.Water_Recycle);
		GameObject effectHealing = EffectManager.ShowEffect (GraphicalEffect.LifeSteal_1, 
			                                   parent.unit.characterObject.myTransform.position + 0.5f * parent.unit.characterObject.myTransform.up, 1f);
		effectHealing.transform.parent = parent.unit.characterObject.myTransform;
	}

	public override void OnFinishAttack ()
	{
		parent.unit.EffectActiveList.Remove (ChipNameEnum.Water_Recycle);
	}
}
