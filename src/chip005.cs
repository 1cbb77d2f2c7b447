/*
 * Stuns a victim that took three hits in a row from the unit, and checks this once each attack
 * ends. The per-hit hooks count consecutive hits on the same victim. OnFinishAttack then applies a
 * stun of 0.1 seconds per level, shows the effect and resets the count.
 */
using UnityEngine;

public class chip005 : SpecifiedChip
{
	CharacterScript _victim;
	int countAttack;
	int numberAttackToStun = 3;
	float stunDuration = 0.1f;

	public chip005 ()
	{
		
	}

	public override void Init ()
	{
		// Level 7 gives a 0.7 second stun.
		stunDuration = 0.1f * parent.Level;
	}

	public override void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (_victim != null && _victim == victim)
		{
			countAttack++;
		} else
		{
			// Hitting a different victim restarts the count at 1 for that victim.
			countAttack = 1;
			_victim = victim;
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
		}
	}

	public override void OnFinishAttack ()
	{
		// The count is cleared only on a stun or a victim change, so hits on the same victim carry
		// over between attacks: two hits in one attack and one in the next reach three.
		if (_victim != null && !_victim.IsDied && !_victim.IsDying && countAttack >= numberAttackToStun)
		{
			Ailment aliment = new Ailment ((int)AilmentEnum.Stun);
			aliment.EffectDuration = stunDuration;
			_victim.AddAilment (aliment);
			countAttack = 0;

			if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Electrika))
			{
				parent.OnActiveEffect (_victim);	
			}
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + stunDuration;
	}

	public override string StatisticDescription ()
	{
		return numberAttackToStun + " Hit for stun for " + stunDuration + " Secs";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		Debug.Log ("OnActiveEffect");
		parent.unit.characterObject.ShowNotice (NoticeType.STATUS, "Electricka");
		EffectManager.ShowEffect (GraphicalEffect.Electricka, affectedCharacter.characterObject.myTransform.position +
			affectedCharacter.characterObject.myTransform.up * 0.5f, 2f).transform.parent = affectedCharacter.characterObject.myTransform;
	}
}
