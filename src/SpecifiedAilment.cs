/*
 * Holds empty virtual hooks that Ailment forwards its events to, so a subclass overrides only the
 * ones it needs; Ailment sets parent before calling Init. StunAilment halts the unit, places a
 * stun effect at the ground under it and disables its running skills on add, then tears that
 * effect down on removal.
 */
using UnityEngine;

/// <summary>
/// Base behaviour for specified ailments
/// </summary>
public class SpecifiedAilment
{
	public Ailment parent;

	public virtual void Init(){}
	public virtual void Update(float _deltaTime){}
	public virtual void OnAddAilment(){}
	public virtual void OnTurnStart () {}
	public virtual void OnRemoveAilment(){}
	public virtual void OnLevelUp(){}
	public virtual void OnProvoked(){}
	public virtual void OnCastSkill(Skill castedSkill){}
	public virtual void OnDying(){}
	public virtual void OnDodge(){}
	public virtual void OnTakingHit(){}
}

/// <summary>
/// Stunned. Apply paralyze until duration.
/// </summary>
public class StunAilment : SpecifiedAilment
{
	GameObject stunObj;

	public override void OnAddAilment ()
	{
		base.OnAddAilment ();

		parent.unit.characterObject.StopMoving(CharacterState.Idling);
		parent.unit.characterObject.ShowNotice(NoticeType.STATUS, "Stun");

		Vector3 hitPoint = parent.unit.characterObject.transform.position;
		// Only layer 8 is hit. The ray starts 5 units above the unit and runs 10, so it finds
		// ground up to 5 units below; if it finds none, the effect floats 2 units above the unit.
		LayerMask mask = 1 << 8;

		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(hitPoint + 5 * Vector3.up , Vector3.down, out hit, 10, (int)mask)) 
		{
			hitPoint = hit.point;	
		}
		else
		{
			hitPoint = parent.unit.characterObject.transform.position + 2 * Vector3.up;
		}

		stunObj = EffectManager.ShowEffect(GraphicalEffect.Stun, hitPoint, 9999);
		stunObj.transform.forward = Vector3.up;
		parent.unit.characterObject.AddLongDurationEffectObj(stunObj.transform, null, Vector3.zero);

		// Going from the last index keeps the loop valid even if OnDisabled removes the skill from
		// PerformingSkill.
		for (int i = parent.unit.PerformingSkill.Count - 1; i >= 0 ; --i)
		{
			parent.unit.PerformingSkill[i].OnDisabled();
		}
	}
	
	/// <summary>
	/// stunObj is set only in OnAddAilment, which must run first.
	/// </summary>
	public override void OnRemoveAilment ()
	{
		stunObj.GetComponent<ParticleSystem>().Stop();
		parent.unit.characterObject.RemoveLogDurationEffectObj(stunObj.transform);

		EffectManager.HideImmediately(stunObj);
	}
}
