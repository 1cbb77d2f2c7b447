/*
 * Sets up a ranged character that fires a homing shell. Init and Start load its "[Cannoneer]"
 * stats and scale the move clip. AttackAnimate turns toward the target and plays the attack, with
 * the sound offset by 0.5/FinalSpeed. Projectiles then spawns the shell effect, aims it, sets its
 * damage and hands it to the parent. The shell carries the damage, so no hit effect is scheduled
 * in AttackAnimate.
 */
using UnityEngine;

public class CannoneerCharacter : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[Cannoneer]");
		parent.LearnableSkills = new int[]{28,29,30};
	}
	
	public override void Start() {
		parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= parent.characterObject.MoveSpeed;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		parent.characterObject.RotateToTargetPosition(victim.characterObject.myTransform.position);
		parent.characterObject.modelTransfom.animation[AnimationEnum.attack.ToString()].speed = 1.5f*parent.FinalSpeed;
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		SoundManager.PlayClipEnum(SoundClipEnum.Cannon, 0.5f/parent.FinalSpeed);
		return 0.5f / parent.FinalSpeed;
	}
	
	public override void Projectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit, bool isSplash) {
		GraphicalEffect type;
		// Splash attacks use a different ammunition effect, but the damage setup below is the same
		// for both.
		if (isSplash)
			type = GraphicalEffect.SplashBall;
		else
			type = GraphicalEffect.CannonBall;
		// Spawns 0.66 above and 0.8 ahead of the character, with 9999 as the effect's third
		// argument where the other shooters pass 2 or 5.
		GameObject bulletObj = EffectManager.ShowEffect(type, parent.characterObject.transform.position + 0.66f*Vector3.up + 0.8f*parent.characterObject.transform.forward, 9999f);
		BaseAmmunition newBullet = bulletObj.GetComponent<BaseAmmunition>();
		newBullet.Target = targetedEnemy.characterObject.transform;
		newBullet.delay = 0.02f;
		// Start is called by hand after Target and delay are set, so it sees them; the damage is
		// assigned afterwards.
		newBullet.Start();
		
		if (isHit) {
			newBullet.DamageAmount = damage;
			newBullet.IsCritted = isCrit;
		}
		else {
			// A miss still launches a shell, with zero damage, and IsCritted keeps whatever value
			// it had.
			newBullet.DamageAmount = 0;
		}
		parent.OnCreateAmmunition(newBullet);
	}
	
	public override void PlayMoveSound(){
		SoundManager.PlayClipEnum(SoundClipEnum.move_spring, 0f, parent.characterObject.myTransform);
	}
}
