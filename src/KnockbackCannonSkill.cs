/*
 * Knockback cannon: after a charge-up the caster fires a big ball at the picked unit and recoils
 * one unit backward. On impact the target takes damage, is stunned and is shoved up to five units
 * away along the shot line. OnInvoked and OnCancel clear PickedTarget, RequireTargetUnit keeps
 * asking until one is set, and OnCast hands the sequence to the IEOnCast coroutine. That coroutine
 * clears the target and calls DoneCastingSkill at its end whether or not the shot was fired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KnockbackCannonSkill : SpecifiedSkill
{
	
	public override void Init ()
	{
		parent.Type = ActivateType.Spell;
		
		parent.HeatCost = 50;
		parent.CoolDown = 6;
		parent.Range = 5;

		parent.ExpValue = 40;
		
		parent.RequiredTechs.Add (TechEnum.KNOCKBACK);
	}

	public override void OnInvoked ()
	{
		parent.PickedTarget = null;
	}
	
	public override bool RequireTargetUnit ()
	{
		return parent.PickedTarget == null;
	}

	public override void OnCast ()
	{
		characterObject.StartCoroutine (IEOnCast ());
	}
	
	IEnumerator IEOnCast ()
	{
		// Casting strips Immobile and StickyGum from the caster first.
		for (int i = characterScript.ailmentList.Count - 1;i >= 0; i--) {
			// Scanning from the end keeps the indexes valid while RemoveAilment shrinks the list.
			if ((characterScript.ailmentList[i].ailmentNumber == (int)AilmentEnum.Immobile) || (characterScript.ailmentList[i].ailmentNumber == (int)AilmentEnum.StickyGum) ){
				characterScript.RemoveAilment (characterScript.ailmentList[i]);
			}
		}
		characterObject.PlayAnimation (AnimationEnum.big_ball);
		
		Vector3 chargFxPos = characterObject.widgetTransforms [0].position + 
			characterObject.widgetTransforms [0].forward;
		GameObject chargeObj = EffectManager.ShowEffect (GraphicalEffect.BigCannonCharge, chargFxPos, 1.5f, 0.5f);
		// The charge effect follows the cannon widget during the one-second wind-up and is later
		// reparented to the ball.
		chargeObj.transform.parent = characterObject.widgetTransforms [0];
		
		yield return new WaitForSeconds (1f);
		SoundManager.PlayClipEnum (SoundClipEnum.Cannon_big);
		
		CharacterScript pickedUnit = parent.PickedTarget;
		if ((pickedUnit != null) && !pickedUnit.IsDied && !pickedUnit.IsDying) {
			Vector3 enemyPos = pickedUnit.characterObject.myTransform.position;
			Vector3 uniPos = characterObject.myTransform.position;
			// Flattened to the ground plane so the recoil and the shove stay horizontal.
			Vector3 cannonDirection = enemyPos - uniPos;
			cannonDirection.y = 0;
			
			GameObject bulletObj = EffectManager.ShowEffect (GraphicalEffect.BigCannonBall, 
			                                characterObject.myTransform.position + 0.66f * Vector3.up + 0.8f * characterObject.myTransform.forward, 2);
			BaseAmmunition bulletScript = bulletObj.GetComponent<BaseAmmunition> ();

			bulletScript.Target = pickedUnit.characterObject.myTransform;
			bulletScript.delay = 0.02f;
			bulletScript.Shooter = characterScript;
			// Start is called directly, after Target, delay and Shooter have been assigned.
			bulletScript.Start ();

			// The charge effect now rides on the ball.
			chargeObj.transform.parent = bulletObj.transform;
			
			// unit backward
			Vector3 unitNewPos = uniPos - cannonDirection.normalized;
			Vector2 unitNewCoor = Map.GetApproximateCoordinate (unitNewPos);
			
			// Recoil: the caster slides one unit straight away from the target, e.g. from (0,0,0)
			// with the target at (3,0,4) to (-0.6,0,-0.8).
			characterObject.SlideTo (unitNewPos, false);
			Debug.Log ("SlideTo: " + unitNewCoor);
			// wait bullet reach target 
			while (!bulletScript.isReachedTarget) {
				yield return new WaitForSeconds (0.1f);
			}
			SoundManager.PlayClipEnum (SoundClipEnum.explodemini);
			// Damage and the stun apply only after the ball reports arrival, which the loop above
			// polls every 0.1 seconds.
			parent.OnHitEffect (pickedUnit);
			
			// A target killed by the hit is not shoved.
			if (!pickedUnit.IsDying) {
				// Enemy pushed away
				int pushBackAmount = 5;
				Vector3 enemyNewPos = enemyPos + cannonDirection.normalized * pushBackAmount;
				Vector2 enemyNewCoor = Map.GetApproximateCoordinate (enemyNewPos);
				Debug.Log ("enemyNewCoor: " + enemyNewCoor);
				Debug.Log (Map.IsWalkable (enemyNewCoor.x, enemyNewCoor.y));
				// Shortens the shove one unit at a time until the landing cell is walkable: if 5
				// and 4 units are blocked and 3 is free, the target slides 3 units; at 0 it stays
				// where it was.
				while (!Map.IsWalkable (enemyNewCoor.x, enemyNewCoor.y) && (pushBackAmount > 0)) {
					pushBackAmount --;
					enemyNewPos = enemyPos + cannonDirection.normalized * pushBackAmount;
					enemyNewCoor = Map.GetApproximateCoordinate (enemyNewPos);
					Debug.Log ("enemyNewCoor: " + enemyNewCoor);
					Debug.Log (Map.IsWalkable (enemyNewCoor.x, enemyNewCoor.y));
				}
				Debug.Log ("enemyNewCoor: " + enemyNewCoor);
				Debug.Log (Map.IsWalkable (enemyNewCoor.x, enemyNewCoor.y));
				pickedUnit.characterObject.SlideTo (enemyNewPos, false);
			}
			
			// The cast ends only after both slides finish, checked once a second.
			while (pickedUnit.characterObject.IsSliding || characterObject.IsSliding) {
				yield return new WaitForSeconds (1f);
			}
		}
		parent.PickedTarget = null;
		GameModel.DoneCastingSkill (parent.ExpValue, characterScript);
	}

	public override void OnCancel ()
	{
		parent.PickedTarget = null;
	}
    
	public override void OnHitEffect (CharacterScript enemy)
	{
		int _dameToEnemy = parent.DamageAmount (enemy);
		enemy.InflictDamage (_dameToEnemy);
		
		// The stun lasts 3 turns.
		Ailment _ailment = new Ailment ((int)AilmentEnum.Stun);
		_ailment.EffectDuration = 3f;
		enemy.AddAilment (_ailment);
	}
	
	public override int DamageAmount ()
	{
		// Integer maths on FinalAttackDamage: 130% plus 10% per level, so level 2 with 40 damage
		// gives 40 * 150 / 100 = 60.
		return characterScript.FinalAttackDamage * (130 + 10 * parent.Level) / 100;
	}
	
	/// Picks the nearest targetable unit
	public override CharacterScript AIFindBestTargetUnit ()
	{
		List<CharacterScript> _targetableUnits = GetTargetableUnits ();
		// With no candidates the AI gets no target.
		if (_targetableUnits.Count == 0) return null;
		float _min = 9999;
		// The random starting choice is replaced by the first unit nearer than 9999 units; the
		// scan keeps the strictly nearest unit and stops at the first one within 1 unit.
		CharacterScript _bestTarget = _targetableUnits [Random.Range (0, _targetableUnits.Count)];
		for (int i = 0; i < _targetableUnits.Count; i++) {
			float distance = (_targetableUnits [i].characterObject.myTransform.position - 
				characterObject.myTransform.position).magnitude;
			if (distance < _min) {
				_min = distance;
				_bestTarget = _targetableUnits [i];
			}
			if (distance <= 1)
				break;
		}
		return _bestTarget; 
	}
	
	public override int AIScore ()
	{
		return 50;
	}
}
