/*
 * Gives the "[Amstrong]" character its melee attack, its learnable skills 40 to 42 and its move
 * sounds. AttackAnimate turns the model toward the victim, plays the attack clip faster as
 * FinalSpeed grows and returns a delay that shrinks by the same factor. On a hit, a coroutine on
 * the character object shows the hit effect and the victim's hit reaction half a second later.
 */
using UnityEngine;
using System.Collections;

public class AmstrongCharacter : SpecificCharacter
{
    public AmstrongCharacter()
        : base()
    {
    }

    public override void Init()
    {
        this.LoadInfoFromFile("[Amstrong]");
        this.parent.LearnableSkills = new int[] { 40, 41, 42 };
    }

    public override void Start()
    {
        // The move clip's current speed is multiplied rather than set, so each call to Start
        // scales it by MoveSpeed again.
        this.parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= this.parent.characterObject.MoveSpeed;
    }

    public override float AttackAnimate(CharacterScript victim, bool isHit)
    {
        SoundManager.PlayClipEnum(SoundClipEnum.metal_collide);

        Vector3 fromUnitToEnemy = victim.characterObject.transform.position - this.parent.characterObject.transform.position;
        // Drops the height difference so the turn angle is measured on the ground plane only.
        fromUnitToEnemy -= fromUnitToEnemy.y * Vector3.up;
        float leftRightValue = LeftRightTest.AngleDir(this.parent.characterObject.transform.forward, fromUnitToEnemy, Vector3.up);
        float desiredDegree = leftRightValue * Vector3.Angle(this.parent.characterObject.transform.forward, fromUnitToEnemy);
        // The angle is passed as a fraction of a full turn, so a target 90 degrees to one side
        // gives 0.25 with the sign set by AngleDir.
        sTween.rotateBy(this.parent.characterObject.gameObject, 0.2f, 0.0f, 0.0f, desiredDegree / 360.0f, 0.0f);

        this.parent.characterObject.modelTransfom.animation[AnimationEnum.attack.ToString()].speed = 1.5f * this.parent.FinalSpeed;

        this.parent.characterObject.PlayAnimation(AnimationEnum.attack);


        if (isHit)
        {
            this.parent.characterObject.StartCoroutine(this.ShowHitEffect(victim));
        }

        // With FinalSpeed 2 this returns 0.175 seconds.
        return 0.35f / this.parent.FinalSpeed;
    }

    IEnumerator ShowHitEffect(CharacterScript victim)
    {
        yield return new WaitForSeconds(0.5f);

        EffectManager.ShowEffect(GraphicalEffect.HitByNormal, this.parent.characterObject.myTransform.position + this.parent.characterObject.myTransform.forward + Vector3.up * 1.2f, 3.0f);

        victim.characterObject.PlayGetHitAnimation();
    }

    public override void PlayMoveSound()
    {
        // Two footstep sounds per move cycle, at a quarter and three quarters, with both delays
        // shortened as MoveSpeed grows.
        SoundManager.PlayClipEnum(SoundClipEnum.move_matress, 0.25f / this.parent.characterObject.MoveSpeed, this.parent.characterObject.myTransform);
        SoundManager.PlayClipEnum(SoundClipEnum.move_matress, 0.75f / this.parent.characterObject.MoveSpeed, this.parent.characterObject.myTransform);
    }
}
