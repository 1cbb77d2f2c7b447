/// <summary>
/// Attaches a three-second Flammable Oil ailment to each victim hit. Its power is a percentage of
/// the victim's FinalMaxHP, summed over all of the unit's FlammableOil chips. Both display texts
/// use this chip's own Level only.
/// </summary>
public class chip002 : SpecifiedChip
{
	public chip002 ()
	{
		
	}

	float GetTotalPower ()
	{
		float result = 0;
		var chips = parent.unit.GetAllChipsByType (ChipEnum.FlammableOil);
		for (int k = 0; k < chips.Count; k++)
		{
			// Each chip adds half its level, so levels 3 and 4 sum to 3.5, which on a victim with
			// FinalMaxHP 200 gives a power of 7.
			result += chips [k].Level / 2f;
		}
		return result;
	}

	public override void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		// Only the leader chip applies the Flammable Oil, so stacked chips give a single ailment carrying
		// the combined power.
		if (parent.isLeaderChip)
		{
			Ailment aliment = new Ailment ((int)AilmentEnum.FlammableOil);
			aliment.EffectDuration = 3f;
			aliment.PowerParameters.Add (GetTotalPower () * victim.FinalMaxHP / 100f);
			victim.AddAilment (aliment);
		}
	}

	public override void OnPerformAttackProjectile (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (parent.isLeaderChip)
		{
			Ailment aliment = new Ailment ((int)AilmentEnum.FlammableOil);
			aliment.EffectDuration = 3f;
			aliment.PowerParameters.Add (GetTotalPower () * victim.FinalMaxHP / 100f);
			victim.AddAilment (aliment);
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + parent.Level;
	}

	public override string StatisticDescription ()
	{
		return "+" + parent.Level + " Dmg/hit per level";
	}
}
