/*
 * Rocket strike: the caster fires a homing rocket at a picked unit. On arrival, every enemy within
 * one unit of the target, plus the target itself, takes level-scaled damage. OnInvoked clears the
 * target, OnPickTargetUnit stores it and sets hasEnemy, and OnCast runs the _ShotRocket coroutine,
 * which ends every path with DoneCastingSkill. The remaining helpers define the aim area as the
 * caster's row, column and diagonals, and the AI picks the cell whose neighbourhood holds the most
 * enemies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RocketStrikeSkill : SpecifiedSkill
{
	private Vector3 rocketEndPoint;
	/// <summary>
	/// Set true once a unit is picked; the blast damage runs only when it is set.
	/// </summary>
	private bool hasEnemy;

	public override void Init ()
	{
		parent.Type = ActivateType.Gun;
		parent.CoolDown = 0f;		                                               
		parent.Range = 20;
		
		parent.HeatCost = 40;
	}

	CharacterScript tempPickedTarget;

	public override void OnInvoked ()
	{
		parent.PickedTarget = null;
	}

	public override bool RequireTargetUnit ()
	{
		return parent.PickedTarget == null;
	}

	public override void OnPickTargetUnit (CharacterScript pickedUnit)
	{
		parent.PickedTarget = pickedUnit;
		rocketEndPoint = pickedUnit.characterObject.myTransform.position + Vector3.up;
		hasEnemy = true;
	}

	public override void OnCast ()
	{
		characterObject.StartCoroutine (_ShotRocket ());
	}

	IEnumerator _ShotRocket ()
	{
		// ####### ANIMATIOND ##########
		characterObject.PlayAnimation (AnimationEnum.attack);
		yield return new WaitForSeconds (0.5f);		
		// The target may have died during the wind-up; then no rocket is fired but the cast still
		// ends.
		if (parent.PickedTarget.IsDying || parent.PickedTarget.IsDied) {
			GameModel.DoneCastingSkill (parent.ExpValue, characterScript);
			yield break;
		}
		
		GameObject bulletObj = EffectManager.ShowEffect (GraphicalEffect.BigFuckingRocket, 
				characterObject.myTransform.position + 0.66f * Vector3.up + 0.8f * characterObject.myTransform.forward, 2.0f);
		
		BaseAmmunition bulletScript = bulletObj.GetComponent<BaseAmmunition> ();
		
		bulletScript.Target = parent.PickedTarget.characterObject.myTransform;
		bulletScript.IsRequireTarget = true;
		bulletScript.Shooter = characterScript;
		// The rocket homes on the target's transform and is initialised only after Target and
		// Shooter are set.
		bulletScript.Init ();
                
		SoundManager.PlayClipEnum (SoundClipEnum.rocket_launch);
		
		// wait bullet reach target 
		while (bulletScript.FlyDuration > 0) {
			// Waits frame by frame until the rocket's remaining flight time runs out.
			yield return new WaitForEndOfFrame ();
		}
		
		// create AOE
		if (hasEnemy) {
			// The blast covers enemies within 1 unit of where the target stands on arrival; the
			// target is added if the search missed it, so it is hit exactly once.
			List<CharacterScript> listEnemy = GameModel.GetUnitsNearPos (
					parent.PickedTarget.characterObject.myTransform.position, 1, 1 - characterScript.OwnerSide);
			if (!listEnemy.Contains (parent.PickedTarget)) {
				listEnemy.Add (parent.PickedTarget);
			}
			SoundManager.PlayClipEnum (SoundClipEnum.Missile_Explosion);
			for (int i = listEnemy.Count - 1; i >= 0; i--) {
				Vector3 _blastPosition = listEnemy [i].characterObject.myTransform.position;
				EffectManager.ShowEffect (GraphicalEffect.BlastEffect, _blastPosition, 0.5f);
				parent.OnHitEffect (listEnemy [i]);
			}
		}

		yield return new WaitForSeconds (0.1f);
		GameModel.DoneCastingSkill (parent.ExpValue, characterScript);
	}

	public override int DamageAmount ()
	{
		// Integer maths on FinalAttackDamage: 60% plus 10% per level, so 50 damage at level 1
		// gives 50 * 70 / 100 = 35.
		return characterScript.FinalAttackDamage * (60 + 10 * parent.Level) / 100;
	}

	public override void OnHitEffect (CharacterScript enemy)
	{
		int _dameToEnemy = parent.DamageAmount (enemy);
		enemy.InflictDamage (_dameToEnemy);
	}

	protected override List<Vector2> GetSquareUnderSkillAffect (Vector2 standCoor, int range, Vector2 direction)
	{
		// Starts from every cell within range and keeps only those InAreaAim accepts, walking
		// backwards so RemoveAt doesn't skip entries.
		List<Vector2> _coors = Map.staticScript.GetAroundCells (standCoor, range);
		for (int i = _coors.Count - 1; i >=0; i--) {
			if (!InAreaAim (standCoor, _coors [i])) {
				_coors.RemoveAt (i);
			}
		}
		return _coors;
	}
	
	bool InAreaAim (Vector2 standCoor, Vector2 _coor)
	{
		// Diagonal test: for non-negative coordinates it reduces to |dx| == |dy| with |dx| <= 7,
		// so from (3,3) the cell (5,5) passes and (5,4) does not; any cell sharing the row or
		// column passes too.
		if ((Mathf.Abs (Mathf.Abs (standCoor.x) - Mathf.Abs (_coor.x)) == 
			 Mathf.Abs (Mathf.Abs (standCoor.y) - Mathf.Abs (_coor.y))) && 
				(Mathf.Abs (Mathf.Abs (standCoor.x) - Mathf.Abs (_coor.x)) <= 7 )) {
			return true;
		} else if ((standCoor.x == _coor.x)||(standCoor.y == _coor.y)) {
			return true;
		} 
		return false;
	}
	
	List<Vector2> GetWayGun (Vector2 _pickedCoor)
	{
		// Keeps the aim-area cells that lie on the same ray from the caster as _pickedCoor.
		List<Vector2> _coors = GetSquareUnderSkillAffect (characterScript.CurrentCoor, parent.Range, Vector2.zero);
		List<Vector2> _coorsGun = new List<Vector2> ();
		for (int i = 0; i < _coors.Count; i++) {
			if (InWayGun (_coors [i], _pickedCoor)) {
				_coorsGun.Add (_coors [i]);
			}
		}
		return _coorsGun;
	}
	bool InWayGun (Vector2 _coor, Vector2 _pickedCoor)	
	{
		// Pick in the caster's column: _coor must share that column and lie on the same side of
		// the caster as the pick.
		if ((characterScript.CurrentCoor.x == _pickedCoor.x)) {
			if ((characterScript.CurrentCoor.x == _coor.x)) { 
				if ((characterScript.CurrentCoor.y - _pickedCoor.y) > 0) {
					if ((characterScript.CurrentCoor.y - _coor.y) > 0) {
						return true;
					}
				}
				if ((characterScript.CurrentCoor.y - _pickedCoor.y) < 0) {
					if ((characterScript.CurrentCoor.y - _coor.y) < 0) {
						return true;
					}
				}
			}
		}

		// Pick in the caster's row: the same test along x.
		if ((characterScript.CurrentCoor.y == _pickedCoor.y)) {
			if ((characterScript.CurrentCoor.y == _coor.y)) { 
				if ((characterScript.CurrentCoor.x - _pickedCoor.x) > 0) {
					if ((characterScript.CurrentCoor.x - _coor.x) > 0) {
						return true;
					}
				}
				if ((characterScript.CurrentCoor.x - _pickedCoor.x) < 0) {
					if ((characterScript.CurrentCoor.x - _coor.x) < 0) {
						return true;
					}
				}
			}
		}
		
		// Diagonal pick: _coor must lie in the same quadrant around the caster as the pick, so
		// from (5,5) toward (7,7) the cell (6,6) qualifies and (4,6) does not.
		if ((characterScript.CurrentCoor.x != _pickedCoor.x) && 
		                (characterScript.CurrentCoor.y != _pickedCoor.y) &&
		                (characterScript.CurrentCoor.x != _coor.x) &&
		                (characterScript.CurrentCoor.y != _coor.y)) {
			if ((_pickedCoor.x - characterScript.CurrentCoor.x) > 0) {
				if ((_coor.x - characterScript.CurrentCoor.x) > 0) {
					if ((_pickedCoor.y - characterScript.CurrentCoor.y) > 0) {
						if ((_coor.y - characterScript.CurrentCoor.y) > 0) {
							return true;
						}
					}
				}
			}
			
			if ((_pickedCoor.x - characterScript.CurrentCoor.x) < 0) {
				if ((_coor.x - characterScript.CurrentCoor.x) < 0) {
					if ((_pickedCoor.y - characterScript.CurrentCoor.y) > 0) {
						if ((_coor.y - characterScript.CurrentCoor.y) > 0) {
							return true;
						}
					}
				}
			}
			if ((_pickedCoor.x - characterScript.CurrentCoor.x) > 0) {
				if ((_coor.x - characterScript.CurrentCoor.x) > 0) {
					if ((_pickedCoor.y - characterScript.CurrentCoor.y) < 0) {
						if ((_coor.y - characterScript.CurrentCoor.y) < 0) {
							return true;
						}
					}
				}
			}
			if ((_pickedCoor.x - characterScript.CurrentCoor.x) < 0) {
				if ((_coor.x - characterScript.CurrentCoor.x) < 0) {
					if ((_pickedCoor.y - characterScript.CurrentCoor.y) < 0) {
						if ((_coor.y - characterScript.CurrentCoor.y) < 0) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	
	public override int AIScore ()
	{
		return 100;
	}
	
	public override Vector2 AIFindBestTargetCoor ()
	{
		List<Vector2> _coor = GetSquareUnderSkillAffect (characterScript.CurrentCoor, parent.Range, Vector2.zero);
		// Counts enemies on each aim cell and its one-cell ring; only a strictly larger count
		// replaces the best, and if no cell has enemies the first aim cell is returned.
		Vector2 _bestCoordinate = Vector2.zero;
		int _numTarget = 0;
		for (int i = 0; i < _coor.Count; i++) {
			List<Vector2> _coors = Map.staticScript.GetAroundCells (_coor [i], 1);
            _coors.Add (_coor [i]);
			List<CharacterScript> _characters = GameModel.GetUnitsNearCoors (_coors, 0, 1 - characterScript.OwnerSide);
			
			if (_characters.Count > _numTarget) {
				// Records the first enemy found around the best cell.
				tempPickedTarget = _characters [0];
                _numTarget = _characters.Count;
				_bestCoordinate = _coor [i];
			}
		}
		if (_bestCoordinate != Vector2.zero) {
			return _bestCoordinate;
		}
		return _coor [0];
	}
}
