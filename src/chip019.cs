/*
 * Counts consecutive hits on one victim. When an attack ends with the count at or above the
 * threshold set by level, it puts a one-second ReduceADPercent ailment with power 1 on that victim
 * and resets the count. The Ice Fist effect shows on the first hit on a new victim. Its Ice_Fist
 * entry stays listed until the ailment lands, so it is not shown again before then.
 */
using UnityEngine;

public class chip019 : SpecifiedChip
{
	CharacterScript _victim;
	int countAttack;
	int numberAttackToStun = 5;

	public chip019 ()
	{
		
	}

	public override void Init ()
	{
		// Levels 15 and 16 need 5 hits, 17 and 18 need 4, and 19 and 20 need 3. Any other level
		// keeps the current value, which is 5 on first use.
		switch (parent.Level)
		{
		case 15:
		case 16:
			numberAttackToStun = 5;
			break;
		case 17:
		case 18:
			numberAttackToStun = 4;
			break;
		case 19:
		case 20:
			numberAttackToStun = 3;
			break;
		}
	}

	public override void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (_victim != null && _victim == victim)
		{
			countAttack++;
		} else
		{
			// A new victim starts the count at 1, as in chip005: at the default of 5, five hits on
			// the same victim.
			countAttack = 1;
			_victim = victim;
			if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Ice_Fist))
			{
				parent.OnActiveEffect (victim);	
			}
		}
	}

	public override void OnPerformAttackProjectile (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (_victim != null && _victim == victim)
		{
			countAttack++;
		} else
		{
			countAttack = 1;
			_victim = victim;
			if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Ice_Fist))
			{
				parent.OnActiveEffect (victim);	
			}
		}
	}

	public override void OnFinishAttack ()
	{
		// The count survives attacks that fall short, so hits on the same victim add up across
		// attacks.
		if (_victim != null && countAttack >= numberAttackToStun)
		{
			Ailment aliment = new Ailment ((int)AilmentEnum.ReduceADPercent);
			aliment.PowerParameters.Add (1f);
			aliment.EffectDuration = 1f;
			_victim.AddAilment (aliment);
			countAttack = 0;
			parent.unit.EffectActiveList.Remove (ChipNameEnum.Ice_Fist);
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + numberAttackToStun;
	}

	public override string StatisticDescription ()
	{
		return DescriptionInfo () + " hit cause Ice Fist";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.EffectActiveList.Add (ChipNameEnum.Ice_Fist);
		EffectManager.ShowEffect (GraphicalEffect.IceFist, parent.unit.characterObject.myTransform.position, 1f);
	}
}
