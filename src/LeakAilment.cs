/*
 * A damage-over-time ailment. Each update adds the first power parameter per second to a running
 * total, deals the whole part as damage and carries the fraction forward.
 */
using UnityEngine;

public class LeakAilment : SpecifiedAilment {
	private float damageStacked = 0f;
	private float tickInterval = 1f;
	private float timeSinceLastTick = 1f;
	
	public override void Init () {
		parent.NumberOfStacks = 9999;
	}
	
	public override void OnAddAilment () {
		// The notice shows only for the first stack.
		if(parent.CurrentOfStacks <= 1) {
			parent.unit.characterObject.ShowNotice(NoticeType.STATUS, "Leak");
		}
	}
	
	public override void Update (float _deltaTime) {
		damageStacked += _deltaTime * parent.PowerParameters[0];
		// With power 3 and 0.02 s frames, 0.06 builds up per frame. After 17 frames the total is
		// 1.02, which deals 1 and keeps 0.02.
		if(damageStacked > 1.0f){
			parent.unit.InflictDamage(Mathf.FloorToInt(damageStacked), false, false, true);
			damageStacked -= Mathf.FloorToInt(damageStacked);
		}
	}
}
