/// <summary>
/// Gives a level-based chance that a repair costs nothing.
/// </summary>
public class chip011 : SpecifiedChip
{
	int number;

	public chip011 ()
	{
		
	}

	public override void Init ()
	{
		number = parent.Level;
	}

	public override bool CanRepairNotCost ()
	{
		// Range(0, 100) yields 0 to 99, so level 10 passes on 70 of 100 values.
		if (UnityEngine.Random.Range (0, 100) < 60 + number)
		{
			return true;
		} else
		{
			return false;
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + (60 + number);
	}

	public override string StatisticDescription ()
	{
		return DescriptionInfo () + "% Riske Repair";
	}
}
