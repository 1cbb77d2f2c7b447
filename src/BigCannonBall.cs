/*
 * A Bullet variant that flies at speed 20, faces the Destination point rather than the target, and
 * does nothing in HitTarget. On arrival it turns its trail off and shows a blue cannon effect and
 * a normal hit effect. The normal effect is parented to the target so it follows it.
 */
using UnityEngine;


public class BigCannonBall : Bullet
{
	public override void Init() {
		base.Init ();
		FlyHorizontalSpeed = 20;
		FlyDuration = (Target.transform.position - transform.position).magnitude / FlyHorizontalSpeed;
		transform.forward = Destination - transform.position;
		
		// Bullet.Init has already set this same field when the component exists, so this lookup
		// only repeats if it is still missing.
		if(trailRenderer == null) {
			trailRenderer = transform.GetComponent<TrailRenderer>();
			if(trailRenderer != null) {
				trailRenderer.enabled = true;
			}
		}
	}

	protected override void HitTarget(CharacterScript hittedTarget) {
	}
	
	protected override void ReachTargetAnimate()
	{
        if (trailRenderer != null)
		{
			trailRenderer.enabled = false;
		}

		SoundManager.PlayClipEnum(SoundClipEnum.explodemini);
		EffectManager.ShowEffect(GraphicalEffect.HitByCannonBlue, targetHitPoint.position, 3);
		GameObject fxInstance = EffectManager.ShowEffect(GraphicalEffect.HitByNormal, targetHitPoint.position, 3);
		// Parenting keeps the effect on the target if the target moves.
		fxInstance.transform.parent = Target;
		
		targetEnemy.characterObject.PlayGetHitAnimation();
	
		EffectManager.HideImmediately(gameObject);
		CameraControl.currentCamera.Shake();
	}
}
