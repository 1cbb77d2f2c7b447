/*
 * A homing projectile that waits a short delay, then flies toward the target's latest position
 * while turning smoothly. At the end it attaches to the target's hit_point and reports the hit.
 * Init sets the timing fields before BaseAmmunition.Init, and _Update runs both the flight and the
 * delay countdown that starts it.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Arrow : BaseAmmunition {	
	protected CharacterScript targetEnemy;
	
	public override void Init() {
		StartedFlying = false;
		
		// Start delay in seconds. _Update counts it down and calls StartFly when it runs out.
		delay = 0.02f;
		
		FlyHorizontalSpeed = 20;
		// Flight time is distance over speed: 10 units at 20 per second gives 0.5 s.
		FlyDuration = (Target.transform.position - myTransform.position).magnitude / FlyHorizontalSpeed;
		IsRequireTarget = true;
		targetEnemy = Target.GetComponent<CharacterObject>().characterScript;

		base.Init();
	}

    protected override void _Update(float _deltaTime)
	{
		if(StartedFlying) {
			if(FlyDuration > 0) {
				UpdateLastTargetPos();
				Vector3 destination = lastTargetPos - transform.position;
				
			
				Utility.SmoothLookAt(20.0f, lastTargetPos, transform);
			
				// Keeps the remaining distance but points it along the smoothed facing, so the
				// arrow curves instead of snapping toward the target.
				destination = destination.magnitude * transform.forward;
				// The flight ends by zeroing the duration once the arrow is within about 0.7 units
				// (square 0.5) or the target is dying.
				if(destination.sqrMagnitude >= 0.5f && !targetEnemy.IsDying) {
					// The step is the remaining distance over the remaining time. With 4 units and
					// 0.2 s left, a 0.02 s frame moves 0.4 units.
					transform.position += destination * _deltaTime / FlyDuration;
					FlyDuration -= _deltaTime;
				} else {
					FlyDuration = 0;
				}
			} else if(FlyDuration <= 0 && transform.parent == null && Target != null) {
				transform.parent = Target.FindChild("hit_point");
				transform.localPosition = Vector3.zero;
				StartedFlying = false;
				CharacterScript hittedEnemy = Target.GetComponent<CharacterObject>().characterScript;
				OnReachedTarget(hittedEnemy);
				Destroy(collider);
			}
		}
		
		if(delay > 0) {
			delay -= _deltaTime;
		} else {
			// Pushes the countdown 9999 seconds away, so StartFly is not called again during play.
			delay = 9999;
			StartFly();
		}
	}
	
	protected override void ReachTargetAnimate() {
		base.ReachTargetAnimate();
		
		SoundManager.PlayClipEnum(SoundClipEnum.Chem_Sat);
		EffectManager.ShowEffect(GraphicalEffect.HitByNormal, targetHitPoint.position, 3);
		targetEnemy.characterObject.PlayGetHitAnimation();
		EffectManager.Hide(gameObject, 0.1f);
	}
}
