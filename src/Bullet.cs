/*
 * An Arrow variant that flies straight at a constant speed toward the target's latest position. It
 * has its own trail renderer, which is turned on at Init and off on arrival. Init lets Arrow set
 * up targeting first, then overrides speed, flight time and facing. Subclasses call base.Init and
 * override these again.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Bullet : Arrow {
	/// <summary>
	/// Hides any inherited field of the same name, and subclasses without their own field share
	/// this one.
	/// </summary>
	new protected TrailRenderer trailRenderer;
	
	public override void Init() {
		base.Init ();
		FlyHorizontalSpeed = 20;
		// Flight time at 20 units per second. _Update still ends the flight early once it gets
		// close.
		FlyDuration = (Target.position - myTransform.position).magnitude / FlyHorizontalSpeed;
		// Aims at the hit point when one exists, otherwise at the target's root.
		if(targetHitPoint == null) {
			myTransform.forward = Target.position - myTransform.position;
		} else {
			myTransform.forward = targetHitPoint.position - myTransform.position;
		}
		
		if(trailRenderer == null) {
			trailRenderer = myTransform.GetComponent<TrailRenderer>();
			if(trailRenderer != null) {
				trailRenderer.enabled = true;
			}
		}
	}

	protected override void ReachTargetAnimate()
	{
		// Arrow's arrival plays its own sound, normal hit effect and hit animation and hides the
		// object. This override adds the trail shutdown and a second sound.
		base.ReachTargetAnimate();
        if (trailRenderer != null)
		{
			trailRenderer.enabled = false;
		}
		
		SoundManager.PlayClipEnum(SoundClipEnum.explodemini);
	}

	protected override void _Update(float _deltaTime)
	{
		if(StartedFlying) {
			if(FlyDuration > 0) {
				UpdateLastTargetPos ();
				Vector3 destination = lastTargetPos - transform.position;
				Debug.DrawRay(myTransform.position, destination);
				// Unlike Arrow, the step is a fixed speed along the straight line. At 20 units per
				// second, a 0.02 s frame moves 0.4 units.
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
