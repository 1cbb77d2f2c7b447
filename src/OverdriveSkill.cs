/*
 * Overdrive buff: for a fixed four-second Duration the caster gains extra speed scaled by level,
 * shows an aura and plays its idle animation at double speed. OnCast applies all of this and
 * finishes the cast at once, and OnDisabled undoes it. OnUnitDie routes through parent.OnDisabled
 * so the undo also runs when the unit dies.
 */
using UnityEngine;

public class OverdriveSkill : SpecifiedSkill
{
	/// <summary>
	/// Kept so that OnDisabled subtracts exactly what OnCast added.
	/// </summary>
	private float buffedAmount;
	private GameObject buffObj;
	private float duration = 4.0f;
	private float buffPercent = 50;
	private float buffPercentGain = 10; // base ==> every level
	
	public override void Init ()
	{
		parent.CoolDown = 5.0f;
		parent.Type = ActivateType.Buff;
		parent.HeatCost = 20;
		parent.ExpValue = 90;
		
		parent.RequiredTechs.Add (TechEnum.ATTACKSPEED);
	}
	
	
	public override string StatString ()
	{
		int Level = parent.Level;
		// Level 0 is shown as level 1 while the strings are built, then restored.
		if (parent.Level < 1) {
			parent.Level++;
		}
		string _stats = string.Empty;
		
		_stats += "<color=cyan>Overdrive's Duration: </color>" + duration + "\n";
		_stats += CooldownString () + "\n";
		_stats += HeatString () + "\n";
		parent.Level = Level;
		return _stats;
	}
	
	public override string StatStringNextLevel ()
	{
		if (parent.Level == 0) {
			return StatString ();
		}
		string _stats = string.Empty;		
		_stats += NextLevelDurationString () + "\n";
		_stats += NextLevelStatString ("Cooldown") + "\n";
		_stats += NextLevelStatString ("Heat Cost") + "\n";
		return _stats;
	}
	
	string NextLevelDurationString ()
	{
		return "<color=cyan>Overdrive's Duration:</color> " + duration;
	}
	
	public override bool IsStillPerformingAfterCast ()
	{
		// Returning true keeps the skill active after the cast, until it is disabled.
		return true;
	}
	
	public override void OnCast ()
	{
		parent.Duration = duration;
	    // 50% of Speed plus 10% per extra level: Speed 10 at level 3 adds 10 * 70 / 100 = 7.
	    buffedAmount =  parent.source.Speed * (buffPercent + (parent.Level - 1) * buffPercentGain) / 100;
		parent.source.ModifierSpeed += buffedAmount;
        buffObj = EffectManager.ShowEffect (GraphicalEffect.CannoneerOverdrive,
                                            characterObject.myTransform.position, 9999f);
        characterObject.AddLongDurationEffectObj (
            buffObj.transform, characterObject.myTransform, Vector3.zero);
        characterObject.modelTransfom.animation["idle"].speed *= 2.0f;
		SoundManager.PlayClipEnum (SoundClipEnum.Haste);
		GameModel.DoneCastingSkill (parent.ExpValue, characterScript);
	}
	
	public override void OnDisabled ()
	{
		parent.source.ModifierSpeed -= buffedAmount;
        parent.source.characterObject.RemoveLogDurationEffectObj (buffObj.transform);
        EffectManager.Hide (buffObj, 0, 0.5f);
        // Halving reverses the doubling done in OnCast.
        characterObject.modelTransfom.animation["idle"].speed /= 2.0f;
	}
	public override void OnUnitDie ()
	{
		parent.OnDisabled ();
	}
	
	public override int AIScore ()
	{
		return 40;
	}
	
	public override int LearnChance ()
	{
		return 40;
	}
}
