/*
 * Sets up one character type: its stats and skill ids, a delayed melee attack and footstep sounds,
 * all by overriding SpecificCharacter hooks. Init loads the "[AntiBot]" config block and skill
 * list, and Start scales the move clip by MoveSpeed. AttackAnimate returns a fixed 0.5 second
 * duration at once. Meanwhile a coroutine on the character object turns to the victim, plays the
 * attack, waits, fires the widget particles and sound, and then queues the end animation.
 */
using UnityEngine;
using System.Collections;

public class AntiBotCharacter : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[AntiBot]");
		parent.LearnableSkills = new int[]{19,20,21};
	}
	
	public override void Start() {
		// Multiplies the clip's current speed, so a 1.0 clip with MoveSpeed 1.5 plays at 1.5.
		parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= parent.characterObject.MoveSpeed;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		parent.characterObject.StartCoroutine(IEAttackAnimate(victim, isHit));
		// The returned 0.5 ignores FinalSpeed and equals the wait inside the coroutine.
		return 0.5f;
	}
	
	private IEnumerator IEAttackAnimate(CharacterScript victim, bool isHit){
		parent.characterObject.RotateToTargetPosition(victim.characterObject.myTransform.position);
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		yield return new WaitForSeconds(0.5f);
		// Reads the first widget transform's particle system, so the model needs at least one
		// widget.
		parent.characterObject.widgetTransforms[0].particleSystem.Play();
		SoundManager.PlayClipEnum(SoundClipEnum.anti_skill);
		if (isHit){
			// The hit effect waits another 0.5 seconds, so it appears about one second after
			// AttackAnimate was called.
			parent.characterObject.StartCoroutine(ShowHitEffect(victim));
		}
		
		parent.characterObject.CrossFadeQueued(AnimationEnum.attack_end, 0.02f);
	}
	
	private IEnumerator ShowHitEffect(CharacterScript victim) {
		yield return new WaitForSeconds(0.5f);
		EffectManager.ShowEffect(GraphicalEffect.HitByNormal, parent.characterObject.myTransform.position + parent.characterObject.myTransform.forward + Vector3.up*1.2f, 3f);
		victim.characterObject.PlayGetHitAnimation();
	}
	
	public override void PlayMoveSound(){
		// Two footsteps per cycle, with offsets scaled by MoveSpeed: MoveSpeed 2 gives 0.125 and
		// 0.375.
		SoundManager.PlayClipEnum(SoundClipEnum.move_matress, 0.25f/parent.characterObject.MoveSpeed, parent.characterObject.myTransform);
		SoundManager.PlayClipEnum(SoundClipEnum.move_matress, 0.75f/parent.characterObject.MoveSpeed, parent.characterObject.myTransform);
	}
}
