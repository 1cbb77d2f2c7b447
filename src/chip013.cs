/*
 * When the unit casts a skill, the leader chip damages every enemy near the unit and shows an
 * effect on each one. The damage is 10 per level, summed over all chips whose type matches this
 * chip's ChipNumber.
 */
using UnityEngine;
using System.Collections.Generic;

public class chip013 : SpecifiedChip
{
	public chip013 ()
	{
		
	}

	int GetDamage ()
	{
		return 10 * parent.Level;
	}

	public override void OnCastSkill ()
	{
		if (parent.isLeaderChip)
		{
			int totalDmg = 0;
		
			var chips = parent.unit.GetAllChipsByType ((ChipEnum)parent.ChipNumber);
			for (int i = 0; i < chips.Count; i++)
			{
				// Levels 2 and 3 give 20 plus 30, so each nearby enemy takes 50.
				totalDmg += (chips [i].ChipScript as chip013).GetDamage ();
			}
			List<CharacterScript> listEnemy = GameModel.GetUnitsNearPos (parent.unit.characterObject.myTransform.position, 2,
				GameModel.GetEnemySide (parent.unit.OwnerSide));
			for (int k = 0; k < listEnemy.Count; k++)
			{
				Debug.Log ("AFFECT OF CHIP 13 " + parent.unit.CharacterName);
				listEnemy [k].InflictDamage (totalDmg);
				parent.OnActiveEffect (listEnemy [k]);
			}
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + GetDamage ();
	}

	public override string StatisticDescription ()
	{
		return "+" + DescriptionInfo () + "Dmg for Electric Leak";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		EffectManager.ShowEffect (GraphicalEffect.ElectricRod, affectedCharacter.characterObject.myTransform.position, 1f);
	}
}
