/*
 * Defines a melee character whose whole attack scales with FinalSpeed. Init loads the "[Wrenchy]"
 * config and skills. AttackAnimate tweens toward the victim, sets the attack clip to FinalSpeed,
 * plays a sound and returns 0.5/FinalSpeed. On a hit, ShowHitEffect waits the same span before the
 * impact. There is no Start override, so the move clip keeps its authored speed.
 */
using UnityEngine;
using System.Collections;

public class WrenchyCharacter : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[Wrenchy]");
		parent.LearnableSkills = new int[]{25,26,27};
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		Vector3 relativePos = victim.characterObject.transform.position - parent.characterObject.transform.position;
		// Only the horizontal offset feeds the angle.
		relativePos -= relativePos.y*Vector3.up;
		float dir = LeftRightTest.AngleDir(parent.characterObject.transform.forward,relativePos,Vector3.up);
		float angle = dir* Vector3.Angle(parent.characterObject.transform.forward, relativePos);
		sTween.rotateBy(parent.characterObject.gameObject, 0.2f, 0f, 0f, angle/360f, 0f);
		// A clip speed of FinalSpeed pairs with the 0.5/FinalSpeed return, so FinalSpeed 0.5 gives
		// half speed and 1 second.
		parent.characterObject.modelTransfom.animation[AnimationEnum.attack.ToString()].speed = parent.FinalSpeed;
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		SoundManager.PlayClipEnum(SoundClipEnum.Chem_Sat, 0.5f);
		
		if (isHit) {
			parent.characterObject.StartCoroutine(ShowHitEffect(victim));
		}
		
		// FinalSpeed 2 returns 0.25 seconds.
		return 0.5f / parent.FinalSpeed;
	}
	/// <summary>
	/// The wait scales with FinalSpeed like the attack's, so the effect lands with the strike.
	/// </summary>
	private IEnumerator ShowHitEffect(CharacterScript victim) {
		yield return new WaitForSeconds(0.5f / parent.FinalSpeed);
		EffectManager.ShowEffect(GraphicalEffect.HitByNormal, parent.characterObject.myTransform.position + parent.characterObject.myTransform.forward + Vector3.up*1.2f, 3f);
		victim.characterObject.PlayGetHitAnimation();
	}
	
	public override void PlayMoveSound(){
		// A single chain clip with zero offset on each call.
		SoundManager.PlayClipEnum(SoundClipEnum.move_chain, 0f, parent.characterObject.myTransform);
	}
}
