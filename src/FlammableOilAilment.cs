/*
 * An ailment whose stack count is set to five. Each time the unit is hit, it deals fixed extra
 * damage taken from the first power parameter. The first copy tints the unit and adds
 * Flammable_Oil to its active effect list. The mark and tint are cleared only once no FlammableOil
 * ailment remains on the unit.
 */
using UnityEngine;

public class FlammableOilAilment : SpecifiedAilment {
	private int additionalDamage;
	
	public override void Init() {
		parent.NumberOfStacks = 5;
	}
	
	public override void OnAddAilment() {
		// The cast truncates, so a parameter of 3.9 deals 3 extra damage.
		additionalDamage = (int) parent.PowerParameters[0];
		
		// The list check stops a later stack from restarting the tint or adding a duplicate entry.
		if(!parent.unit.EffectActiveList.Contains(ChipNameEnum.Flammable_Oil)) {
			parent.unit.characterObject.BounceColor(new Color(0.36862746f, 0.20392157f, 0.20392157f));
			parent.unit.EffectActiveList.Add(ChipNameEnum.Flammable_Oil);
		}
	}
	
	public override void OnRemoveAilment() {
		if(!parent.unit.ContainsAilment(AilmentEnum.FlammableOil)) {
			parent.unit.EffectActiveList.Remove(ChipNameEnum.Flammable_Oil);
			parent.unit.characterObject.StopBounceColor();
		}
	}
	
	/********************************
	 * Flammable oil adds extra damage when the unit gets hit
	 */
	public override void OnTakingHit() {
		parent.unit.InflictDamage(additionalDamage);
		EffectManager.ShowEffect(GraphicalEffect.FlammableOilHit, parent.unit.characterObject.myTransform.position + UnityEngine.Vector3.up * 0.5f, 2f);
	}
}
