/*
 * Base for each chip's own behaviour: a subclass keeps its owning Chip in parent and overrides
 * only the hooks and value queries it needs. The defaults here do nothing, return false or zero,
 * or give an empty string, so a hook left alone adds no effect or bonus. The event hooks cover
 * attack hits, attack end, health change, kills, revival, shield break, skill cast, turn end and
 * adding or removing the chip. The GetValue methods report stat bonuses.
 */
using System;

public class SpecifiedChip
{
	/// <summary>
	/// Subclasses read parent.Level and parent.unit from Init and from their hooks, so this must be
	/// set before any of them runs.
	/// </summary>
	public Chip parent;

	public SpecifiedChip ()
	{
		
	}

	public virtual void Init ()
	{

	}

	public virtual void Update (float deltaTime)
	{
		
	}

	public virtual void OnTurnEnd ()
	{
		
	}

	public virtual void OnCastSkill ()
	{
		
	}

	public virtual void OnAddChip ()
	{

	}

	public virtual void OnRemoveChip ()
	{
		
	}

	public virtual void OnPerformAttackProjectile (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{

	}

	public virtual void OnPerformAttackInstant (CharacterScript victim, bool isHitAttack, bool isCritted, int damage)
	{
		
	}

	public virtual void OnChangeHealth (int currentHealth)
	{

	}

	public virtual void OnKilledAnEnemy (CharacterScript enemyUnit)
	{

	}

	public virtual void OnRevive ()
	{

	}

	public virtual void OnFinishAttack ()
	{

	}

	public virtual void OnShieldBreak ()
	{
		
	}	

	public virtual bool ShouldDoubleDamageGrowth ()
	{
		return false;
	}

	public virtual bool ShouldDoubleSpeedGrowth ()
	{
		return false;
	}

	public virtual bool ShouldDoubleMovementGrowth ()
	{
		return false;
	}

	public virtual int GetValueDurability ()
	{
		return 0;
	}

	public virtual int GetValueAttackDamage ()
	{
		return 0;
	}
	
	public virtual float GetValueSpeed ()
	{
		return 0;
	}

	public virtual float GetValueHeatReduction ()
	{
		return 0;
	}

	public virtual float GetValueCooldownReduction ()
	{
		return 0;
	}
	
	public virtual int GetValueMovement ()
	{
		return 0;
	}


	public virtual float GetValueHealthRegenOutside ()
	{
		return 0;
	}

	public virtual float GetValuePercentHeatCostReduction ()
	{
		return 0;
	}

	public virtual int GetValueTacticPoint ()
	{
		return 0;
	}

	public virtual float GetValueCritChance ()
	{
		return 0f;
	}

	public virtual bool CanRepairNotCost ()
	{
		return false;
	}

	public virtual void OnActiveEffect (CharacterScript affectedCharacter)
	{
		
	}

	public virtual void OnInactiveEffect (CharacterScript affectedCharacter)
	{
		
	}

	public virtual string DescriptionInfo ()
	{
		return String.Empty;
	}

	public virtual string StatisticDescription ()
	{
		return String.Empty;
	}
}
