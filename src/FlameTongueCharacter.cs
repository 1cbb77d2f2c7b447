/*
 * Gives the "[FlameTongue]" character a flame attack that can strike several victims at once,
 * learnable skills 34 to 36 and a looping wheel sound. AttackAnimate wraps one victim into
 * one-element collections and reuses AttackAnimateMultiple. That method faces the first victim,
 * plays the flame sound and attack clip and spits fire toward that victim 0.2 seconds later. It
 * also shows a fire hit on each victim flagged as hit 0.3 seconds later. It always returns 0.8
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlameTongueCharacter : SpecificCharacter
{
    public FlameTongueCharacter()
        : base()
    {
    }

    public override void Init()
    {
        this.LoadInfoFromFile("[FlameTongue]");

        this.parent.LearnableSkills = new int[] { 34, 35, 36 };

        this.parent.moveSoundType = MoveSoundType.Loop;
    }

    public override void Start()
    {
        this.parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= this.parent.characterObject.MoveSpeed;
    }

    public override float AttackAnimate(CharacterScript victim, bool isHit)
    {
        List<CharacterScript> victims = new List<CharacterScript>();
        victims.Add(victim);
        bool[] isHits = new bool[1] { isHit };

        return this.AttackAnimateMultiple(victims, isHits);
    }

    public override float AttackAnimateMultiple(List<CharacterScript> victims, bool[] isHits)
    {
        // victims must hold at least one entry, and isHits must be at least as long as victims.
        // Only index 0 sets the facing and the flame's direction.
        this.parent.characterObject.RotateToTargetPosition(victims[0].characterObject.myTransform.position);

        SoundManager.PlayClipEnum(SoundClipEnum.flamethrower);

        this.parent.characterObject.PlayAnimation(AnimationEnum.attack);

        // The direction is captured now, including any height difference, not when the flame
        // appears 0.2 seconds later.
        this.parent.characterObject.StartCoroutine(this.SpitFireEffect(victims[0].characterObject.myTransform.position - this.parent.characterObject.myTransform.position));

        for (int i = 0; i < victims.Count; ++i)
        {
            if (isHits[i])
            {
                // Each hit effect appears 1.2 units above its victim's position as read at call
                // time.
                this.parent.characterObject.StartCoroutine(this.ShowHitEffect(victims[i].characterObject.myTransform.position + 1.2f * Vector3.up));
            }
        }

        return 0.8f;
    }

    IEnumerator SpitFireEffect(Vector3 forwardVector)
    {
        yield return new WaitForSeconds(0.2f);

        GameObject fxObj = EffectManager.ShowEffect(GraphicalEffect.SpitFire, this.parent.characterObject.myTransform.position + this.parent.characterObject.myTransform.forward + 0.4f * Vector3.up, 1.0f);
        fxObj.transform.forward = forwardVector;
    }

    IEnumerator ShowHitEffect(Vector3 pos)
    {
        yield return new WaitForSeconds(0.3f);

        EffectManager.ShowEffect(GraphicalEffect.HitByFire, pos, 0.6f);
    }


    public override void PlayMoveSound()
    {
        SoundManager.PlayClipLoop(SoundClipEnum.move_wheel, 0.0f, "movesound" + this.parent.characterObject.characterNumber, this.parent.characterObject.myTransform);
    }
}
