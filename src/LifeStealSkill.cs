/*
 * Defines a melee skill that claws one picked enemy, sends four life-steal streams from the victim
 * back to the caster, and then heals the caster. The cast runs as a coroutine on the caster's
 * object in this order: windup, then hit and streams, then heal, then a final pause before the
 * cast is reported done.
 */
using System.Collections;
using UnityEngine;

public class LifeStealSkill : SpecifiedSkill
{
    public LifeStealSkill()
    {
    }

    public override void Init()
    {
        parent.CoolDown = 5f;
        parent.Range = 1;
        parent.HeatCost = 50;
        parent.ExpValue = 25;
        parent.RequiredTechs.Add(TechEnum.LIFESTEAL);
    }

    public override void OnInvoked()
    {
        parent.PickedTarget = null;
    }

    public override void OnCast()
    {
        characterObject.StartCoroutine(_IEOnCast());
    }

    IEnumerator _IEOnCast()
    {
        SoundManager.PlayClipEnum(SoundClipEnum.claw_attack);
        characterObject.CrossFadeAnimation(AnimationEnum.skill1);
        yield return new WaitForSeconds(0.8f);
        EffectManager.ShowEffect(GraphicalEffect.HitByClaw, parent.PickedTarget.characterObject.myTransform.position + Vector3.up * 1.5f);
        parent.OnHitEffect(parent.PickedTarget);
        ShowLifeStealEffect(parent.PickedTarget.characterObject.shieldPosTransform.position);
        yield return new WaitForSeconds(0.5f);
        // The heal comes from this skill's own DamageAmount, not from the value dealt through
        // parent.DamageAmount(enemy) in OnHitEffect, so the two amounts are computed separately.
        this.characterScript.Heal(DamageAmount());
        yield return new WaitForSeconds(1f);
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
        // Scales from 90% at level 1 to 100% at level 2 and adds 10% per level after that; 50
        // attack at level 4 gives 50 * 120 / 100 = 60.
        return characterScript.AttackDamage * (100 + 10 * (parent.Level - 2)) / 100;
    }

    public override void OnHitEffect(CharacterScript enemy)
    {
        int damage = parent.DamageAmount(enemy);
        enemy.InflictDamage(damage);
    }

    public void ShowLifeStealEffect(Vector3 sourcePosition)
    {
        Transform shieldTransform = characterObject.shieldPosTransform;
        for (int i = 0; i < 4; i++)
        {
            // The four streams are rolled to 45, 135, 225 and 315 degrees around the line toward
            // the caster, and each is then turned 45 degrees about its own up axis so they fan
            // out.
            float angle = 45 + i * 90;
            GameObject streamObj = EffectManager.ShowEffect(GraphicalEffect.LifeSteal, sourcePosition, 2f);
            streamObj.transform.forward = characterObject.myTransform.position - sourcePosition;
            streamObj.transform.rotation = Quaternion.AngleAxis(angle, streamObj.transform.forward) * streamObj.transform.rotation;
            streamObj.transform.rotation = Quaternion.AngleAxis(45f, streamObj.transform.up) * streamObj.transform.rotation;
            LifeStealFx lifeStealFx = streamObj.GetComponent<LifeStealFx>();
            // Streams fly to the caster's shield point when it has one, else to its root
            // transform; Init runs only after the target is set.
            if (shieldTransform != null)
            {
                lifeStealFx.target = shieldTransform;
            }
            else
            {
                lifeStealFx.target = characterObject.myTransform;
            }
            lifeStealFx.Init();
        }
    }

    public override int AIScore()
    {
        return 80;
    }
}
