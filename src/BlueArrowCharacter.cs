/*
 * Gives the "[BlueArrow]" character its learnable skills 37 to 39, its attack and a spring move
 * sound. AttackAnimate faces the victim, plays the attack clip and returns a fixed 0.5 seconds
 * that does not depend on FinalSpeed. Projectiles launches one arrow that carries the full damage
 * on a hit and zero on a miss.
 */
using UnityEngine;

public class BlueArrowCharacter : SpecificCharacter
{
    public BlueArrowCharacter()
        : base()
    {

    }

    public override void Init()
    {
        this.LoadInfoFromFile("[BlueArrow]");
        this.parent.LearnableSkills = new int[] { 37, 38, 39 };
    }

    public override void Start()
    {
        this.parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= this.parent.characterObject.MoveSpeed;
    }

    public override float AttackAnimate(CharacterScript victim, bool isHit)
    {
        this.parent.characterObject.RotateToTargetPosition(victim.characterObject.myTransform.position);

        this.parent.characterObject.PlayAnimation(AnimationEnum.attack);

        return 0.5f;
    }

    public override void Projectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit, bool isSplash)
    {
        SoundManager.PlayClipEnum(SoundClipEnum.Arrow);


        GameObject bulletObj = EffectManager.ShowEffect(GraphicalEffect.Arrow, this.parent.characterObject.transform.position + 0.66f * Vector3.up + this.parent.characterObject.transform.forward, 2.0f);

        // The arrow starts aligned with the shooter's current facing.
        bulletObj.transform.forward = this.parent.characterObject.myTransform.forward;

        BaseAmmunition bulletScript = bulletObj.GetComponent<BaseAmmunition>();

        // Only Target is set here. TargetEnemy is left unassigned, and SourceSkill is explicitly
        // null.
        bulletScript.Target = targetedEnemy.characterObject.transform;
        bulletScript.SourceSkill = null;
        bulletScript.delay = 0.02f;
        bulletScript.Start();

        if (isHit)
        {
            bulletScript.DamageAmount = damage;
            bulletScript.IsCritted = isCrit;
        }
        else
        {
            bulletScript.DamageAmount = 0;
        }

        this.parent.OnCreateAmmunition(bulletScript);
    }

    public override void PlayMoveSound()
    {
        SoundManager.PlayClipEnum(SoundClipEnum.move_spring, 0.0f, this.parent.characterObject.myTransform);
    }
}
