/*
 * Gives the unit a level-based chance to survive a lethal hit. When health reaches zero or below,
 * an integer roll of 0 to 99 below 10 + level sets health back to 1 and shows a heal effect. For
 * example, level 5 gives a 15% chance.
 */
using UnityEngine;

public class chip023 : SpecifiedChip
{
	public chip023()
		: base()
	{
	}

	public override void OnChangeHealth(int currentHealth)
	{
		if (currentHealth <= 0 && Random.Range(0, 100) < 10 + parent.Level)
		{
			parent.unit.CurrentHealth = 1;
			parent.OnActiveEffect(null);
		}
	}

    public override string DescriptionInfo()
    {
        return string.Empty + (10 + parent.Level);
    }

    public override string StatisticDescription()
	{
		return this.DescriptionInfo() + "% Sturdy Body";
	}

    public override void OnActiveEffect(CharacterScript affectedCharacter)
    {
		EffectManager.ShowEffect(GraphicalEffect.Heal, parent.unit.characterObject.myTransform.position, 2);
    }
}
