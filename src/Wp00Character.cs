/*
 * Defines a melee character with a looping fan sound. Init loads the "[WP00]" config and skills,
 * which gives the display name "W P00". AttackAnimate tweens toward the victim, plays the attack
 * and two sounds, and returns a fixed 0.5 seconds. On a hit, a coroutine shows the impact and the
 * victim's hurt animation half a second later. There is no Start override, so the move clip keeps
 * its authored speed.
 */
using UnityEngine;
using System.Collections;

public class Wp00Character : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[WP00]");
		parent.LearnableSkills = new int[]{13,14,15};
        parent.moveSoundType = MoveSoundType.Loop;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		Vector3 relativePos = victim.characterObject.transform.position - parent.characterObject.transform.position;
		// Drops the vertical offset before measuring the turn.
		relativePos -= relativePos.y*Vector3.up;
		float dir = LeftRightTest.AngleDir(parent.characterObject.transform.forward,relativePos,Vector3.up);
		float angle = dir* Vector3.Angle(parent.characterObject.transform.forward, relativePos);
		// Turns by angle/360 of a full turn over 0.2 seconds, so 90 degrees gives 0.25.
		sTween.rotateBy(parent.characterObject.gameObject, 0.2f, 0f, 0f, angle/360f, 0f);
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		// The swoosh plays at once and the second sound gets a 0.5 argument, matching the impact
		// wait.
		SoundManager.PlayClipEnum(SoundClipEnum.Swooshing_2);
        SoundManager.PlayClipEnum(SoundClipEnum.Chem_Sat, 0.5f);
		
		if (isHit) {
			// Only the impact waits for a hit; both sounds above play on a miss too.
			parent.characterObject.StartCoroutine(ShowHitEffect(victim));
		}
		return 0.5f;
	}
	
	private IEnumerator ShowHitEffect(CharacterScript victim) {
		yield return new WaitForSeconds(0.5f);
		EffectManager.ShowEffect(GraphicalEffect.HitByNormal, parent.characterObject.myTransform.position + parent.characterObject.myTransform.forward + Vector3.up*1.2f, 3f);
		victim.characterObject.PlayGetHitAnimation();
	}
	
	public override void PlayMoveSound(){
		// The fan loop is keyed per characterNumber.
		SoundManager.PlayClipLoop(SoundClipEnum.move_fan, 0f, "movesound" + parent.characterObject.characterNumber, parent.characterObject.myTransform);
	}
}
