/*
 * Gives a melee character a rolling body. RollAnimate spins the model about its right axis in
 * proportion to distance moved and tracks the total angle. RollEndAnimate plays the end clip and
 * steps the model back to upright over the given duration. The shared totalRolledAngle links the
 * two, so RollEndAnimate depends on RollAnimate having recorded the roll. Attacks tween toward the
 * victim and, on a hit, show the impact half a second later.
 */
using UnityEngine;
using System.Collections;

public class RollurCharacter : SpecificCharacter {
	/// <summary>
	/// Degrees rolled so far; RollAnimate takes 360 off once it reaches 360, and RollEndAnimate
	/// reads it to find the way back to upright.
	/// </summary>
	private float totalRolledAngle = 0f;
	public override void Init(){
		LoadInfoFromFile("[Rollur]");
		parent.LearnableSkills = new int[]{22,23,24};
	}
	
	public override void Start() {
		parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= parent.characterObject.MoveSpeed;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		Vector3 relativePos = victim.characterObject.transform.position - parent.characterObject.transform.position;
		relativePos -= relativePos.y*Vector3.up;
		float dir = LeftRightTest.AngleDir(parent.characterObject.transform.forward,relativePos,Vector3.up);
		float angle = dir* Vector3.Angle(parent.characterObject.transform.forward, relativePos);
		sTween.rotateBy(parent.characterObject.gameObject, 0.2f, 0f, 0f, angle/360f, 0f);
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		SoundManager.PlayClipEnum(SoundClipEnum.Chem_Sat, 0.5f);
		
		if (isHit) {
			parent.characterObject.StartCoroutine(ShowHitEffect(victim));
		}
		return 0.5f;
	}
	
	private IEnumerator ShowHitEffect(CharacterScript victim) {
		yield return new WaitForSeconds(0.5f);
		EffectManager.ShowEffect(GraphicalEffect.HitByNormal, parent.characterObject.myTransform.position + parent.characterObject.myTransform.forward + Vector3.up*1.2f, 3f);
		victim.characterObject.PlayGetHitAnimation();
	}
	
	public override void RollAnimate(Vector3 moveMotion){
		float radius = 1.5f;
		// Distance over 1.5, times 360: a step of 0.15 gives 0.1 * 360 = 36 degrees.
		float rollAngle = moveMotion.magnitude / radius * 360f;
		_RotateByDegree(rollAngle);
		totalRolledAngle += rollAngle;
		// Subtracts only one 360, so a single step over 360 degrees leaves the total above 360.
		if (totalRolledAngle >= 360f)
			totalRolledAngle -= 360f;
	}
	
	private void _RotateByDegree(float rollAngle){
		// Pivots 0.25 above the character's position, about the model's own right axis, so the
		// model tumbles in its facing direction.
		Vector3 centerPos = parent.characterObject.myTransform.position + 0.25f*Vector3.up;
		Vector3 rotAxis = parent.characterObject.modelTransfom.right;
		parent.characterObject.modelTransfom.RotateAround(centerPos, rotAxis, rollAngle);
	}
	
	public override void RollEndAnimate(float duration){
		parent.characterObject.PlayAnimation(AnimationEnum.rolling_end);
		// Takes the shorter way back: 270 rolled finishes with +90, and 90 rolled unwinds with
		// -90.
		if (totalRolledAngle >= 180f){
			parent.characterObject.StartCoroutine(IERollTotalAngle(360f-totalRolledAngle, duration));
		}
		else {
			parent.characterObject.StartCoroutine(IERollTotalAngle(-totalRolledAngle, duration));
		}
	}
	
	private IEnumerator IERollTotalAngle(float angle, float duration){
		// Splits the angle across 0.05 second steps: 90 degrees over 0.2 seconds gives four steps
		// of 22.5.
		float rotateAngleSpeed = angle / (duration / 0.05f);
		while (duration >= 0.05f){
			_RotateByDegree(rotateAngleSpeed);
			angle -= rotateAngleSpeed;
			duration -= 0.05f;
			yield return new WaitForSeconds(0.05f);
		}
		// Applies what the steps left over, which covers float rounding; a duration under 0.05
		// skips the loop and applies the whole angle here.
		_RotateByDegree(angle);
	}
	
	public override void PlayMoveSound(){
		// Two pin sounds per cycle at 0.25/MoveSpeed and 0.75/MoveSpeed, so MoveSpeed 1 gives 0.25
		// and 0.75.
		SoundManager.PlayClipEnum(SoundClipEnum.move_pin, 0.25f/parent.characterObject.MoveSpeed, parent.characterObject.myTransform);
		SoundManager.PlayClipEnum(SoundClipEnum.move_pin, 0.75f/parent.characterObject.MoveSpeed, parent.characterObject.myTransform);
	}
}
