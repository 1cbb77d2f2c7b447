/*
 * Jump-shot skill: the caster leaps to a free walkable cell within Range. While jumping, it fires
 * cannonballs at up to four nearby enemies, and each hit deals a level-scaled share of attack
 * damage. OnInvoked clears pickedCoor, RequireTargetLocation keeps asking until
 * OnPickTargetLocation stores a cell, and OnCast starts both the jump and the ShotBalls coroutine,
 * which ends the turn through GameModel.DoneCastingSkill. The volley loop and the impact loop of
 * that coroutine share the cannonBalls array. The AI methods score the skill by how many enemies
 * are near and pick a landing cell away from the enemy group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JumpShotCannonSkill : SpecifiedSkill
{
	/// <summary>
	/// One slot per fired ball; ShotBalls trims its target list to four entries so its indexes stay
	/// inside this array.
	/// </summary>
	private GameObject[] cannonBalls;
	private int powersPercent = 100;
	private int powersPercentGain = 20; // base ==> every level
	
	public override void Init ()
	{
		parent.Type = ActivateType.Spell;
		
		parent.HeatCost = 30;
		parent.CoolDown = 3;
		parent.Range = 6;

		parent.ExpValue = 40;
		
		parent.RequiredTechs.Add (TechEnum.HIGHTJUMP);		
        cannonBalls = new GameObject[4];
	}
    
	public override void OnInvoked ()
	{
		parent.pickedCoor = Vector2.zero;
	}
	
	public override bool RequireTargetLocation ()
	{
		// Vector2.zero is the not-yet-picked marker that OnInvoked sets, so the skill keeps asking
		// for a location until one is stored.
		return (parent.pickedCoor == Vector2.zero);
	}
    
	public override List<Vector2> GetTargetableCoors ()
	{
        List<Vector2> _walkableCoors = Map.staticScript.GetNearWalkableCells (characterScript.CurrentCoor, parent.Range);
        // Cells occupied by units of either side are removed, leaving only empty landing spots;
        // Remove drops the first matching entry each time.
        for (int i = 0; i < GameModel.Units[0].Count; i++) {
			_walkableCoors.Remove (GameModel.Units[0][i].CurrentCoor);
		}
        for (int i = 0; i < GameModel.Units[1].Count; i++) {
			_walkableCoors.Remove (GameModel.Units[1][i].CurrentCoor);
		}
        return _walkableCoors;
	}
	
	public override void OnPickTargetLocation (Vector2 pickedCoor)
	{
		parent.pickedCoor = pickedCoor;
	}
    
	public override void OnCast ()
	{
        Vector2 currentCoor = characterScript.CurrentCoor;
        // Arc height grows with jump length: a 4-cell jump gives 1 + 4 * 0.5 = 3.
        float jumpHeight = 1 + (parent.pickedCoor - characterScript.CurrentCoor).magnitude * 0.5f;
		characterObject.JumpTo (parent.pickedCoor, jumpHeight, true);
		characterObject.PlayAnimation (AnimationEnum.jump_shot);
		// The coroutine runs on the character object, so it keeps going after OnCast returns and
		// alongside the jump.
		characterObject.StartCoroutine (ShotBalls(currentCoor));
	}
	
	private IEnumerator ShotBalls (Vector2 currentCoor)
	{
		// Targets are gathered once, around the caster's position when the coroutine starts, and
		// cut to the first four to match cannonBalls.
		List<CharacterScript> nearbyEnemies = GameModel.GetUnitsNearPos (characterObject.myTransform.position, parent.Range,
			1 - characterScript.OwnerSide);
		if (nearbyEnemies.Count > 4) {
			nearbyEnemies.RemoveRange(4, nearbyEnemies.Count - 4);
		}
        
		yield return new WaitForSeconds (0.2f);
		
		float cannonBallDuration = 0.2f;
		for (int i = 0; i < nearbyEnemies.Count; i++) {
            if (nearbyEnemies[i].characterObject == null) {
                Debug.LogError ("Null character object 1 ");
            } else {
                // Balls are fired one per frame: each is spawned at the caster and detached from
                // its parent so it doesn't follow the jump, then after the frame wait it is
                // tweened to a point just above its target.
                cannonBalls[i] = EffectManager.ShowEffect (
                    GraphicalEffect.JumpShotCannonBall, characterObject.myTransform.position, cannonBallDuration);
                cannonBalls[i].transform.parent = null;
                SoundManager.PlayClipEnum (SoundClipEnum.Cannon);
                yield return new WaitForEndOfFrame();
                if (nearbyEnemies[i].characterObject == null) {
                    Debug.LogError ("Null character object 1 ");
                } else {
                    sTween.moveToWorld (cannonBalls[i], cannonBallDuration, 0, 
                                        nearbyEnemies[i].characterObject.myTransform.position + 0.1f * Vector3.up);
                }
            }
        }
		// Waiting the balls' flight time makes the damage land when they arrive.
		yield return new WaitForSeconds (cannonBallDuration);
		
		for (int i = 0; i < nearbyEnemies.Count; i++) {
            if (nearbyEnemies[i].characterObject == null) {
                Debug.LogError ("Null character object 1 ");
            } else {
                CharacterScript enemyAtPos = nearbyEnemies[i];
                // A target that died during the volley takes no damage, but the impact effect
                // still plays where its ball ended.
                if ((enemyAtPos != null) && !enemyAtPos.IsDied && !enemyAtPos.IsDying) {
                    if (enemyAtPos.OwnerSide != characterScript.OwnerSide) {
                        parent.OnHitEffect (enemyAtPos);
                        EffectManager.ShowEffect (GraphicalEffect.HitByCannonYellow, 
                                                  enemyAtPos.characterObject.shieldPosTransform.position, 3.0f);
                        EffectManager.ShowEffect (GraphicalEffect.HitByNormal, 
                                                  enemyAtPos.characterObject.shieldPosTransform.position, 3.0f);					
                    }
                }
                EffectManager.ShowEffect (GraphicalEffect.HitByCannonYellow, 
                                          cannonBalls[i].transform.position, 3.0f);
            }
		}
		// A one-second pause lets the hit effects play before the turn is handed back.
		yield return new WaitForSeconds (1f);
        
        GameModel.DoneCastingSkill (parent.ExpValue, characterScript);
	}
    
	public override void OnHitEffect (CharacterScript enemy)
	{
		int _dameToEnemy = parent.DamageAmount (enemy);
		enemy.InflictDamage (_dameToEnemy);
	}
	
	public override int DamageAmount ()
	{
		// Integer maths, truncated: 100% at level 1 plus 20% per extra level, so AttackDamage 50
		// at level 3 gives 50 * 140 / 100 = 70.
		return characterScript.AttackDamage * (powersPercent + (parent.Level - 1) * powersPercentGain) / 100;
	}
    
	/// <summary>
	/// Range and direction are not used; the affected area is just the nearest walkable cells
	/// around standCoor.
	/// </summary>
	protected override List<Vector2> GetSquareUnderSkillAffect (Vector2 standCoor, int range, Vector2 direction)
	{
		//get Near First
		return Map.staticScript.GetNearestWalkableCells (standCoor);
	}
	
	public override Vector2 AIFindBestTargetCoor ()
	{
        List<Vector2> _targetableCoors = GetTargetableCoors ();
        
        // Averages the positions of enemies within 10 world units to find the group's centre, then
        // converts it to a cell.
        Vector3 enemyCenterPos = Vector3.zero;
        int enemyCount = 0;
        for (int i = 0; i < GameModel.Units [1 - characterScript.OwnerSide].Count; i++) {
            Vector3 pos = GameModel.Units [1 - characterScript.OwnerSide] [i].characterObject.myTransform.position;
            float distanceFromMe = Vector3.Distance (pos, characterObject.myTransform.position);
            if (distanceFromMe <= 10) {
                enemyCenterPos += pos;
                enemyCount++;
            }
        }
        Vector3 _enemyCenter = enemyCenterPos / enemyCount;
        Vector2 _enemyCoor = Map.GetApproximateCoordinate (_enemyCenter);
        int _maxDist = 0;
        Vector2 _bestCoordinate = _targetableCoors [0];
        // Keeps the targetable cell farthest from that centre; only a strictly greater distance
        // replaces the best, so ties keep the earlier cell and, if every distance is 0, the first
        // cell is returned.
        for (int i = 0; i < _targetableCoors.Count; i++) {
            int _dist = Map.DistanceBetweenCells (_enemyCoor, _targetableCoors [i]);
            if (_dist > _maxDist) {
                _bestCoordinate = _targetableCoors [i];
                _maxDist = _dist;
            }
        }
		
		return (_bestCoordinate);
	}
	
	public override int AIScore ()
	{
		// Two or more enemies within Range score 60; otherwise one enemy within half Range
		// (integer halving, 6 / 2 = 3) scores 100; no enemy scores 0.
		if (GameModel.GetUnitsNearPos (characterObject.myTransform.position,
		                       parent.Range, 1 - characterScript.OwnerSide).Count >= 2) {
			return 60;
		} else if (GameModel.GetUnitsNearPos (characterObject.myTransform.position,
                                              parent.Range / 2, 1 - characterScript.OwnerSide).Count >= 1) {
			return 100;
		}
		
		return 0;
	}
	
	public override int LearnChance ()
	{
		return 60;
	}
}
