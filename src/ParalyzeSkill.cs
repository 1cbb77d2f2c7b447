/*
 * Defines a ranged grab that extends two of the caster's hand transforms to a picked enemy, stuns
 * it with no set end, and runs a blue cylinder along five hand points until the target is
 * released. The cast coroutine moves the hands through the interpolation in _Update, applies the
 * stun and starts ShowCylinder. The release in _IEOnDisable runs through OnDisabled, which is
 * called when the held target dies. It stops the cylinder, removes the stun, deals the damage and
 * restores the hands. IsStillPerformingAfterCast returns true, and DoneCastingSkill is called at
 * the end of the cast and again at release.
 */
using System.Collections;
using UnityEngine;

public class ParalyzeSkill : SpecifiedSkill
{
    public ParalyzeSkill()
    {
    }

    /// <summary>
    /// World units per second for the cylinder; a leg 3 units long takes 0.3 seconds.
    /// </summary>
    private float cylinderSpeed = 10f;
    private Transform handTransform3;
    private Transform handTransform2;
    private Transform handTransform1;
    private Transform handTransform4;
    private Transform handTransform5;
    /// <summary>
    /// Local positions saved at grab time and written back on release.
    /// </summary>
    private Vector3 hand1OrigionalPos;
    private Vector3 hand2OrigionalPos;
    private Vector3 hand1TargetPos;
    private Vector3 hand2TargetPos;
    private bool isMovingHand;
    private float flyDurationRemain;
    /// <summary>
    /// Keeps ShowCylinder looping; _IEOnDisable clears it to end the loop.
    /// </summary>
    private bool isCylinderActivated;
    private GameObject cylinderObj;
    private float stunDuration = 2f;
    private Ailment stunAilment;
    /// <summary>
    /// Set only once the stun is applied. The release waits up to 2 seconds for it, so a release
    /// requested during the windup still waits before removing the stun.
    /// </summary>
    private bool hasStunnedEnemy;

    /// <summary>
    /// Set when the caster dies so the release skips the damage; reset at the end of the release.
    /// </summary>
    private bool _unitDie;

    public override void Init()
    {
        parent.CoolDown = 10000f;
        parent.Range = 5;
        parent.HeatCost = 60;
        parent.Duration = stunDuration;
        parent.ExpValue = 20;
        parent.RequiredTechs.Add(TechEnum.PARALYZE);
        // A skill built without a unit has no arms to grab with.
        if (characterObject == null)
        {
            return;
        }
        // Needs at least five widget transforms; ShowCylinder walks them from the fifth down to
        // the first.
        handTransform1 = characterObject.widgetTransforms[0];
        handTransform2 = characterObject.widgetTransforms[1];
        handTransform3 = characterObject.widgetTransforms[2];
        handTransform4 = characterObject.widgetTransforms[3];
        handTransform5 = characterObject.widgetTransforms[4];
    }

    public override void OnInvoked()
    {
        parent.PickedTarget = null;
        hasStunnedEnemy = false;
    }

    public override bool IsStillPerformingAfterCast()
    {
        return true;
    }

    public override void OnCast()
    {
        characterObject.StartCoroutine(_IEOnCast());
    }

    IEnumerator _IEOnCast()
    {
        // Duration is set back to the stun length on every cast.
        parent.Duration = stunDuration;
        characterObject.CrossFadeAnimation(AnimationEnum.skill3);
        yield return new WaitForSeconds(1f);
        characterObject.StopAnimation();
        yield return new WaitForEndOfFrame();
        // If the target is already dying or dead, nothing is grabbed and hasStunnedEnemy stays
        // false, so the release later waits out its full 2-second timeout.
        if (!parent.PickedTarget.IsDying && !parent.PickedTarget.IsDied)
        {
            isMovingHand = true;
            flyDurationRemain = 0.2f;
            // The first hand reaches the target, the second the midpoint.
            hand1OrigionalPos = handTransform1.localPosition;
            hand2OrigionalPos = handTransform2.localPosition;
            hand1TargetPos = parent.PickedTarget.characterObject.shieldPosTransform.position;
            hand2TargetPos = (handTransform3.position + hand1TargetPos) / 2f;
            // Waits the same 0.2 seconds as flyDurationRemain so the hands have reached their
            // targets before the pose is locked.
            yield return new WaitForSeconds(0.2f);
            characterObject.LockAnimation();
            SoundManager.PlayClipEnum(SoundClipEnum.claw_attack);
            SoundManager.PlayClipEnum(SoundClipEnum.electricity_high_spark, 0.5f);
            EffectManager.ShowEffect(GraphicalEffect.HitByNormal, parent.PickedTarget.characterObject.myTransform.position + 1.5f * Vector3.up);
            parent.PickedTarget.characterObject.PlayGetHitAnimation();
            stunAilment = new Ailment((int)AilmentEnum.Stun);
            // The long duration keeps the stun on until _IEOnDisable removes it by type.
            stunAilment.EffectDuration = 9990f;
            parent.PickedTarget.AddAilment(stunAilment);
            hasStunnedEnemy = true;
            isCylinderActivated = true;
            characterObject.StartCoroutine(ShowCylinder());
        }
        GameModel.DoneCastingSkill(parent.ExpValue, characterScript);
    }

