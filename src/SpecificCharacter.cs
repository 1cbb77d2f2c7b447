/*
 * Base for per-character behaviour that a CharacterScript drives through virtual hooks. parent
 * must be set before Init, because the overrides read parent and its characterObject. The defaults
 * do nothing or return 0, with two exceptions. OnTakingDamage plays a hurt clip when the character
 * is idle. LoadInfoFromFile, which subclasses call from Init, fills in parent's display name and
 * stats from the character's config text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SpecificCharacter {
	
	/// <summary>
	/// The owner whose fields the hooks read and write; the overrides use it without checking.
	/// </summary>
	public CharacterScript parent;
	
	public virtual void Init(){
	}
	
	public virtual void Start(){
	}
	
	protected void LoadInfoFromFile(string idClass){
		// The config text is expected to start with a bracketed class-name line followed by
		// key=value lines.
		StringReader classInfo = new StringReader(parent.characterObject.characterConfig.text);
		string line = classInfo.ReadLine();
		string className = line.Trim();
		// Strips the first and last characters, so "[WhiteKnight]" gives "WhiteKnight".
		parent.CharacterName = className.Substring(1, className.Length-2);
		// Puts a space before each later uppercase letter, so "WhiteKnight" becomes "White
		// Knight". Digits are skipped because their ToUpper equals themselves, so "WP00" becomes
		// "W P00". The i++ steps past the letter shifted right by the insert.
		for(int i = 1; i < parent.CharacterName.Length; ++i){
			int _int;
			if (int.TryParse(parent.CharacterName[i]+"",out _int))
				continue;
            if (parent.CharacterName[i].Equals(parent.CharacterName[i].ToString().ToUpper()[0])) {
				parent.CharacterName = parent.CharacterName.Substring(0,i) + " " + parent.CharacterName.Substring(i, parent.CharacterName.Length-i);
				i++;
			}
		}
		// A mismatch is only logged, but the loop below then reads no stats, because its condition
		// also requires the names to match.
		if (className != idClass)
			Debug.LogError("Wrong config file: " + idClass + " & " + className);
		while((line = classInfo.ReadLine()) != null && className.Equals(idClass)){
			// Keys are trimmed and values are not; int.Parse and float.Parse accept surrounding
			// whitespace. Floats use the invariant culture, so '.' is the decimal mark. Unknown
			// keys are ignored.
			string[] keyValue = line.Split(new char[1]{'='});
			keyValue[0] = keyValue[0].Trim();
			if (keyValue[0].Equals("Damage"))
				parent.BaseAttackDamage = int.Parse(keyValue[1]);
			else if (keyValue[0].Equals("DamageGain"))
				parent.AttackDamageGainPerLevel = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
			else if (keyValue[0].Equals("Speed"))
				parent.Speed = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
			else if (keyValue[0].Equals("Range"))
				parent.Range = int.Parse(keyValue[1]);
			else if (keyValue[0].Equals("Rangetype"))
				parent.RangeType = (RANGETYPE) int.Parse(keyValue[1]);
			else if (keyValue[0].Equals("MaxHealth"))
				parent.BaseHP = int.Parse(keyValue[1]);
			else if (keyValue[0].Equals("HPGain"))
				parent.HPGainPerLevel = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
			else if (keyValue[0].Equals("HPGainMid"))
				parent.HPGainPerLevelMid = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
			else if (keyValue[0].Equals("HPGainHigh"))
				parent.HPGainPerLevelHigh = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
			else if (keyValue[0].Equals("Movement"))
				parent.Movement  = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
		}
		classInfo.Close();
	}
	
	public virtual void OnTakingDamage(int amount){
		// Only an idle character shows the hurt clip; any other running animation keeps playing.
		if (parent.characterObject.currentAnimationName == AnimationEnum.idle)
			parent.characterObject.CrossFadeAnimation(AnimationEnum.takeDamage);
	}
	
	public virtual void OnSkillHitEnemy(Skill callerSkill){
		
	}
	
	public virtual void OnPerformAttack(int amount, bool isHit, bool isCrit) {
		
	}
	
	public virtual void OnRealCharacterPlayAnimation(AnimationEnum _animation){
	}
	
	public virtual void OnRealCharacterCrossFadeAnimation(AnimationEnum _animation){
	}
	
	public virtual void Projectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit, bool isSplash) {
		return;
	}
	
	public virtual void BuffedProjectiles(CharacterScript targetedEnemy, int damage, bool isHit, bool isCrit, bool isSplash, List<Ailment> affectedAilments) {
		return;
	}
	
	public virtual float AttackAnimate(CharacterScript victim, bool isHit) {
		// Characters that don't override this report a 0 second attack.
		return 0f;
	}
	
	public virtual float AttackAnimateMultiple(List<CharacterScript>victims, bool[] isHits) {
		return 0f;
	}
	
	public virtual void PlayMoveSound(){
	}
	
	public virtual void RollAnimate(Vector3 moveMotion){
	}
	
	public virtual void RollEndAnimate(float duration){
	}
}
