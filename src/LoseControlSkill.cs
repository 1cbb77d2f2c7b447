/*
 * Lose-control spell: after a two-step visual sequence, the picked unit receives the LostControl
 * ailment for a number of turns set by skill level. Heat cost drops with level through the heats
 * table, which OnLevelUp applies, and the tooltip strings read the same tables. The cast runs in
 * the IEOnCast coroutine, which applies the ailment through parent.OnHitEffect and then calls
 * DoneCastingSkill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class LoseControlSkill : SpecifiedSkill
{
	/// <summary>
	/// Set by AIFindBestTargetCoor to the first enemy found around the best cell.
	/// </summary>
	private CharacterScript tempPickedTarget;
	/// <summary>
	/// Turns per level, indexed by Level - 1; levels past the table keep the last entry when cast.
	/// </summary>
	private int[] durations = {2, 2, 2, 3};
	
	public override void Init ()
	{
		// Heat cost per level, indexed by Level - 1: level 2 costs 20.
		heats = new int[]{30, 20, 10, 10};
		parent.Type = ActivateType.Spell;
		parent.Range = 5;
		parent.CoolDown = 3000f;
		
		parent.HeatCost = 30;
		parent.ExpValue = 35;
	}
	
	
	public override string StatString ()
	{
		int Level = parent.Level;
		// Level 0 is shown as level 1, so the Level - 1 indexes land on 0; the real level is
		// restored before returning.
		if (parent.Level < 1) {
			parent.Level++;
		}
		string _stats = string.Empty;
		_stats += DurationString () + "\n";
		_stats += CooldownString () + "\n";
		_stats += RangeString () + "\n";
		_stats += HeatString () + "\n";
		parent.Level = Level;
		return _stats;
	}
	
	string DurationString ()
	{
		return "<color=cyan>Lose Control's Turns:</color> " + durations[parent.Level - 1];
	}
	
	string NextLevelDurationString ()
	{
		if (parent.Level == 0) {
			return "<color=cyan>Lose Control's Turns:</color> " + durations[parent.Level];
		}
		// Shows a single value when the next level doesn't change the turns, otherwise old -> new;
		// at level 3 this reads 2 -> 3.
		if (durations[parent.Level] == durations[parent.Level - 1]) {
			return "<color=cyan>Lose Control's Turns:</color> " + durations[parent.Level];
		}
		return "<color=cyan>Lose Control's Turns:</color> " 
			+ durations[parent.Level - 1] + " -> " 
			+ durations[parent.Level];
	}
	
	public override string StatStringNextLevel ()
	{
		// An unlearned skill shows its level-1 stats instead of a comparison.
		if (parent.Level == 0) {
			return StatString ();
		}
		string _stats = string.Empty;
		_stats += NextLevelDurationString () + "\n";
		_stats += NextLevelStatString ("Cooldown") + "\n";
		_stats += NextLevelStatString ("Range") + "\n";
		_stats += NextLevelStatString ("Heat Cost") + "\n";
		return _stats;
	}
	
	public override void OnLevelUp ()
	{
		// Past the end of the heats table, the cost keeps its last assigned value.
		if (parent.Level <= heats.Length) {
			parent.HeatCost = heats [parent.Level - 1];
		}
	}
	
	
	public override void OnInvoked ()
	{
		parent.PickedTarget = null;
	}
	
	public override bool RequireTargetUnit ()
	{
		return parent.PickedTarget == null;
	}
	
	public override void OnPickTargetUnit (CharacterScript pickedUnit)
	{
		parent.PickedTarget = pickedUnit;
	}
    
	public override void OnCast ()
	{
		characterObject.StartCoroutine (IEOnCast ());
	}
	
	IEnumerator IEOnCast ()
	{
		SoundManager.PlayClipEnum (SoundClipEnum.Jamming);
		// ####### ANIMATIOND ##########		
		characterObject.CrossFadeAnimation (AnimationEnum.attack, 0.02f);
		// The start effect is placed one unit to the left of the caster's first widget and follows
		// it.
		Vector3 skillFxPos = characterObject.widgetTransforms [0].position - 
			characterObject.widgetTransforms [0].right;
		GameObject fxObj = EffectManager.ShowEffect (GraphicalEffect.JammickSkill1Start, skillFxPos, 1.0f);
		fxObj.transform.parent = characterObject.widgetTransforms [0];
	
		yield return new WaitForSeconds (1f);
            
		// The end effect is attached to the picked unit so it follows them; the ailment lands one
		// second later.
		skillFxPos = parent.PickedTarget.characterObject.myTransform.position + 2.5f * Vector3.up;
		GameObject skillFXObj = EffectManager.ShowEffect (GraphicalEffect.JammickSkill1End, skillFxPos, 1.0f);
		skillFXObj.transform.parent = parent.PickedTarget.characterObject.myTransform;
		yield return new WaitForSeconds (1f);
		parent.OnHitEffect (parent.PickedTarget);
		
		GameModel.DoneCastingSkill (parent.ExpValue, characterScript);
	}

	public override void OnHitEffect (CharacterScript enemy)
	{
		// LostControl lasts durations[Level - 1] turns, the last entry past the table's end.
		Ailment _ailment = new Ailment ((int)AilmentEnum.LostControl);
		_ailment.EffectDuration = durations[Mathf.Min (parent.Level, durations.Length) - 1];
		enemy.AddAilment (_ailment);
	}
	
	public override int AIScore ()
	{
		return 40;
	}
	
	public override Vector2 AIFindBestTargetCoor ()
	{
		List<Vector2> _coor = GetSquareUnderSkillAffect (characterScript.CurrentCoor, parent.Range, Vector2.zero);
		// Scores each candidate cell by the enemies on it and on its one-cell ring; only a
		// strictly higher count replaces the best, so the first best cell wins ties. If no cell
		// has any enemy, the first candidate cell is returned.
		Vector2 _bestCoordinate = Vector2.zero;
		int _numTarget = 0;
		for (int i = 0; i < _coor.Count; i++) {
			List<Vector2> _coors = Map.staticScript.GetAroundCells (_coor [i], 1);
            _coors.Add (_coor [i]);
			List<CharacterScript> _characters = GameModel.GetUnitsNearCoors (_coors, 0, 1 - characterScript.OwnerSide);
			
			if (_characters.Count > _numTarget) {
				tempPickedTarget = _characters [0];
                _numTarget = _characters.Count;
				_bestCoordinate = _coor [i];
			}
		}
		if (_bestCoordinate != Vector2.zero) {
			return _bestCoordinate;
		}
		return _coor [0];
	}    
}
