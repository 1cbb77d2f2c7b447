/*
 * Configures a melee character whose attack timing follows FinalSpeed. Init loads the "[CableNex]"
 * stats and skills, and Start scales the move clip by MoveSpeed. AttackAnimate turns to the
 * victim, speeds up the attack clip and plays a sound. On a hit it schedules the impact at the
 * victim's shield position. The returned duration and the impact delay both use 0.5/FinalSpeed, so
 * they stay in step.
 */
using UnityEngine;
using System.Collections;

public class CableNexCharacter : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[CableNex]");
		parent.LearnableSkills = new int[]{4,5,6};
	}
	
	public override void Start() {
		parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= parent.characterObject.MoveSpeed;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		parent.characterObject.RotateToTargetPosition(victim.characterObject.myTransform.position);
		// The clip runs at 1.5 times FinalSpeed, so FinalSpeed 2 plays it at 3x.
		parent.characterObject.modelTransfom.animation[AnimationEnum.attack.ToString()].speed = 1.5f*parent.FinalSpeed;
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		SoundManager.PlayClipEnum(SoundClipEnum.normal_attack_01, 0.5f);
		
		
		if (isHit){
			// The shield position is read now and passed by value, so the effect appears where the
			// shield was when the attack started.
			parent.characterObject.StartCoroutine(ShowHitEffect(victim, victim.characterObject.shieldPosTransform.position));
		}
		
		// FinalSpeed 2 gives 0.25 seconds, the same wait ShowHitEffect uses.
		return 0.5f / parent.FinalSpeed;
	}
	
	private IEnumerator ShowHitEffect(CharacterScript victim, Vector3 position) {
		yield return new WaitForSeconds(0.5f / parent.FinalSpeed);
		EffectManager.ShowEffect(GraphicalEffect.HitByNormal, position, 3f);
		victim.characterObject.PlayGetHitAnimation();
	}
	
	public override void PlayMoveSound(){
		SoundManager.PlayClipEnum(SoundClipEnum.move_pin, 0.25f/parent.characterObject.MoveSpeed, parent.characterObject.myTransform);
		SoundManager.PlayClipEnum(SoundClipEnum.move_pin, 0.75f/parent.characterObject.MoveSpeed, parent.characterObject.myTransform);
	}
}
