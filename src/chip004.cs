/// <summary>
/// Adds 1, 2 or 3 to the unit's item durability modifier when the chip is added, by level: up to 7,
/// up to 14, or above 14. Each revival takes one back from both the modifier and numberDurability,
/// so the reported value drops along with it.
/// </summary>
public class chip004 : SpecifiedChip
{
	int numberDurability;

	public chip004 ()
	{
		
	}

	public override void Init ()
	{
		if (parent.Level <= 7)
		{
			numberDurability = 1;
		} else if (parent.Level <= 14)
		{
			numberDurability = 2;
		} else
		{
			numberDurability = 3;
		}
	}

	public override void OnAddChip ()
	{
		parent.unit.ModifierItemDurability += numberDurability;
	}

	public override void OnRevive ()
	{
		parent.unit.ModifierItemDurability --;
		numberDurability --;
	}

	public override int GetValueDurability ()
	{
		return numberDurability;
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + numberDurability;
	}

	public override string StatisticDescription ()
	{
		return "+" + numberDurability + " Durability";
	}
}
