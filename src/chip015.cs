/*
 * Takes Level plus 10 off the unit's current heat for each enemy it kills, so level 5 removes 15
 * per kill.
 */
using UnityEngine;

public class chip015 : SpecifiedChip
{
	float number;

	public chip015 ()
	{
		
	}

	public override void Init ()
	{
		number = parent.Level + 10;
	}

	public override void OnKilledAnEnemy (CharacterScript enemyUnit)
	{
		Debug.Log ("Water Cooling: " + number);
		parent.unit.CurrentHeat -= number;
		// Every kill reduces heat, but the effect shows once per attack because Water_Cooling
		// stays listed until OnFinishAttack removes it.
		if (!parent.unit.EffectActiveList.Contains (ChipNameEnum.Water_Cooling))
		{
			parent.OnActiveEffect (null);	
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + number;
	}

	public override string StatisticDescription ()
	{
		return "-" + DescriptionInfo () + " Heat Cost/1 kill";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		parent.unit.EffectActiveList.Add (ChipNameEnum.Water_Cooling);
		EffectManager.ShowEffect (GraphicalEffect.ElectricRod, parent.unit.characterObject.myTransform.position, 999f);
	}

	public override void OnFinishAttack ()
	{
		parent.unit.EffectActiveList.Remove (ChipNameEnum.Water_Cooling);
	}
}
