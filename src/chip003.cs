/*
 * Sets a tactic point bonus by level in Init and, when the scene index is 2, requests the
 * activation effect through parent if Resource_Toolkit is not yet active.
 */
using System;

public class chip003 : SpecifiedChip
{
	int numberPoint = 1;

	public chip003 ()
	{
		
	}

	public override void Init ()
	{
		// Levels outside 16 to 20 leave numberPoint unchanged, which is 1 on first use.
		switch (parent.Level)
		{
		case 16:
		case 17:
			numberPoint = 1;
			break;
		case 18:
		case 19:
			numberPoint = 2;
			break;
		case 20:
			numberPoint = 3;
			break;
		}

		if (GameManager.CurrentSceneIndex == 2 && !parent.unit.EffectActiveList.Contains (ChipNameEnum.Resource_Toolkit))
		{
			parent.OnActiveEffect (null);
		}
	}

	public override int GetValueTacticPoint ()
	{
		return numberPoint;
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + numberPoint;
	}

	public override string StatisticDescription ()
	{
		return "+" + numberPoint + " tactic point capture speed";
	}
}
