/*
 * Defines a melee character that uses a looping move sound. Init loads the "[Dualklaw]" config,
 * sets its skills and switches to loop mode. AttackAnimate tweens the body toward the victim and
 * plays the attack. On a hit, a coroutine shows the impact and the victim's hurt animation half a
 * second later. There is no Start override, so the move clip keeps its authored speed.
 */
using UnityEngine;
using System.Collections;

public class DualklawCharacter : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[Dualklaw]");
		parent.LearnableSkills = new int[]{1,2,3};
        parent.moveSoundType = MoveSoundType.Loop;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		Vector3 relativePos = victim.characterObject.transform.position - parent.characterObject.transform.position;
		// Removes the vertical part so the turn is measured only in the horizontal plane.
		relativePos -= relativePos.y*Vector3.up;
		float dir = LeftRightTest.AngleDir(parent.characterObject.transform.forward,relativePos,Vector3.up);
		// AngleDir supplies the sign that Vector3.Angle lacks, so a target 90 degrees to the side
		// gives +90 or -90.
		float angle = dir* Vector3.Angle(parent.characterObject.transform.forward, relativePos);
		// rotateBy is given a fraction of a full turn, so 90 degrees becomes 0.25, over 0.2
		// seconds.
		sTween.rotateBy(parent.characterObject.gameObject, 0.2f, 0f, 0f, angle/360f, 0f);
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		
		if (isHit){
			// The claw sound plays only on a hit, so a miss is silent.
			SoundManager.PlayClipEnum(SoundClipEnum.claw_attack);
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
		// The key includes characterNumber, so each character gets its own loop.
		SoundManager.PlayClipLoop(SoundClipEnum.move_float, 0f, "movesound" + parent.characterObject.characterNumber, parent.characterObject.myTransform);
	}
}
