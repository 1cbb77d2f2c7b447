/*
 * When movement grows, the leader chip rolls to double the growth. The percent chance equals the
 * summed levels of every MovementBoost chip on the unit, and a boost effect is shown on the unit
 * when the roll succeeds.
 */
using UnityEngine;

public class chip020 : SpecifiedChip
{
	int doubleChance = 0;

	public chip020 ()
	{
		
	}

	public override void Init ()
	{

	}

	int GetPowerParameter ()
	{
		return parent.Level;
	}

	public override bool ShouldDoubleMovementGrowth ()
	{
		if (parent.isLeaderChip)
		{
			// The sum is computed on the first call and reused afterwards, so levels 3 and 4 give
			// a 7 percent chance. A zero sum is recomputed on each call.
			if (doubleChance == 0)
			{
				var chips = parent.unit.GetAllChipsByType (ChipEnum.MovementBoost);
				for (int i = 0; i < chips.Count; i++)
				{
					doubleChance += (chips [i].ChipScript as chip020).GetPowerParameter ();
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
		return "+" + DescriptionInfo () + " Move Speed growth";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		GameObject effectBoost = EffectManager.ShowEffect (GraphicalEffect.MovementBoost, 
			                                   parent.unit.characterObject.myTransform.position + 0.5f * Vector3.up, 2f);
		effectBoost.transform.parent = affectedCharacter.characterObject.myTransform;
	}
}
