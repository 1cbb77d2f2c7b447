/*
 * Wraps one numbered skill in game logic for a CharacterScript owner, called source. SetSkill
 * picks a SpecifiedSkill subclass by number, links it back through parent, runs its Awake, names
 * the skill and loads its icons. Almost every query and event is forwarded to that object. OnCast
 * and OnDisabled keep the owner's PerformingSkill, CurrentPassives, CurrentStance and ActingSkill
 * in step with each other. Whether the skill can be used is cached by UpdateCanBeActivatedStatus
 * and read back through CanBeActivated, so it must be refreshed after any change that matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Skill{
	#region MainInfo
	/// <summary>
	/// Behaviour object for this skill number. Most methods below only forward to it, so the effect
	/// of a skill lives there.
	/// </summary>
	public SpecifiedSkill skillScript;
	string skillName;
	//number & coreesponding assets
	public int skillNumber;
	//*BELOW* will be used to load textures
	public string roundImagePath;
	/// <summary>
	/// Loaded by SetSkill from the matching path field. It is null when nothing exists at that
	/// resource path.
	/// </summary>
	public Texture roundImage;
	public string squareImagePath;
	public Texture squareImage;
	public string graySquareImagePath;
	public Texture graySquareImage;
	public string grayRoundImagePath;
	public Texture grayRoundImage;

	string description = "Skill's description";
	
	public CharacterScript source;

	//the info of the skill
	int level;
	/// <summary>
	/// IsNotSkillMaxLevel tests Level &lt; MaxLevel, so with the default of 10 a skill at level 10
	/// can no longer be learned.
	/// </summary>
	int maxlevel = 10;
	/// <summary>
	/// Each failed attempt adds 10 to LearnChance.
	/// </summary>
	int _learnAttempFailed;
	int _heatCost;
	/// <summary>
	/// Greater than zero means cooling down. ReduceCooldown counts it down, and the invoke, cast
	/// and disable paths set it.
	/// </summary>
	float _currentCoolDown;
	/// <summary>
	/// Base value before the owner's reduction. 500 with a FinalCooldownReduction of 20 gives 500 *
	/// 80 / 100 = 400.
	/// </summary>
	float coolDown = 500;
	public float FinalHeatCost{
		// Returns HeatCost unchanged.
		get { return HeatCost;}
	}
	int range;
	/// <summary>
	/// _Update lowers it every call. The Duration getter adds any stance bonus on top of it.
	/// </summary>
	float duration = 3;
	private int _expValue;
	private bool _isWaitpointHalved = false;
	//Activate type: stance, spell?
	ActivateType _activateType = ActivateType.Spell;
	DamageTypeEnum _damageType = DamageTypeEnum.Physical;
	#endregion

	#region FormInfo
	private bool _isOptionPicked;
	private SkillFormEnum _currentSkillForm = SkillFormEnum.Normal;
	private int _numberOfOption = 1;
	private List<TechEnum> _requiredTechs = new List<TechEnum>();
	#endregion

	#region for us only
	/// <summary>
	/// Set in OnInvokedWithTargetPosition and cleared in OnCast. While it is true,
	/// RequireTargetLocation returns false so the location is not asked for again.
	/// </summary>
	public bool isPickedTargetLocation;
	/// <summary>
	/// Vector2.zero means no coordinate in IsTargetInRange and OnCast, so a real pick at (0,0) is
	/// treated as none.
	/// </summary>
	public Vector2 pickedCoor = Vector2.zero;
	public bool canbeActived;
	#endregion
	private bool activated = true;
	bool isChargeSkill = false;
	float chargeDuration;
	int numberOfPossibleTarget;

	
	#region Status
	private int requiredLevel = 1;
	#endregion
	
	#region Public
	public bool hasOnHitAfterCast;
	#endregion
	
	/// <summary>
	/// No owner is given, so the UpdateCanBeActivatedStatus call at the end of SetSkill leaves the
	/// skill unusable.
	/// </summary>
	public Skill(int number){
		skillNumber =number;
		SetSkill();
		
	}
	public Skill(int number, CharacterScript _source){
		skillNumber =number;
        // Assigned before SetSkill so the status check at its end sees the owner.
        source = _source;
		SetSkill();
	}
	
	#region Get/Set
	public string SkillName{
		get { return skillName;}
		set { skillName = value;}
	}
	public string Description{
		get{ return description;}
		set{ description = value;}
	}
	public int Level{
		get{ return level;}
		set{ level = value;}
	}
	public int MaxLevel{
		get{ return maxlevel;}
		set{ maxlevel = value;}
	}
	public int LearnAttempFailed{
		get{ return _learnAttempFailed;}
		set{ _learnAttempFailed = value;}
	}
	public int HeatCost{
		get{ return _heatCost;}
		set{ _heatCost = value;}
	}
	
	public float CoolDown{
		get{ return coolDown;}
		set{ coolDown = value;}
	}
	public float CurrentCoolDown{
		get{ return _currentCoolDown;}
		set{ _currentCoolDown = value;}
	}
	public float Duration{
		get{
            // A stance can lengthen every skill of its type. Base 3 with a stance bonus of 2 reads
            // as 5.
            if (source.CurrentStance != null)
            {
                return source.CurrentStance.EnhanceDurationForType(Type) + duration;
			}
			return duration;
		}
		set { duration = value;}
	}
	public int Range{
        get { return range; }
		set{ range = value;}
	}
	public ActivateType Type{
		get { return _activateType;}
		set{ _activateType = value;}
	}
	public DamageTypeEnum DamageType{
		get { return _damageType;}
		set{ _damageType = value;}
	}
	
	public bool IsWaitPointHalved{
		get { return _isWaitpointHalved;} 
		set{_isWaitpointHalved = value;}
	}
	public int ExpValue{
		get { return _expValue;}
		set { _expValue = value;}
	}
	public SkillFormEnum CurrentSkillForm{
		get{ return _currentSkillForm;}
		set{ _currentSkillForm = value;}
	}
	public int NumberOfOption{
		get{ return _numberOfOption;}
		set{ _numberOfOption = value;}
	}
	public bool IsOptionPicked{
		get{ return _isOptionPicked;}
		set{ _isOptionPicked = value;}
	}
	
	//for maintaining effect of stance skill
	public bool StanceActivated{
		get{ return activated;}
		set{ activated = value;}
	}
	
	public bool IsChargeSkill{
		get{ return isChargeSkill;}
		set{ isChargeSkill = value;}
	}
	public float ChargeDuration{
		get{ return chargeDuration;}
		set{ chargeDuration = value;}
	}
	public int NumberOfPossibleTarget{
		get{return numberOfPossibleTarget;}
		set{numberOfPossibleTarget = value;}
	}
	private bool _isPerforming = false;
	
	public int RequiredLevel{
		get{ return requiredLevel;}
		set {requiredLevel = value;}
	}
	public bool IsPerforming{
		get{ return _isPerforming;}
	}
	private CharacterScript _pickedTarget;
	public CharacterScript PickedTarget{
		get{ return _pickedTarget;}
		set{ _pickedTarget = value;}
	}
	public List<TechEnum> RequiredTechs{
		get{ return _requiredTechs;}
		set{ _requiredTechs = value;}
	}
	#endregion
	
	
	#region Methods/Functions
	public void SetSkill(){
		// Only the listed numbers have their own behaviour class. Any other number falls back to
		// the base SpecifiedSkill and logs an error.
		if (skillNumber == 1)
			skillScript = new LifeStealSkill();
		else if (skillNumber == 2)
			skillScript = new DoubleClawSkill();
		else if (skillNumber == 3)
			skillScript = new ParalyzeSkill();
		else if (skillNumber == 9)
			skillScript = new RocketStrikeSkill();
		else if (skillNumber == 10)
			skillScript = new LoseControlSkill();
		else if (skillNumber == 28)
			skillScript = new OverdriveSkill();
		else if (skillNumber == 29)
			skillScript = new JumpShotCannonSkill();
		else if (skillNumber == 30)
			skillScript = new KnockbackCannonSkill();
		else {
			skillScript = new SpecifiedSkill();
			Debug.LogError("Set skill number or this is dummy "+skillNumber);
		}
		// Numbers past the end of Common.skillNames get the name "Noname".
		if (skillNumber < Common.skillNames.Length)
			skillName = Common.skillNames[skillNumber];
		else 
			skillName = "Noname";
		// parent is set before Awake so that Awake can already reach this Skill and its owner.
		skillScript.parent = this;
		skillScript.Awake();
		//here we  caching the references
		roundImagePath = "Textures/UI/SkillIcons/r" + string.Format("{0:000}",skillNumber);
		// {0:000} pads the number to three digits. Skill 9 loads r009, s009, g009 and gs009 under
		// the same folder.
		roundImage = Resources.Load (roundImagePath) as Texture;
        squareImagePath = "Textures/UI/SkillIcons/s" + string.Format("{0:000}", skillNumber);
		squareImage = Resources.Load (squareImagePath) as Texture;
		graySquareImagePath = "Textures/UI/SkillIcons/g" + string.Format("{0:000}",skillNumber);
		graySquareImage = Resources.Load (graySquareImagePath) as Texture;
		grayRoundImagePath = "Textures/UI/SkillIcons/gs" + string.Format("{0:000}",skillNumber);
		grayRoundImage = Resources.Load (grayRoundImagePath) as Texture;
        // Runs last, because the check needs skillScript to exist and to have been set up by
        // Awake.
        UpdateCanBeActivatedStatus();
	}
	public void _Update(float _deltaTime) {
		// Duration is lowered on every call, whatever the skill type. The test reads Duration,
		// stance bonus included, so the skill is disabled once base plus bonus reaches zero.
		skillScript._Update(_deltaTime);
		duration -= _deltaTime;
		if (Duration <= 0) {
			OnDisabled();
		}
    }
    public void OnGUI() {
		skillScript.OnGUI();
    }
	
	public void ReduceCooldown(float amount) {
		// Only a running cooldown is reduced, and it may overshoot. 5 minus 8 leaves -3, which
		// still counts as cooled down.
		if (CurrentCoolDown > 0){
			CurrentCoolDown -= amount;
		}
	}
	
	public bool IsCoolingDown() {
		return (CurrentCoolDown <= 0) ? false : true;
    }
	
	public bool IsTogglingOn() {
		// True only for a stance that OnCast has put into the performing state and OnDisabled has
		// not yet cleared.
		if (Type == ActivateType.Stance && IsPerforming)
			return true;
		return false;
	}

	public string StatString(){
		return skillScript.StatString();
	}
    public string StatStringNextLevel(){
		return skillScript.StatStringNextLevel();
	}
	
	public IEnumerator IEOnHitEffect(CharacterScript enemy, float delay){
		// Needs to be started as a coroutine by a MonoBehaviour. It waits the delay in scaled game
		// time, then applies the hit.
		yield return new WaitForSeconds(delay);
		OnHitEffect(enemy);
	}
	
	public void OnHitEffect(CharacterScript enemy) {
		// LastAttacker is set before the effect runs, so anything the effect triggers can see who
		// hit.
		enemy.LastAttacker = this.source;
		skillScript.OnHitEffect(enemy);
		source.OnSkillHitEnemy(this);
		// Each of the owner's active passives is told of the hit with a damage of 0.
		for (int i = 0; i < source.CurrentPassives.Count; i++){
			source.CurrentPassives[i].OnOtherSkillHitTarget(enemy, 0, this);
		}
	}
	
	public void OnInvoked(){
		skillScript.OnInvoked();
	}
	public void OnInvokedWithTargetPosition(Vector3 position){
		// Setting up the variables
		isPickedTargetLocation =true;
		
		pickedCoor = position;
		skillScript.OnInvokedWithTargetPosition(position);
   		// The cooldown starts as soon as a location is chosen. For non-stance skills OnCast sets
   		// it again with the same formula.
   		CurrentCoolDown = CoolDown* (100 - source.FinalCooldownReduction)/100;
	}
	public void OnInvokedWithTargetPosition(Vector3 position, float holdDuration){
		// Stored before forwarding, so the behaviour object can read how long the input was held.
		chargeDuration = holdDuration;
		OnInvokedWithTargetPosition(position);
	}
	public List<Vector2> GetTargetableCoors(){
		return skillScript.GetTargetableCoors();
	}
	
	
	public void OnPickedTargetLocation(Vector2 pickedCoor){
		skillScript.OnPickTargetLocation(pickedCoor);
	}
	public void OnPickedTargetUnit(CharacterScript pickedUnit){
		skillScript.OnPickTargetUnit(pickedUnit);
	}
	public bool IsTargetInRange(){
		//Pre-picked target
		if (PickedTarget != null || pickedCoor != Vector2.zero) {
			return skillScript.IsTargetInRange();
		}
		return false;
	}
	public void OnCancel(){
		skillScript.OnCancel();
	}
	//Cast skill, further turn into stance if needed
	public void OnCast(){
		// The caster turns only when a coordinate was picked.
		if (pickedCoor!= Vector2.zero){
			Debug.Log(pickedCoor);
			this.RotateToRightDirection();
		}
		skillScript.OnCast();
		// Skills that last beyond the cast join the owner's performing list, and OnDisabled later
		// removes them. Anything else ends here, so the owner's acting skill is cleared at once.
		if (hasOnHitAfterCast || Type == ActivateType.Stance || Type == ActivateType.Passive || IsStillPerformingAfterCast()){
			source.PerformingSkill.Add(this);
			_isPerforming =true;
		}
		else {
			source.ActingSkill = null;
		}
		if (Type == ActivateType.Stance){
			// The old stance's OnDisabled clears CurrentStance and ActingSkill and starts its
			// cooldown, and only then does this skill become the stance.
			if (source.CurrentStance != null){
				source.CurrentStance.OnDisabled();
			}
			source.CurrentStance = this;
		}
		//if skill type is passive, add to current passive list
		if (Type == ActivateType.Passive) {
			source.CurrentPassives.Add(this);
		}
		// pickedCoor is left as it was. Only the flag is reset, so the next use asks for a
		// location again.
		isPickedTargetLocation =false;
		// A stance's cooldown starts when it ends, in OnDisabled, not when it is cast.
		if (Type != ActivateType.Stance)
   			CurrentCoolDown = CoolDown* (100 - source.FinalCooldownReduction)/100;
	}
	void RotateToRightDirection(){
		skillScript.RotateToRightDirection();
	}
	public void OnOtherEndTurn(CharacterScript endingUnit){
		skillScript.OnOtherEndTurn(endingUnit);
	}
	public void OnDisabled(){
		// Undoes what OnCast registered on the owner. Removing from a list that lacks this skill
		// does nothing.
		skillScript.OnDisabled();
		_isPerforming = false;
		//remove from performing list
		source.PerformingSkill.Remove(this);
		//if skill type is passive, remove from current passive list
		if (Type == ActivateType.Passive) {
			source.CurrentPassives.Remove(this);
		}
		//instaneous type does not need this
		if (Type == ActivateType.Stance) {
			source.CurrentStance = null;
		}
		//Clear current use skill if that is out of touch
		source.ActingSkill = null;
		//start the cooldown
		if (Type == ActivateType.Stance)
   			CurrentCoolDown = CoolDown* (100 - source.FinalCooldownReduction)/100;
	}
	public void OnOtherSkillHitTarget(CharacterScript hittedTarget, int _damage, Skill callerSkill){
		// Forwarded under the name OnTargetHit.
		skillScript.OnTargetHit(hittedTarget,_damage, callerSkill);
	}
	public bool OnAllyTakingHit(CharacterScript takenHitCharacter, Vector2 attackerCoor){
		return  skillScript.OnAllyTakingHit(takenHitCharacter, attackerCoor);
	}
	public void OnHPChange(float amount){
		skillScript.OnHPChange(amount);
	}
	public void OnTakingDamage(int amount){
		skillScript.OnTakingDamage(amount);
	}
	public void OnComboGain(int amount){
		skillScript.OnComboGain(amount);
	}
	public void OnCastingOtherSkill(Skill castingSkill){
		skillScript.OnCastingOtherSkill(castingSkill);
	}
	public void OnPerformingCombatAction(){
		skillScript.OnPerformingCombatAction();
	}
	public bool IsStillPerformingAfterCast(){
		return skillScript.IsStillPerformingAfterCast();
	}
	public bool CanBeLeveledUp(){
		return skillScript.CanBeLearned();
	}
    /// <summary>
    /// Cached result of UpdateCanBeActivatedStatus. It is false until that method first succeeds.
    /// </summary>
    bool canBeActivatedTemp = false;
    public bool CanBeActivated(){
        return canBeActivatedTemp ;
	}
	public string CantBeActivatedReason(){
        return cantActivateReason;
	}
    /// <summary>
    /// The result is cached in canBeActivatedTemp and cantActivateReason, so callers only see
    /// changes after this runs again (on set-up, level up and coordinate change). Checks run in
    /// priority order and the first failure wins. No unit, death and a skill number of 0 or below
    /// fail with an empty reason.
    /// </summary>
    public void UpdateCanBeActivatedStatus() {
        // Cleared first, so a success or a silent failure leaves no stale reason behind.
        cantActivateReason = string.Empty;
        if (source == null || source.IsDied || source.IsDying) {
            canBeActivatedTemp = false;
            return;
        }
        if (skillNumber <= 0) {
            canBeActivatedTemp = false;
            return;
        }
        if (!source.CanUseSkill()) {
            canBeActivatedTemp = false;
            cantActivateReason = "This unit has been silent or stunned or lost control";
            return;
        }
        if (Level == 0) {
            canBeActivatedTemp = false;
            cantActivateReason = "This unit has not learnt this skill yet";

            return;
        }
        bool isCooledDown = (CurrentCoolDown <= 0f);
        // A behaviour object that ignores cooldowns lets the skill be used while CurrentCoolDown
        // is still positive.
        if (!isCooledDown && !IsIgnoreCooldown()) {
            cantActivateReason = "Skill is cooling down";
            canBeActivatedTemp = false;
            return;
        }
        // Heat equal to the maximum already blocks every skill.
        if (source.CurrentHeat >= source.MaxHeat) {
            cantActivateReason = "This unit is too hot to perform any skill";
            canBeActivatedTemp = false;
            return;
        }
        if (!skillScript.CanBeActivated()) {
            canBeActivatedTemp = false;
            string scriptReason = skillScript.CantBeActivateReason();
            // A generic reason is given when the behaviour object explains nothing.
            if (string.IsNullOrEmpty(scriptReason))
                cantActivateReason = "There is no suitable target";
            else
                cantActivateReason = scriptReason;
            return;
        }
        canBeActivatedTemp = true;
        return;
	}
	public bool CanBeDeactivated(){
		return skillScript.CanBeDeactivated();
	}
	public void ResetCooldown(){
		CurrentCoolDown = 0;
	}
	public bool IsIgnoreCooldown() {
		return skillScript.IsIgnoreCooldown();
	}
	public virtual bool RequireTargetEnemy() {
		// Forwards to RequireTargetUnit.
		return skillScript.RequireTargetUnit();
    }
    public bool RequireTargetLocation() {
		if (isPickedTargetLocation)
			return false;
		return skillScript.RequireTargetLocation();
    }
    public bool RequireOptionPick() {
        // Asks for an option only while none is picked and more than one exists.
        if (IsOptionPicked)
            return false;
		return (NumberOfOption > 1);
    }
	
	public int DamageAmount(CharacterScript victim){
		// Bonuses are percentages applied one after another. Base 100 with a stance type bonus of
		// 20 and a skill bonus of 10 gives 120, then 132. A passive bonus of 50 raises that to
		// 198.
		float normalDamage = skillScript.DamageAmount();
		if (source.CurrentStance != null){
			normalDamage *= (100 + source.CurrentStance.EnhanceDamageForType(Type))/100;
			normalDamage *= (100 + source.CurrentStance.EnhanceDamageForSkill(skillNumber))/100;
		}
		if (source.CurrentPassives.Count > 0){
			foreach (Skill passive in source.CurrentPassives){
				normalDamage *=(100 + passive.EnhanceDamageForType(Type))/100;
			}
		}
		if (victim != null){
			bool isCritted = false;
			// The value is truncated to int before the owner's damage calculation. Without a
			// victim, the raw scaled value is returned truncated.
			normalDamage = source.CalculateSendingDamage(victim, ref isCritted, (int)normalDamage, false, _damageType);
		}
		return (int)normalDamage;
	}
	public float EnhanceDamageForType(ActivateType skillType){
		return skillScript.EnhanceDamageForType(skillType);
	}
	public float EnhanceDamageForSkill(int actingSkill){
		return skillScript.EnhanceDamageForSkill(actingSkill);
	}
	public float EnhanceDurationForType(ActivateType skillType){
		return skillScript.EnhanceDurationForType(skillType);
	}
	/// <summary>
	/// The unit argument is not used. Only the level cap decides.
	/// </summary>
	public bool IsSkillLearnable(CharacterScript unit){
        if (!IsNotSkillMaxLevel()) return false;
		return true;
	}
	public bool IsNotSkillMaxLevel(){
		return (Level < MaxLevel)? true: false;
	}
	public void LevelUp(){
		// Does not check MaxLevel itself. The status is refreshed because level 0 blocks use.
		level ++;
		skillScript.OnLevelUp();
        UpdateCanBeActivatedStatus();
	}
	public void OnUnitPreparingToMove(){
		skillScript.OnUnitPreparingToMove();
	}
	public void OnStartMoving(){
		skillScript.OnStartMoving();
	}
	public void OnUnitChangeCoor(){
        // The status is refreshed before the behaviour object reacts to the move.
        UpdateCanBeActivatedStatus();
        skillScript.OnUnitChangeCoor();
	}
	public void OnOtherUnitChangeCoor(CharacterScript unit){
		skillScript.OnOtherUnitChangeCoor(unit);
	}
	public void OnUnitDie(){
		skillScript.OnUnitDie();
	}
	public void OnOtherUnitDie(CharacterScript otherUnit){
		skillScript.OnOtherUnitDie(otherUnit);
	}
	public int AIScore(){
		return skillScript.AIScore();
	}
	public int HarassScore(CharacterScript mostImportantUnit){
		// Returns 0 when harassing is not allowed, and negative scores from the behaviour object
		// are raised to 0.
		if (CanHarras(mostImportantUnit) == false)
			return 0;
		return Mathf.Max(0,skillScript.HarassScore(mostImportantUnit));
	}
	public Vector2 AIGetHarrasBestSpot(CharacterScript mostImportantUnit, out int situationalScore){
        return skillScript.AIGetHarrasBestSpot(mostImportantUnit, out situationalScore);
	}
    /// <summary>
    /// Only stored here. Nothing in this class reads it.
    /// </summary>
    public CharacterScript _mostImportantUnit;
    public void AISetImportantUnit(CharacterScript mostImportantUnit){
        _mostImportantUnit = mostImportantUnit;
	}
	public Vector2 AIFindBestTargetCoor(){
		return skillScript.AIFindBestTargetCoor();
	}
	public CharacterScript AIFindBestTargetUnit(){
		return skillScript.AIFindBestTargetUnit();
	}
	public bool CanHarras(CharacterScript targetUnit){
		// Repeats the cooldown, heat and unit checks of UpdateCanBeActivatedStatus without using
		// the cache. Buff skills never harass, and level, death and skill number are not checked.
		if (Type == ActivateType.Buff)
			return false;
		if (!source.CanUseSkill()) return false;
        bool isCooledDown = (CurrentCoolDown <= 0f);
        if (!isCooledDown && !IsIgnoreCooldown())
            return false;
        if (source.CurrentHeat >= source.MaxHeat)
            return false;   
		if (skillScript.CanHarras(targetUnit) == false)
			return false;
		return true;
	}
	public void AIChooseOption(){
		skillScript.AIChooseOption();
	}
	public int BuffScore(){
		return skillScript.BuffScore();
	}
	public int LearnChance(){
        // Three failed attempts and a base chance of 20 give 50.
        return 10 * LearnAttempFailed + skillScript.LearnChance();
	}
	#endregion
	#region Reference
	/// <summary>
	/// Reason text filled by UpdateCanBeActivatedStatus and returned by CantBeActivatedReason.
	/// </summary>
	string cantActivateReason = string.Empty;
	#endregion
}
