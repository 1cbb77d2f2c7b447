using UnityEngine;

public class chip008 : SpecifiedChip
{
	CharacterScript _victim;

	public chip008 ()
	{
		
	}

	int DamagePerSec ()
	{
		return parent.Level;
	}

	public override void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		_victim = victim;
		if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Water_Leak))
		{
			parent.OnActiveEffect (_victim);
		}
	}

	public override void OnPerformAttackProjectile (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		_victim = victim;
		if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Water_Leak))
		{
			parent.OnActiveEffect (_victim);
		}
	}

	/// <summary>
	/// Burn is applied once per attack, after the hits, to the last victim hit. _victim is never
	/// cleared, so later attacks keep using it until a new victim replaces it.
	/// </summary>
	public override void OnFinishAttack ()
	{
		if (_victim != null)
		{
			Ailment aliment = new Ailment ((int)AilmentEnum.Burn);
			aliment.EffectDuration = 3f;
			aliment.PowerParameters.Add (DamagePerSec ());
			_victim.AddAilment (aliment);
			parent.unit.EffectActiveList.Remove (ChipNameEnum.Water_Leak);
			// Records this unit as the last attacker, presumably so damage from the burn is
			// credited to it.
			_victim.LastAttacker = parent.unit;
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + DamagePerSec ();
	}

	public override string StatisticDescription ()
	{
		return "Water Leak Attack: " + DamagePerSec () + "HP/turn";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.EffectActiveList.Add (ChipNameEnum.Water_Leak);
		GameObject effectLeak = EffectManager.ShowEffect (GraphicalEffect.WaterFountain, 
			affectedCharacter.characterObject.myTransform.position + affectedCharacter.characterObject.myTransform.up * 0.25f, 1f);
		effectLeak.transform.parent = affectedCharacter.characterObject.myTransform;
	}
}
