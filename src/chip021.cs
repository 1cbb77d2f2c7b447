/*
 * Grants extra movement while its unit's skill is in effect. Init sets the amount from the
 * parent's level, and GetValueMovement returns it only between OnCastSkill and OnTurnEnd. Casting
 * starts the Skill_Rush effect through the parent, and turn end ends it; both steps check
 * EffectActiveList first.
 */
using System.Collections.Generic;
using UnityEngine;

public class chip021 : SpecifiedChip
{
    private int numberMovement;
    private bool isActive;
    private GameObject effectObj;

    public chip021()
        : base()
    { }

    public override void Init()
    {
        // Level 16 or 17 gives 1 move, 18 or 19 gives 2, 20 gives 3, and any other level falls
        // back to 1.
        switch (parent.Level)
        {
            case 16:
            case 17:
                numberMovement = 1;
                break;

            case 18:
            case 19:
                numberMovement = 2;
                break;
            
            case 20:
                numberMovement = 3;
                break;
            
            default:
                numberMovement = 1;
                break;
        }
    }

    public override void OnCastSkill()
    {
        this.isActive = true;
        if (!parent.unit.EffectActiveList.Contains(ChipNameEnum.Skill_Rush))
        {
            this.parent.OnActiveEffect(parent.unit);
        }
    }

    public override void OnTurnEnd()
    {
        this.isActive = false;
		if (parent.unit.EffectActiveList.Contains(ChipNameEnum.Skill_Rush))
		{
			this.parent.OnInactiveEffect(null);
		}
    }

    public override int GetValueMovement()
    {
        // Outside the window between OnCastSkill and OnTurnEnd this adds no movement.
        if (isActive)
        {
            return numberMovement;
        }
        
        return 0;
    }

    public override string DescriptionInfo()
    {
        return string.Empty + numberMovement;
    }

    public override string StatisticDescription()
    {
        return "+" + this.DescriptionInfo() + " Movement when use skill";
    }

    public override void OnActiveEffect(CharacterScript affectedCharacter)
    {
        this.parent.unit.EffectActiveList.Add(ChipNameEnum.Skill_Rush);
        // The 999 duration keeps the effect up until OnInactiveEffect hides it.
        this.effectObj = EffectManager.ShowEffect(GraphicalEffect.SpeedBoost, parent.unit.characterObject.myTransform.position + affectedCharacter.characterObject.myTransform.up * 0.3f, 999);
    }

    public override void OnInactiveEffect(CharacterScript affectedCharacter)
    {
        // The effect object is hidden only if one was shown.
        this.parent.unit.EffectActiveList.Remove(ChipNameEnum.Skill_Rush);
        if (this.effectObj != null)
        {
            EffectManager.HideImmediately(this.effectObj);
        }
    }
}
