/*
 * An Arrow variant that flies straight at 20 units per second toward the target's latest position,
 * with its own trail. On arrival it shows a normal hit effect, plays the hit animation, hides
 * itself, shakes the camera, turns the trail off and plays an explosion sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WingeralRocket : Arrow {
	/// <summary>
	/// Hides any inherited field of the same name, and this class's methods use this one.
	/// </summary>
	new protected TrailRenderer trailRenderer;
	
	public override void Init() {
		// Arrow.Init first sets the target, the delay and the flags. The lines after it re-time
		// and re-aim the flight.
		base.Init();
		FlyHorizontalSpeed = 20;
		FlyDuration = (Target.transform.position - transform.position).magnitude / FlyHorizontalSpeed;
		transform.forward = Target.transform.position - transform.position;
		
		if(trailRenderer == null) {
			trailRenderer = transform.GetComponent<TrailRenderer>();
			if(trailRenderer != null) {
				trailRenderer.enabled = true;
			}
		}
	}
	
	protected override void ReachTargetAnimate() {
		EffectManager.ShowEffect(GraphicalEffect.HitByNormal, targetHitPoint.position, 3);
		targetEnemy.characterObject.PlayGetHitAnimation();
		EffectManager.Hide(gameObject, 0.1f);
		
		CameraControl.currentCamera.Shake();
		
        if (trailRenderer != null)
		{
			trailRenderer.enabled = false;
		}

		SoundManager.PlayClipEnum(SoundClipEnum.explodemini);
	}
	
	protected override void _Update(float _deltaTime) {
		if(StartedFlying) {
			if(FlyDuration > 0) {
				UpdateLastTargetPos ();
				
				Vector3 destination = lastTargetPos - transform.position;
				// A fixed step along the straight line, not Arrow's distance-over-time step.
				destination = destination.normalized * FlyHorizontalSpeed;
				
				// Ends within about 0.7 units or once the target is dying.
				if((lastTargetPos - transform.position).sqrMagnitude >= 0.5 && !targetEnemy.IsDying) {
					transform.position += destination * _deltaTime;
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
			// Pushes the countdown far away, so StartFly runs once.
			delay = 9999;
			StartFly();
		}
	}
}
