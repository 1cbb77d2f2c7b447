/*
 * A Bullet whose arrival fully replaces Bullet's. It turns the trail off and plays an explosion
 * sound, then shows hit effects, plays the hit animation and hides itself, but only when a hit
 * point exists.
 */
using UnityEngine;

public class CannonBall : Bullet
{
	protected override void ReachTargetAnimate()
	{
		if (trailRenderer != null)
		{
			trailRenderer.enabled = false;
		}
        SoundManager.PlayClipEnum(SoundClipEnum.explodemini);
        // Without a hit point, the object is not hidden here.
        if (targetHitPoint != null)
        {
            EffectManager.ShowEffect(GraphicalEffect.HitByCannonBlue, targetHitPoint.position, 3);
            EffectManager.ShowEffect(GraphicalEffect.HitByNormal, targetHitPoint.position, 3);
            targetEnemy.characterObject.PlayGetHitAnimation();
            EffectManager.Hide(gameObject, 0.1f);
        }
	}
}
