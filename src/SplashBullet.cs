/*
 * A Bullet that on arrival also damages other characters within a radius of the target. Each one
 * shows a DamageAmount notice, takes that damage and plays its hit animation. The sweep collects
 * units before the effects run, and damage is dealt only when a hit point exists.
 */
using UnityEngine;
using System.Collections.Generic;


public class SplashBullet : Bullet
{
	public float radius = 2;
	
	protected override void ReachTargetAnimate()
	{
		// The main target and the shooter are left out, so the splash reaches only other
		// characters.
		List<CharacterScript> enemyInSplash = GetEnemyInSphere(targetEnemy.characterObject.myTransform.position, radius);
		
        if (trailRenderer != null)
		{
			trailRenderer.enabled = false;
		}

		SoundManager.PlayClipEnum(SoundClipEnum.explodemini);

        if (targetHitPoint != null)
        {
            EffectManager.ShowEffect(GraphicalEffect.HitByCannonBlue, targetHitPoint.position, 2);
            EffectManager.ShowEffect(GraphicalEffect.HitByNormal, targetHitPoint.position, 2);
            targetEnemy.characterObject.PlayGetHitAnimation();
			
			for(int i=0; i<enemyInSplash.Count; i++) {
				enemyInSplash[i].characterObject.ShowNotice(NoticeType.DAMAGE, DamageAmount + string.Empty, true);
				enemyInSplash[i].InflictDamage(DamageAmount);
				enemyInSplash[i].characterObject.PlayGetHitAnimation();
			}
			
            EffectManager.Hide(gameObject, 0.1f);
        }
	}
	
	
	public List<CharacterScript> GetEnemyInSphere(Vector3 center, float radius) {
		List<CharacterScript> enemies = new List<CharacterScript>();
		// Colliders can sit on child objects, so each is mapped to its parent CharacterObject, and
		// repeats from one unit's several colliders are dropped. Any character qualifies, whatever
		// its side.
		Collider[] colls = Physics.OverlapSphere(center,radius);
						for(int i = 0; i < colls.Length; i++) {
							CharacterObject obj = colls[i].GetComponentInParent<CharacterObject>();
							if(obj != null && obj != Shooter.characterObject && obj != targetEnemy.characterObject && !enemies.Contains(obj.characterScript)) {
								enemies.Add(obj.characterScript);
							}
						}
		
		return enemies;
	}
}
