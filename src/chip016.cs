/*
 * When damage grows, the leader chip may roll to double the growth. The percent chance equals the
 * summed levels of every StrengthBoost chip on the unit, and a boost effect is shown when the roll
 * succeeds.
 */
using UnityEngine;

public class chip016 : SpecifiedChip
{
	int doubleChance = 0;

	public chip016 ()
	{
		
	}

	public override void Init ()
	{

	}

	int GetPowerParameter ()
	{
		return parent.Level;
	}

	public override bool ShouldDoubleDamageGrowth ()
	{
		if (parent.isLeaderChip)
		{
			// The sum is taken on the first call and kept afterwards. A sum of zero is recomputed
			// on each call.
			if (doubleChance == 0)
			{
				var chips = parent.unit.GetAllChipsByType (ChipEnum.StrengthBoost);
				for (int i = 0; i < chips.Count; i++)
				{
					doubleChance += (chips [i].ChipScript as chip016).GetPowerParameter ();
				}
			}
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
		return "+" + DescriptionInfo () + " Dmg growth";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		GameObject effectBoost = EffectManager.ShowEffect (GraphicalEffect.StrengthBoost, 
			                                   parent.unit.characterObject.myTransform.position + 0.5f * Vector3.up, 2f);
		effectBoost.transform.parent = affectedCharacter.characterObject.myTransform;
	}
}
