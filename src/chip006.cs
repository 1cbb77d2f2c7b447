/*
 * Raises the unit's protection field the first time its health falls to 20 percent of FinalMaxHP
 * or below. It keeps a shield effect on the unit until the shield breaks.
 */
using UnityEngine;

public class chip006 : SpecifiedChip
{
	GameObject effectLocal;
	bool hasActivated;

	public chip006 ()
	{
		
	}

	public override void OnChangeHealth (int currentHealth)
	{
		// Integer math: FinalMaxHP 250 gives a threshold of 50. hasActivated is never cleared, so
		// this chip triggers at most once.
		if (parent.unit.CurrentHealth <= parent.unit.FinalMaxHP * 20 / 100 && !hasActivated)
		{
			// MaxHealth is divided by 100 and truncated before scaling, so 250 gives 2, and times
			// 5 times level 3 this adds 30.
			parent.unit.ModifierProtectionField += (int)(parent.unit.MaxHealth / 100f) * 5 * parent.Level;
			if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Force_Shield))
			{
				parent.OnActiveEffect (null);	
			}
			hasActivated = true;
		}
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.characterObject.ShowNotice (NoticeType.STATUS, "Force Shield");
		parent.unit.EffectActiveList.Add (ChipNameEnum.Force_Shield);
		effectLocal = EffectManager.ShowEffect (GraphicalEffect.ForceShield, 
			parent.unit.characterObject.shieldPosTransform.position, 999f);
		effectLocal.transform.parent = parent.unit.characterObject.myTransform;
	}

	public override void OnShieldBreak ()
	{
		parent.OnInactiveEffect (parent.unit);
	}

	public override void OnInactiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.EffectActiveList.Remove (ChipNameEnum.Force_Shield);
		if (effectLocal != null)
			EffectManager.HideImmediately (effectLocal);
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + parent.Level * 5;
	}

	public override string StatisticDescription ()
	{
		return "Force shield " + parent.Level * 5 + "% When under 20% HP";
	}
}
