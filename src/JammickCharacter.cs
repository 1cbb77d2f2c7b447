/*
 * Configures a ranged character whose shot speed follows FinalSpeed. Init loads the "[Jammick]"
 * config and skills and checks that the model has enough widget transforms. Start scales the move
 * clip by MoveSpeed. AttackAnimate tweens toward the target, sets the attack clip to FinalSpeed
 * and returns 0.5/FinalSpeed. Projectiles fires the shot sound and spawns a homing shot. It sets
 * the shot's damage, or zero on a miss, and hands the shot to the parent.
 */
using UnityEngine;

public class JammickCharacter : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[Jammick]");
		parent.LearnableSkills = new int[]{10,11,12};
		// Fewer than two widgets only logs an error; loading carries on.
		if (parent.characterObject.widgetTransforms.Length < 2)
			Debug.LogError("Jammick can set cai chao cho no de dung skill");
		
		EffectManager.ShowEffect(GraphicalEffect.JammickNormalShot, Vector3.zero);
	}
	
	public override void Start() {
		parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= parent.characterObject.MoveSpeed;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		Vector3 relativePos = victim.characterObject.transform.position - parent.characterObject.transform.position;
		// Only the horizontal direction counts for the turn.
		relativePos -= relativePos.y*Vector3.up;
		float dir = LeftRightTest.AngleDir(parent.characterObject.transform.forward,relativePos,Vector3.up);
		float angle = dir* Vector3.Angle(parent.characterObject.transform.forward, relativePos);
		sTween.rotateBy(parent.characterObject.gameObject, 0.2f, 0f, 0f, angle/360f, 0f);
		// The clip speed equals FinalSpeed, in proportion to the returned duration: FinalSpeed 0.5
		// gives a half-speed clip and 1 second.
		parent.characterObject.modelTransfom.animation[AnimationEnum.attack.ToString()].speed = parent.FinalSpeed;
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		return 0.5f / parent.FinalSpeed;
	}
	
	public override void Projectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit, bool isSplash) {
		// The shot sound plays before the projectile exists, even on a miss.
		SoundManager.PlayClipEnum(SoundClipEnum.Jammick_shot);
		// The spawn offset is 0.66 up and 0.8 forward, with 5 as the effect's third argument.
		GameObject bulletObj = EffectManager.ShowEffect(GraphicalEffect.JammickNormalShot, parent.characterObject.transform.position + 0.66f*Vector3.up + 0.8f*parent.characterObject.transform.forward, 5f);
		BaseAmmunition newBullet = bulletObj.GetComponent<BaseAmmunition>();
		newBullet.Target = targetedEnemy.characterObject.transform;
		newBullet.delay = 0.02f;
		// Target and delay must be assigned before this manual Start call.
		newBullet.Start();
		
		if (isHit) {
			newBullet.DamageAmount = damage;
			newBullet.IsCritted = isCrit;
		}
		else {
			// Zero damage on a miss; IsCritted is not touched.
			newBullet.DamageAmount = 0;
		}
		// Registers the shot with the parent after its damage is final.
		parent.OnCreateAmmunition(newBullet);
	}
	
	public override void PlayMoveSound(){
		// A one-shot clip with zero offset per call, unlike the two-step or looping sounds of
		// other characters.
		SoundManager.PlayClipEnum(SoundClipEnum.move_chain, 0f, parent.characterObject.myTransform);
	}
}
