/*
 * Configures a rocket-firing character. Init loads the "[Wingenal]" config and skills and sets a
 * looping move sound, and Start scales the move clip by MoveSpeed. AttackAnimate tweens toward the
 * target, runs the attack clip at FinalSpeed and returns 0.5/FinalSpeed. Projectiles plays the
 * launch sound and spawns a homing rocket. It starts the rocket, gives it the damage, or zero on a
 * miss, and registers it with the parent.
 */
using UnityEngine;

public class WingenalCharacter : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[Wingenal]");
		parent.LearnableSkills = new int[]{7,8,9};
		parent.moveSoundType = MoveSoundType.Loop;
	}
	
	public override void Start() {
		parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= parent.characterObject.MoveSpeed;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		Vector3 relativePos = victim.characterObject.transform.position - parent.characterObject.transform.position;
		// Horizontal offset only, so height differences don't tilt the turn.
		relativePos -= relativePos.y*Vector3.up;
		float dir = LeftRightTest.AngleDir(parent.characterObject.transform.forward,relativePos,Vector3.up);
		float angle = dir* Vector3.Angle(parent.characterObject.transform.forward, relativePos);
		sTween.rotateBy(parent.characterObject.gameObject, 0.2f, 0f, 0f, angle/360f, 0f);
		// The clip speed and the returned duration share FinalSpeed: FinalSpeed 2 plays at 2x and
		// returns 0.25.
		parent.characterObject.modelTransfom.animation[AnimationEnum.attack.ToString()].speed = parent.FinalSpeed;
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		
		return 0.5f / parent.FinalSpeed;
	}
	
	public override void Projectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit, bool isSplash) {
		// The launch sound plays for every shot, hit or miss.
		SoundManager.PlayClipEnum(SoundClipEnum.small_rocket_launch);
		// The rocket spawns 0.66 up and 0.8 forward, with 2 as the effect's third argument.
		GameObject bulletObj = EffectManager.ShowEffect(GraphicalEffect.WingeralRocket, parent.characterObject.transform.position + 0.66f*Vector3.up + 0.8f*parent.characterObject.transform.forward, 2f);
		BaseAmmunition newBullet = bulletObj.GetComponent<BaseAmmunition>();
		newBullet.Target = targetedEnemy.characterObject.transform;
		// Target and delay are assigned before the manual Start call so it can use them.
		newBullet.delay = 0.02f;
		newBullet.Start();
		
		if (isHit) {
			newBullet.DamageAmount = damage;
			newBullet.IsCritted = isCrit;
		}
		else {
			// A missed rocket still flies but carries zero damage.
			newBullet.DamageAmount = 0;
		}
		parent.OnCreateAmmunition(newBullet);
	}
	
	public override void PlayMoveSound(){
		// The wing loop is keyed by characterNumber.
		SoundManager.PlayClipLoop(SoundClipEnum.move_wing, 0f, "movesound" + parent.characterObject.characterNumber, parent.characterObject.myTransform);
	}
}
