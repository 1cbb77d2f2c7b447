/*
 * When attack speed grows, the leader chip rolls to double the growth. The percent chance equals
 * the summed levels of every SpeedBoost chip on the unit, and a boost effect is shown on success.
 */
using UnityEngine;

public class chip017 : SpecifiedChip
{
	int doubleChance = 0;

	public chip017 ()
	{
		
	}

	public override void Init ()
	{
		
	}

	int GetPowerParameter ()
	{
		return parent.Level;
	}

	public override bool ShouldDoubleSpeedGrowth ()
	{
		if (parent.isLeaderChip)
		{
			// The sum is taken once and cached while it is nonzero.
			if (doubleChance == 0)
			{
				var chips = parent.unit.GetAllChipsByType (ChipEnum.SpeedBoost);
				for (int i = 0; i < chips.Count; i++)
				{
					doubleChance += (chips [i].ChipScript as chip017).GetPowerParameter ();
				}
			}
			// Range(0, 100) gives 0 to 99, so a total of 25 succeeds on 25 of 100 values.
			if (Random.Range (0, 100) < doubleChance)
			{
				OnActiveEffect (parent.unit);
				return true;
			}
		}
		return false;
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + GetPowerParameter ();
	}

	public override string StatisticDescription ()
	{
		return "+" + DescriptionInfo () + " Attack Speed growth";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		GameObject effectBoost = EffectManager.ShowEffect (GraphicalEffect.SpeedBoost, 
			                                   parent.unit.characterObject.myTransform.position + 0.5f * Vector3.up, 2f);
		effectBoost.transform.parent = affectedCharacter.characterObject.myTransform;
	}
}
