/*
 * Configures a ranged character that lobs a homing gum shot. Init loads the "[Gumshot]" stats and
 * skills and sets a looping move sound, and Start scales the move clip by MoveSpeed. AttackAnimate
 * tweens toward the target and plays the attack at normal clip speed, always reporting 0.5
 * seconds. Projectiles plays the throw sound, then spawns, aims and starts the shot. It sets the
 * shot's damage from the hit result and registers the shot with the parent.
 */
using UnityEngine;

public class GumshotCharacter : SpecificCharacter {
	public override void Init(){
		LoadInfoFromFile("[Gumshot]");
		parent.LearnableSkills = new int[]{31,32,33};
		parent.moveSoundType = MoveSoundType.Loop;
	}
	
	public override void Start() {
		parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= parent.characterObject.MoveSpeed;
	}
	
	public override float AttackAnimate(CharacterScript victim, bool isHit) {
		Vector3 relativePos = victim.characterObject.transform.position - parent.characterObject.transform.position;
		// Flattens the offset to the horizontal plane before the angle is measured.
		relativePos -= relativePos.y*Vector3.up;
		float dir = LeftRightTest.AngleDir(parent.characterObject.transform.forward,relativePos,Vector3.up);
		float angle = dir* Vector3.Angle(parent.characterObject.transform.forward, relativePos);
		// The signed angle is passed as a fraction of a turn, so -45 degrees becomes -0.125.
		sTween.rotateBy(parent.characterObject.gameObject, 0.2f, 0f, 0f, angle/360f, 0f);
		parent.characterObject.PlayAnimation(AnimationEnum.attack);
		
		return 0.5f;
	}
	
	public override void Projectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit, bool isSplash) {
		// The throw sound plays for hits and misses alike.
		SoundManager.PlayClipEnum(SoundClipEnum.Swooshing_2_single);
		// Spawns 0.66 up and 0.8 forward, with 2 as the effect's third argument.
		GameObject bulletObj = EffectManager.ShowEffect(GraphicalEffect.GumAmmo, parent.characterObject.transform.position + 0.66f*Vector3.up + 0.8f*parent.characterObject.transform.forward, 2f);
		BaseAmmunition newBullet = bulletObj.GetComponent<BaseAmmunition>();
		newBullet.Target = targetedEnemy.characterObject.transform;
		// The delay is 0.2 here, ten times the 0.02 the other shooters use.
		newBullet.delay = 0.2f;
		newBullet.Start();
		
		if (isHit) {
			newBullet.DamageAmount = damage;
			newBullet.IsCritted = isCrit;
		}
		else {
			// A miss keeps the projectile but zeroes its damage, and IsCritted is left unset.
			newBullet.DamageAmount = 0;
		}
		parent.OnCreateAmmunition(newBullet);
	}
	
	public override void PlayMoveSound(){
		// The loop is keyed per characterNumber, so two of these characters don't share one sound.
		SoundManager.PlayClipLoop(SoundClipEnum.move_wheel, 0f, "movesound" + parent.characterObject.characterNumber, parent.characterObject.myTransform);
	}
}
