/*
 * Defines a melee skill that strikes one picked adjacent enemy twice, showing a claw effect after
 * each hit, and then reports the cast finished. Cooldown shortens with level through a four-entry
 * table. Each hit deals a fraction of the caster's final attack, and that fraction grows by one
 * percent per level.
 */
using System.Collections;
using UnityEngine;

public class DoubleClawSkill : SpecifiedSkill
{
    public DoubleClawSkill()
    {
    }

    public override void Init()
    {
        cooldowns = new float[4]
        {
            5f,
            4.5f,
            4f,
            3.5f
        };
        parent.CoolDown = cooldowns[0];
        parent.Range = 1;
        parent.HeatCost = 50;
        parent.RequiredTechs.Add(TechEnum.ATTACKSPEED);
    }

    public override void OnLevelUp()
    {
        // Level is clamped to the last table entry, so level 1 gives 5 seconds and level 5 or
        // higher gives 3.5.
        parent.CoolDown = this.cooldowns[Mathf.Min(parent.Level - 1, 3)];
    }

    public override void OnInvoked()
    {
        parent.pickedCoor = Vector2.zero;
        parent.PickedTarget = null;
    }

    public override void OnCast()
    {
        characterObject.StartCoroutine(_IEOnCast());
    }

    IEnumerator _IEOnCast()
    {
        SoundManager.PlayClipEnum(SoundClipEnum.claw_double_attack);
        characterObject.PlayAnimation(AnimationEnum.skill2);
        parent.OnHitEffect(parent.PickedTarget);
        yield return new WaitForSeconds(0.3f);
        EffectManager.ShowEffect(GraphicalEffect.HitByClaw, parent.PickedTarget.characterObject.myTransform.position + 1.5f * Vector3.up);
        parent.OnHitEffect(parent.PickedTarget);
        yield return new WaitForSeconds(0.5f);
        EffectManager.ShowEffect(GraphicalEffect.HitByClaw45, parent.PickedTarget.characterObject.myTransform.position + 1.5f * Vector3.up);
        GameModel.DoneCastingSkill(parent.ExpValue, characterScript);
    }

    public override bool RequireTargetUnit()
    {
        return parent.PickedTarget == null;
    }

    public override int DamageAmount()
    {
        // Integer math truncates: 100 final attack at level 2 gives 100 * 52 / 100 = 52 per hit,
        // about 104 over both hits.
        return characterScript.FinalAttackDamage * (50 + parent.Level) / 100;
    }

    public override void OnHitEffect(CharacterScript enemy)
    {
        int damage = parent.DamageAmount(enemy);
        enemy.InflictDamage(damage);
    }

    public override int AIScore()
    {
        return 80;
    }
}
