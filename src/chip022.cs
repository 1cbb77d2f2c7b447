/*
 * Builds attack damage over time for a unit. Only the leader chip ticks: it sums 0.1 × level over
 * every StrengthStudy chip on the unit. Then, every 2 seconds for 120 seconds, it adds that sum to
 * a fractional accumulator and moves whole points into ModifierItemAttackDamage.
 */
using System.Collections.Generic;
using UnityEngine;

public class chip022 : SpecifiedChip
{
	private int countStack;

	private float remainDamage;

	private float damagePerSec;

	private float tickCountdown = 2;

	private float tickInterval = 2;

	private float timeSincceStart;

	private float effectDuration = 120;

	public chip022()
		: base()
	{
	}

	private float GetPowerParameter()
	{
		return 0.1f * parent.Level;
	}

	public override int GetValueAttackDamage()
	{
		// The product is cast to int, which truncates. For example, level 7 with 2 stacks gives
		// 1.4, which becomes 1.
		return (int)(0.1f * this.parent.Level * this.countStack);
	}
	
	public override void OnAddChip()
	{
		if (parent.isLeaderChip)
		{
			GameObject particle = EffectManager.ShowEffect(GraphicalEffect.IncreaseDamageLoop, this.parent.unit.characterObject.myTransform.position + Vector3.up, this.effectDuration);
			particle.transform.parent = this.parent.unit.characterObject.myTransform;
		}
	}
	
	public override void Update(float deltaTime)
	{
		if (parent.isLeaderChip)
		{
			// Zero means the sum has not been computed yet. For example, two level-5 chips sum to
			// 1.0 per tick.
			if (damagePerSec == 0)
			{
				List<Chip> chips = parent.unit.GetAllChipsByType(ChipEnum.StrengthStudy);
				for (int i = 0; i < chips.Count; i++)
				{
					damagePerSec += (chips[i].ChipScript as chip022).GetPowerParameter();
				}
			}
			
			timeSincceStart += deltaTime;
			if (timeSincceStart <= effectDuration)
			{
				tickCountdown -= deltaTime;
				if (tickCountdown <= 0)
				{
					// Adding the interval back instead of resetting it keeps ticks on a 2-second
					// cadence when a frame overshoots.
					tickCountdown += tickInterval;
					
					countStack++;
					
					remainDamage += damagePerSec;
					
					// Only whole points are applied and the fraction is kept. For example, at 0.7
					// per tick, tick 2 reaches 1.4, adds 1 and keeps 0.4.
					if (remainDamage >= 1)
					{
						int wholeDamage = Mathf.FloorToInt(remainDamage);
						this.parent.unit.ModifierItemAttackDamage += wholeDamage;
						remainDamage -= wholeDamage;
					}
				}
			}
		}
	}
	
	public override void OnInactiveEffect(CharacterScript affectedCharacter)
	{
		if (this.parent.unit.EffectActiveList.Contains(ChipNameEnum.Strength_Study))
		{
			this.parent.unit.EffectActiveList.Remove(ChipNameEnum.Strength_Study);
		}
	}

	public override string DescriptionInfo()
	{
		return string.Empty + 0.1f * parent.Level;
	}

	public override string StatisticDescription()
	{
		return "+" + this.DescriptionInfo() + " Dmg/2 secs. Stop after " + effectDuration + " secs";
	}
}
