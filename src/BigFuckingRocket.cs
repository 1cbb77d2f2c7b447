/*
 * An Arrow whose arrival only plays the target's hit animation and hides itself, with no sound or
 * effect.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class BigFuckingRocket : Arrow {
	
	protected override void ReachTargetAnimate() {
		targetEnemy.characterObject.PlayGetHitAnimation();
		EffectManager.Hide(gameObject, 0.1f);
	}
}
