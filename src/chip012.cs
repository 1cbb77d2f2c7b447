/*
 * Converts a percentage of the leader chip's last hit damage into healing for the unit when the
 * attack ends. Each hit stores its damage and sets haveLifeSteal. OnFinishAttack sums the level of
 * every WaterRecycle2 chip as a percent and heals that share once. It then clears the flag and the
 * Water_Recycle_2 entry that limits the healing effect to one showing per attack.
 */
using UnityEngine;

public class chip012 : SpecifiedChip
{
	bool haveLifeSteal;
	int _damage;

	public chip012 ()
	{
		
	}

	int GetDamagePercent ()
	{
		// Level is already a whole number, so the rounding leaves it unchanged.
		return Mathf.CeilToInt (parent.Level);
	}

	public override void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (victim != null && parent.isLeaderChip)
		{
			// This is overwritten on each hit, so only the last hit's damage counts.
			_damage = damage;
			haveLifeSteal = true;
			if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Water_Recycle_2))
			{
				parent.OnActiveEffect (victim);	
			}
		}
	}

	public override void OnPerformAttackProjectile (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (victim != null && parent.isLeaderChip)
		{
			_damage = damage;
			haveLifeSteal = true;
			if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Water_Recycle_2))
			{
				parent.OnActiveEffect (victim);	
			}
		}
	}

	public override void OnFinishAttack ()
	{
		if (haveLifeSteal && parent.isLeaderChip)
		{
			int totalPercent = 0;
			var chips = parent.unit.GetAllChipsByType (ChipEnum.WaterRecycle2);
			for (int i = 0; i < chips.Count; i++)
			{
				totalPercent += (chips [i].ChipScript as chip012).GetDamagePercent ();
			}

			// The result is truncated, so 57 damage at 5 percent gives 2.85 and heals 2.
			parent.unit.Heal ((int)(_damage * 0.01f * totalPercent));
			haveLifeSteal = false;
			parent.unit.EffectActiveList.Remove (ChipNameEnum.Water_Recycle_2);
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + parent.Level;
	}

	public override string StatisticDescription ()
	{
		return "Change " + DescriptionInfo () + "%Dmg/Hit to HP";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.EffectActiveList.Add (ChipNameEnum.Water_Recycle_2);
		GameObject effectHealing = EffectManager.ShowEffect (GraphicalEffect.LifeSteal_1, 
			                                   parent.unit.characterObject.myTransform.position + parent.unit.characterObject.myTransform.up * 0.5f, 1f);
		effectHealing.transform.parent = parent.unit.characterObject.myTransform;
	}
}
