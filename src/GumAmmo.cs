/*
 * An Arrow variant that fires a straight, constant-speed shot with its own trail renderer. On
 * arrival it shakes the camera, plays a gum sound, shows an acid effect above the target, hides
 * itself and plays the target's hit animation.
 */
using UnityEngine;

public class GumAmmo : Arrow {
	/// <summary>
	/// Hides any inherited field of the same name, and this class's methods use this one.
	/// </summary>
	new protected TrailRenderer trailRenderer;
	
	public override void Init() {
		// Arrow.Init sets the target, the 0.02 s delay and a speed-20 flight time. The lines after
		// it set speed and time again and aim straight at the target.
		base.Init ();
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
	
	protected override void ReachTargetAnimate () {

		CameraControl.currentCamera.Shake();

		SoundManager.PlayClipEnum(SoundClipEnum.gum_shot);
		EffectManager.ShowEffect(GraphicalEffect.HitByAcid, Target.position + Vector3.up, 3);
		EffectManager.Hide(gameObject, 0.1f);
		targetEnemy.characterObject.PlayGetHitAnimation();
	}
	
	protected override void _Update (float _deltaTime)
	{
		if(StartedFlying) {
			if(FlyDuration > 0) {
				UpdateLastTargetPos ();
				Vector3 destination = lastTargetPos - transform.position;
				// A fixed step along the straight line: 20 units per second moves 0.4 units in a
				// 0.02 s frame.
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
