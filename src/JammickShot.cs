/*
 * A slow homing shot that moves in a straight line at five units per second toward the target's
 * latest position, then attaches to its hit_point and reports the hit. Init sets up targeting only
 * when a Target exists. StartFly, called once after the start delay, detaches the shot and starts
 * flight only if a hit point was found; otherwise it hides the shot.
 */
using UnityEngine;

public class JammickShot : BaseAmmunition {
	protected CharacterScript targetEnemy;
	
	public override void Init() {
		StartedFlying = false;
		
		FlyHorizontalSpeed = 5;
		if(Target != null) {
			// At five units per second, a target 10 units away gives a two-second flight budget.
			FlyDuration = (Target.transform.position - myTransform.position).magnitude / FlyHorizontalSpeed;
			IsRequireTarget = true;
			targetEnemy = Target.GetComponent<CharacterObject>().characterScript;
			transform.forward = Target.transform.position - transform.position;
		}
		
		base.Init();
	}
	
	protected override void ReachTargetAnimate() {
		targetEnemy.characterObject.PlayGetHitAnimation();
		EffectManager.Hide(gameObject, 0.1f);
	}
	
	protected override void _Update (float _deltaTime) {
		if(StartedFlying) {
			if(FlyDuration > 0) {
				UpdateLastTargetPos ();
				
				Vector3 destination = lastTargetPos - transform.position;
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
	
	void StartFly() {
		transform.parent = null;
		// Without a hit point there is nothing to attach to, so the shot is hidden instead of
		// flying.
		if(targetHitPoint != null) {
			StartedFlying = true;
		} else {
			EffectManager.Hide(gameObject, 0.2f);
		}
	}
}
