/*
 * Drives the "[Angel01]" character, which has two hand trails and two gun widgets, learnable
 * skills 43 to 45 and a looping move sound. AttackAnimate starts a coroutine and returns at once
 * with 0.5 divided by FinalSpeed. The coroutine turns toward the victim over 0.2 seconds. It then
 * plays either a two-strike melee sequence for INSTANT or LINE range types or, for other range
 * types, the attack01 clip. Projectiles fires two bolts, one from each side of the body, each
 * carrying half the damage. Init must run before any attack, since it fills the trail and gun
 * fields.
 */
using UnityEngine;
using System.Collections;

public class Angel01Character : SpecificCharacter
{
    /// <summary>
    /// The right and left hand trails come from widget slots 0 and 1. The melee sequence shows them
    /// one at a time, one for each strike.
    /// </summary>
    SplineTrailRenderer rightHandTrail;
    SplineTrailRenderer leftHandTrail;

    /// <summary>
    /// Animations found under widget slots 3 and 4. Each plays its "attack" clip when its bolt is
    /// fired.
    /// </summary>
    Animation rightGunAnimation;
    Animation leftGunAnimation;
    public Angel01Character()
        : base()
    {

    }

    public override void Init()
    {
        this.LoadInfoFromFile("[Angel01]");

        this.parent.LearnableSkills = new int[] { 43, 44, 45 };

        this.parent.moveSoundType = MoveSoundType.Loop;

        // Widgets are read by fixed index, so slots 0, 1, 3 and 4 must hold these components; slot
        // 2 is not read here.
        this.rightHandTrail = this.parent.characterObject.widgetTransforms[0].GetComponent<SplineTrailRenderer>();
        this.leftHandTrail = this.parent.characterObject.widgetTransforms[1].GetComponent<SplineTrailRenderer>();


        this.rightGunAnimation = this.parent.characterObject.widgetTransforms[3].GetComponentInChildren<Animation>();
        this.leftGunAnimation = this.parent.characterObject.widgetTransforms[4].GetComponentInChildren<Animation>();
    }

    public override void Start()
    {
        this.parent.characterObject.modelTransfom.animation[AnimationEnum.move.ToString()].speed *= this.parent.characterObject.MoveSpeed;
    }

    public override float AttackAnimate(CharacterScript victim, bool isHit)
    {
        // The returned delay does not wait for the coroutine, which keeps running on the character
        // object after this returns.
        this.parent.characterObject.StartCoroutine(this.IEAttackAnimate(victim, isHit));

        return 0.5f / this.parent.FinalSpeed;

    }

    IEnumerator IEAttackAnimate(CharacterScript victim, bool isHit)
    {
        Vector3 fromUnitToEnemy = victim.characterObject.transform.position - this.parent.characterObject.transform.position;
        fromUnitToEnemy -= fromUnitToEnemy.y * Vector3.up;
        float leftRightValue = LeftRightTest.AngleDir(this.parent.characterObject.transform.forward, fromUnitToEnemy, Vector3.up);
        float desiredDegree = leftRightValue * Vector3.Angle(this.parent.characterObject.transform.forward, fromUnitToEnemy);
        sTween.rotateBy(this.parent.characterObject.gameObject, 0.2f, 0.0f, 0.0f, desiredDegree / 360.0f, 0.0f);
        // Waits out the 0.2-second turn before choosing the attack animation.
        yield return new WaitForSeconds(0.2f);

        // Close-range types get the two-handed melee sequence. Every other range type only plays
        // attack01, and its bolts come from Projectiles.
        if (this.parent.RangeType == RANGETYPE.INSTANT || this.parent.RangeType == RANGETYPE.LINE)
        {
            this.parent.characterObject.StartCoroutine(this.IEMeleeAttackAnimate(victim, isHit));
        }
        else
        {
            this.RangedAttackAnimate(victim, isHit);
        }
    }

    IEnumerator IEMeleeAttackAnimate(CharacterScript victim, bool isHit)
    {
        // The clip speed scales with FinalSpeed, but the waits below are fixed. The strikes land
        // about 0.27 and 0.6 seconds after this point.
        this.parent.characterObject.modelTransfom.animation[AnimationEnum.attack.ToString()].speed = 1.5f * this.parent.FinalSpeed;

        this.parent.characterObject.PlayAnimation(AnimationEnum.attack);


        // The right hand's trail is visible only for the first strike.
        this.rightHandTrail.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.8f / 3.0f);

        SoundManager.PlayClipEnum(SoundClipEnum.Chem_Sat);

        if (isHit)
        {
            this.ShowHitEffect();
        }



