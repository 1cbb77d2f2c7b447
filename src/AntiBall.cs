/*
 * A Bullet that flies at half Bullet's speed and does nothing in HitTarget. On arrival it shakes
 * the camera, plays a sound and shows an anti hit effect above the target.
 */
using UnityEngine;

public class AntiBall : Bullet {
	public override void Init () {
		base.Init ();
		
		// Overrides the speed that Bullet.Init set, so the flight time is recomputed here.
		FlyHorizontalSpeed = 10;
		FlyDuration = (Target.transform.position - transform.position).magnitude / FlyHorizontalSpeed;
		transform.forward = Target.transform.position - transform.position;
	}
	
	protected override void HitTarget(CharacterScript hittedTarget) {
	}
	
	protected override void ReachTargetAnimate () {
		CameraControl.currentCamera.Shake();

		SoundManager.PlayClipEnum(SoundClipEnum.anti_skill_explosion);
		EffectManager.ShowEffect(GraphicalEffect.HitByAnti, Target.position + Vector3.up, 3);
		EffectManager.Hide(gameObject, 0.1f);
	}
}
