/*
 * A piercing light shot that flies in a fixed straight line to Destination without homing. It hits
 * each unit it passes whose coordinate is on flyPath and whose side matches targetSide. Init fixes
 * the direction once. _Update moves the shot, stops the camera following near the end and hides it
 * when the time runs out. Trigger entries record each character collided with once.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class LightArrow : BaseAmmunition {
	/// <summary>
	/// Each cell is removed once a unit on it is hit, so no cell is hit twice.
	/// </summary>
	public List<Vector2> flyPath = new List<Vector2>();   //position in hexagonal floor plane
	public int targetSide;
	Vector3 direction;
	
	public override void Init() {

		StartedFlying = true;
		
		FlyHorizontalSpeed = 20;
		// Flight time is distance over speed: 30 units at 20 per second gives 1.5 s.
		FlyDuration = (Destination - myTransform.position).magnitude / FlyHorizontalSpeed;
		IsRequireTarget = false;
		CalculateDirection();
		base.Init();
	}
	
	void CalculateDirection() {
		direction = Destination - myTransform.position;
		direction = direction.normalized;
	}
	
	protected override void _Update(float _deltaTime) {
		if(StartedFlying) {
			if(FlyDuration > 0) {
				myTransform.position += direction * FlyHorizontalSpeed * _deltaTime;
				FlyDuration -= _deltaTime;
				
				// During the last 0.6 s of flight the camera stops following.
				if(FlyDuration <= 0.6f) {
					CameraControl.currentCamera.StopFollowingUnit();
				}
			} else if(FlyDuration <= 0 && myTransform.parent == null) {
				EffectManager.HideImmediately(gameObject);
			}
		}
		
		if(delay > 0) {
			delay -= _deltaTime;
		} else {
			delay = 9999;
			StartFly();
		}
	}
	
	protected override void _OnTriggerEnter(Collider other) {
		// A character's transform is recorded after its first entry, hit or not, so re-entering it
		// does nothing.
		if(!hittedTransforms.Contains(other.transform)) {
			CharacterObject hittedObj = other.GetComponent<CharacterObject>();
			if(hittedObj != null) {
				CharacterScript hitScr = hittedObj.characterScript;
				// Both the path cell and the side must match. Units off the path or on the other
				// side are passed through.
				if(flyPath.Contains(hitScr.CurrentCoor) && hitScr.OwnerSide == targetSide) {
					OnReachedTarget(hitScr);
					flyPath.Remove(hitScr.CurrentCoor);
				}
				
				hittedTransforms.Add(other.transform);
			}
		}
	}
	
	protected virtual void StartFly() {
		myTransform.parent = null;
		StartedFlying = true;
	}
	
	protected override void ReachTargetAnimate() {
		CameraControl.currentCamera.Shake();

		SoundManager.PlayClipEnum(SoundClipEnum.Chem_Sat);
		CameraControl.currentCamera.StopFollowingImmediately();
		EffectManager.ShowEffect(GraphicalEffect.HitByLight, myTransform.position, 0.5f);
	}
}