        // The right trail is emptied and hidden as the left trail takes over for the second
        // strike.
        this.rightHandTrail.Clear();
        this.rightHandTrail.gameObject.SetActive(false);
        this.leftHandTrail.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f / 3.0f);

        SoundManager.PlayClipEnum(SoundClipEnum.Chem_Sat);

        if (isHit)
        {
            this.ShowHitEffect();
        }

        // Both trails end hidden, so the next melee attack starts from the same state.
        this.leftHandTrail.Clear();
        this.leftHandTrail.gameObject.SetActive(false);
    }

    private void RangedAttackAnimate(CharacterScript victim, bool isHit)
    {
        // This branch shows no hit effect of its own. Damage and impact are left to the bolts
        // fired by Projectiles.
        this.parent.characterObject.modelTransfom.animation[AnimationEnum.attack01.ToString()].speed = 1.5f * this.parent.FinalSpeed;

        this.parent.characterObject.PlayAnimation(AnimationEnum.attack01);

    }

    private void ShowHitEffect()
    {
        EffectManager.ShowEffect(GraphicalEffect.HitByNormal, this.parent.characterObject.myTransform.position + this.parent.characterObject.myTransform.forward + Vector3.up * 1.5f, 3.0f);
    }

    public override void Projectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit, bool isSplash)
    {
        // isSplash is not passed on; the coroutine needs only the target, the damage and the hit
        // and crit flags.
        this.parent.characterObject.StartCoroutine(this.IEProjectiles(targetedEnemy, damage, isHit, isCrit));
    }
    IEnumerator IEProjectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit)
    {
        SoundManager.PlayClipEnum(SoundClipEnum.energy_swosh);

        this.rightGunAnimation.Play("attack");
        // The right-gun bolt is offset 0.2 to the right.
        GameObject rightBulletObj = EffectManager.ShowEffect(GraphicalEffect.AngelBolt, this.parent.characterObject.transform.position + 0.66f * Vector3.up + 0.8f * this.parent.characterObject.transform.forward + 0.2f * this.parent.characterObject.transform.right, 20.0f);

        // The target and delay are set before Start is called, and the damage is set after it.
        BaseAmmunition rightBulletScript = rightBulletObj.GetComponent<BaseAmmunition>();
        rightBulletScript.Target = targetedEnemy.characterObject.transform;
        rightBulletScript.TargetEnemy = targetedEnemy;
        rightBulletScript.delay = 0.02f;
        rightBulletScript.Start();
        // Integer division splits the damage between the two bolts, so damage 7 gives 3 to each. A
        // miss gives 0.
        rightBulletScript.DamageAmount = isHit ? damage / 2 : 0;
        rightBulletScript.IsCritted = isCrit;

        this.parent.OnCreateAmmunition(rightBulletScript);


        SoundManager.PlayClipEnum(SoundClipEnum.energy_swosh, 0.1f);

        // The left bolt mirrors the right one, 0.2 to the left, with a slightly longer lifetime of
        // 20.1.
        GameObject bulletObj = EffectManager.ShowEffect(GraphicalEffect.AngelBolt, this.parent.characterObject.transform.position + 0.66f * Vector3.up + 0.8f * this.parent.characterObject.transform.forward - 0.2f * this.parent.characterObject.transform.right, 20.1f);

        BaseAmmunition bulletScript = bulletObj.GetComponent<BaseAmmunition>();

        bulletScript.Target = targetedEnemy.characterObject.transform;
        bulletScript.TargetEnemy = targetedEnemy;
        // A delay of 0.12 against the right bolt's 0.02 sends this bolt 0.1 seconds later. That
        // matches the delayed sound above and the wait below.
        bulletScript.delay = 0.12f;
        bulletScript.Start();

        // Same outcome as the conditional used for the right bolt. IsCritted is left untouched on
        // a miss.
        if (isHit)
        {
            bulletScript.DamageAmount = damage / 2;
            bulletScript.IsCritted = isCrit;
        }
        else
        {
            bulletScript.DamageAmount = 0;
        }

        this.parent.OnCreateAmmunition(bulletScript);

        yield return new WaitForSeconds(0.1f);
        // The left gun animates 0.1 seconds after the right, matching its bolt's later launch.
        this.leftGunAnimation.Play("attack");
    }

    public override void PlayMoveSound()
    {
        // The loop name includes the characterNumber, so each character owns its own move-sound
        // loop.
        SoundManager.PlayClipLoop(SoundClipEnum.move_light, 0.0f, "movesound" + this.parent.characterObject.characterNumber, this.parent.characterObject.myTransform);
    }
}
