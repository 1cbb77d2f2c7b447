/*
 * Splashes a share of the leader chip's last hit onto units standing near that victim once the
 * attack ends. Each hit records the victim's position, its neighbours on the victim's own side,
 * and the damage. OnFinishAttack sums the percent of every ElectricRod chip on the unit, damages
 * each recorded neighbour, draws a beam from the recorded position to it, and clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class chip009 : SpecifiedChip
{
	int _damage;
	Vector3 firstVictimPos;

	List<CharacterScript> _listEnemy  = new List<CharacterScript> ();

	public chip009 ()
	{
		
	}

	int GetDamagePercent ()
	{
		// This is half the level rounded up, so level 5 gives 3.
		return Mathf.CeilToInt (parent.Level / 2f);
	}

	public override void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (parent.isLeaderChip && victim != null)
		{
			firstVictimPos = victim.characterObject.myTransform.position;
			_listEnemy = GameModel.GetUnitsNearPos (victim.characterObject.myTransform.position, 2, victim.OwnerSide);
			// The victim is removed so it is not also hit by its own splash.
			_listEnemy.Remove (victim);
			_damage = damage;
		}
	}

	public override void OnPerformAttackProjectile (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		if (parent.isLeaderChip && victim != null)
		{
			firstVictimPos = victim.characterObject.myTransform.position;
			_listEnemy = GameModel.GetUnitsNearPos (victim.characterObject.myTransform.position, 2, victim.OwnerSide);
			_listEnemy.Remove (victim);
			_damage = damage;
		}
	}

	public override void OnFinishAttack ()
	{
		if (parent.isLeaderChip)
		{
			int totalPercent = 0;

			var chips = parent.unit.GetAllChipsByType (ChipEnum.ElectricRod);
			for (int i = 0; i < chips.Count; i++)
			{
				totalPercent += (chips [i].ChipScript as chip009).GetDamagePercent ();
			}

			// Each hit replaces the list, so only the neighbours of the last hit's victim are
			// splashed. Clearing the list afterwards means a later attack with no hits splashes
			// nothing.
			for (int k = 0; k < _listEnemy.Count; k++)
			{
				Debug.Log ("DAMAGE SPLASH OF CHIP: " + _listEnemy [k].CharacterName);
				// Rounded up: 45 damage at 3% gives 2.
				_listEnemy [k].InflictDamage (Mathf.CeilToInt (_damage * totalPercent / 100f));
				parent.OnActiveEffect (_listEnemy [k]);
			}
			_listEnemy.Clear ();
		}
	}

	public override string DescriptionInfo ()
	{
		return string.Empty + GetDamagePercent ();
	}

	public override string StatisticDescription ()
	{
		return "+" + GetDamagePercent () + "% Splash Attack";
	}

	public override void OnActiveEffect (CharacterScript affectedCharacter)
	{
		GameObject effectRod = EffectManager.ShowEffect (GraphicalEffect.ElectricRod, firstVictimPos, 1f);
		effectRod.transform.forward = affectedCharacter.characterObject.myTransform.position - firstVictimPos;
		effectRod.transform.position += 0.5f * Vector3.up;
		effectRod.transform.GetChild (0).position = affectedCharacter.characterObject.myTransform.position + 0.5f * Vector3.up;
	}
}