    IEnumerator ShowCylinder()
    {
        cylinderObj = EffectManager.ShowEffect(GraphicalEffect.BlueCylinder, handTransform5.position, 9999f);
        cylinderObj.transform.forward = handTransform4.position - handTransform5.position;
        // Each pass tweens the cylinder from hand 5 to 4 to 3 to 2 to 1, then snaps it back to
        // hand 5. Positions are read again for every leg because hands 1 and 2 may have moved. The
        // flag is checked after each tween starts, so a release ends the loop before the next
        // wait.
        while (isCylinderActivated)
        {
            float travelDuration = (handTransform4.position - handTransform5.position).magnitude / cylinderSpeed;
            cylinderObj.transform.forward = handTransform4.position - handTransform5.position;
            sTween.moveTo(cylinderObj, travelDuration, 0f, handTransform4.position);
            if (!isCylinderActivated)
            {
                yield break;
            }
            yield return new WaitForSeconds(travelDuration);
            travelDuration = (handTransform3.position - handTransform4.position).magnitude / cylinderSpeed;
            cylinderObj.transform.forward = handTransform3.position - handTransform4.position;
            sTween.moveTo(cylinderObj, travelDuration, 0f, handTransform3.position);
            if (!isCylinderActivated)
            {
                yield break;
            }
            yield return new WaitForSeconds(travelDuration);
            travelDuration = (handTransform2.position - handTransform3.position).magnitude / cylinderSpeed;
            cylinderObj.transform.forward = handTransform2.position - handTransform3.position;
            sTween.moveTo(cylinderObj, travelDuration, 0f, handTransform2.position);
            if (!isCylinderActivated)
            {
                yield break;
            }
            yield return new WaitForSeconds(travelDuration);
            travelDuration = (handTransform1.position - handTransform2.position).magnitude / cylinderSpeed;
            cylinderObj.transform.forward = handTransform1.position - handTransform2.position;
            sTween.moveTo(cylinderObj, travelDuration, 0f, handTransform1.position);
            if (!isCylinderActivated)
            {
                yield break;
            }
            yield return new WaitForSeconds(travelDuration);
            cylinderObj.transform.position = handTransform5.position;
        }
    }

    public override void _Update(float _deltaTime)
    {
        if (isMovingHand)
        {
            // Each frame closes the gap by the fraction deltaTime over the time still left after
            // subtracting. Starting at 0.2 with 0.05-second frames, the first frame moves one
            // third of the way. Once the time runs out, the hands snap exactly to their targets.
            flyDurationRemain -= _deltaTime;
            if (flyDurationRemain <= 0f)
            {
                handTransform1.position = hand1TargetPos;
                handTransform2.position = hand2TargetPos;
                isMovingHand = false;
            }
            else
            {
                handTransform1.position += (hand1TargetPos - handTransform1.position) / flyDurationRemain * _deltaTime;
                handTransform2.position += (hand2TargetPos - handTransform2.position) / flyDurationRemain * _deltaTime;
            }
        }
    }

    public override void OnUnitDie()
    {
        _unitDie = true;
        // Setting _unitDie first makes any release that runs after this skip the final damage.
        parent.OnDisabled();
    }

    public override void OnOtherUnitDie(CharacterScript otherUnit)
    {
        // Only the death of the held target starts the release from here.
        if (otherUnit == parent.PickedTarget)
        {
            OnDisabled();
        }
    }

    public override void OnDisabled()
    {
        characterObject.StartCoroutine(_IEOnDisable());
    }

    IEnumerator _IEOnDisable()
    {
        float timeOut = 2f;
        while (!hasStunnedEnemy && timeOut > 0f)
        {
            yield return new WaitForEndOfFrame();
            timeOut -= Time.deltaTime;
        }
        isCylinderActivated = false;
        parent.PickedTarget.RemoveAilmentByType(AilmentEnum.Stun);
        // The damage lands only at release, and only when the caster has not died and the target
        // is neither dying nor dead.
        if (!_unitDie && !parent.PickedTarget.IsDying && !parent.PickedTarget.IsDied)
        {
            parent.OnHitEffect(parent.PickedTarget);
        }
        yield return new WaitForSeconds(0.5f);
        EffectManager.HideImmediately(cylinderObj);
        // Hands return to the local positions saved at grab time, and the pose lock from the cast
        // is undone.
        handTransform2.localPosition = hand2OrigionalPos;
        handTransform1.localPosition = hand1OrigionalPos;
        characterObject.UnlockAnimation();
        yield return new WaitForSeconds(0f);
        _unitDie = false;
        GameModel.DoneCastingSkill(parent.ExpValue, characterScript);
    }

    public override bool RequireTargetUnit()
    {
        return parent.PickedTarget == null;
    }

    public override void OnPickTargetUnit(CharacterScript pickedUnit)
    {
        parent.PickedTarget = pickedUnit;
    }

    public override int DamageAmount()
    {
        // Uses the caster's unit level rather than the skill level: level 3 gives 80 + 30 = 110.
        return 80 + 10 * characterScript.Level;
    }

    public override void OnHitEffect(CharacterScript enemy)
    {
        int damage = parent.DamageAmount(enemy);
        // Damage is capped at half the target's maximum HP using integer division, so 151 max HP
        // caps at 75.
        if (damage > enemy.FinalMaxHP / 2)
        {
            damage = enemy.FinalMaxHP / 2;
        }
        enemy.InflictDamage(damage);
    }

    public override int AIScore()
    {
        return 40;
    }
}
