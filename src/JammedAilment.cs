/*
 * A single-stack ailment that takes control away from the unit. On add it attaches a long-lived
 * jammed effect, stops the unit in the LostControl state and shows a notice. On removal it hides
 * the effect and returns the unit to Idling.
 */
using UnityEngine;

public class JammedAilment : SpecifiedAilment {
	GameObject jammedFxObj;
	
	public override void Init () {
		parent.NumberOfStacks = 1;
	}
	
	public override void OnAddAilment () {
		// The 9999 s lifetime leaves hiding the effect to OnRemoveAilment.
		jammedFxObj = EffectManager.ShowEffect(GraphicalEffect.Jammed, parent.unit.characterObject.shieldPosTransform.position + UnityEngine.Vector3.up * 0.5f, 9999f);
		jammedFxObj.transform.parent = parent.unit.characterObject.myTransform;
		parent.unit.characterObject.StopMoving(CharacterState.LostControl);
		parent.unit.characterObject.ShowNotice(NoticeType.STATUS, "Lost Control");
	}
	
	public override void OnRemoveAilment () {
		EffectManager.Hide(jammedFxObj, 0.1f);
		parent.unit.characterObject.StopMoving(CharacterState.Idling);
	}
}
