/// <summary>
/// Holds one battle unit's stats, skills, ailments, chips and AI, and advances them each frame
/// through Update. Most stats are a base value plus a skill modifier plus an item modifier, and the
/// Final* properties combine them for combat, movement and level-up code. Update runs cooldowns,
/// skills, ailments and chips, then a detection state machine that picks, approaches and attacks
/// enemies, plus periodic skill checks and per-second heat and HP ticks. Attacks run as coroutines
/// on characterObject, dealing damage through OnTargetHit, the victim's OnTakingHit and
/// InflictDamage, which can lead to Die, revival, experience and level-ups.
/// </summary>
public class CharacterScript {
    public string ID = string.Empty;
    public CharacterObject characterObject;
    /// <summary>
    /// Per-character behaviour chosen by SetCharacter from characterNumber; attack animation,
    /// projectiles and damage hooks are delegated to it.
    /// </summary>
    protected SpecificCharacter specifiedScript;
    public int characterNumber;
    private string _characterName;
    public bool isAbsoluteInvisible;
    public bool isInvisible;
    public bool isCritted;
    private bool isDying;
    private bool isDied;

    /// <summary>
    /// Seconds since this unit last attacked or was hit; _Attack and OnTakingHit reset it, and
    /// Update starts out-of-battle regeneration once it reaches isOutsideOfBattleDetermine.
    /// </summary>
    private float timeSinceLastBattle;
    /// <summary>
    /// Threshold in seconds, 3 by default, that timeSinceLastBattle must reach before
    /// FinalHealthRegenOutside applies.
    /// </summary>
    private float isOutsideOfBattleDetermine = 3.0f;

    public CharacterScript ownerUnit;                 // some unit can be created by other units -> ownerUnit is the parent of these created units
    public CharacterScript _lastAttacker;             // this var store the last (unit|char) that hit this (unit|char), 
                                                    // that unit can gain EXP when this (unit|char) is dying.
    private int _defeatedEnemiesCount;

    private int unlockedStats = 2;

    #region Attack
    private float _modifierAttackDamage;
    private float _modifierItemAttackDamage;
    protected int _attackDamage;                      // The stats that used for calculating damage when perform attack or use skill that deal dmg
    private float adGrowthRate;

    private int baseAttackDamage;
    /// <summary>
    /// Keeps the fractional part of damage growth between level-ups, so fractional per-level gains
    /// add up over several levels; see RandomizeStatGain.
    /// </summary>
    private float _lastDamageGrowth;
    private int _modifierRange;
    private int _lastRangeGrowth;
    protected int _range = 1;
    protected RANGETYPE _rangeType = RANGETYPE.INSTANT;
    private int _swiftAngle;

    protected ActivateType _normalAttackType;
    private float _modifierSpeed;
    private float _modifierItemSpeed;
    protected float _Speed = 1f;
    private float _lastSpeedGrowth;
    /// <summary>
    /// Counts down in UpdateCooldown; the AI attacks only once it is at or below zero.
    /// </summary>
    private float _attackCooldown;                    // = value of 1 / Speed
    /// <summary>
    /// Multiplier on the cooldown set by StartCooldown: 1 normally, 2 while splash attack is
    /// active.
    /// </summary>
    private float _percentCountdown = 1;
    private float _modifierCritChance;
    private float _modifierItemCritChance;
    protected float _critChance;                      // 0% to 100%---chance to deal critical damage
    private float _modifierCritRate;                  // crit dmg x FinalCritRate when trigger
    private float _modifierItemCritRate;
    protected float _critRate = 2.0f;                // normal: *1 / crit: *2
    private float _modifierKnockBack;
    private float _modifierItemKnockBack;
    private int _lastKnockBackGrowth;
    protected float _knockBack;                       // chance to trigger knock back target when hit with normal attack
    #endregion

    #region Durability
    private float _lastArmorGrowth;
    private float _modifierArmor;
    private float _modifierItemArmor;
    protected float _armor;
    private int _modifierMaxHP;
    private float _modifierItemMaxHP;
    protected int _currentHealth;
    protected int _maxHealth = 10;
    private int _lastHpGrowth;
    /// <summary>
    /// HP growth rate of the previous tier; LevelUpWithoutSave adds it to the current rate on every
    /// fifth level from 15.
    /// </summary>
    private float prevTierHPGain;
    private float hpGrowthRate;
    private float hpGrowthRateMid;
    private float hpGrowthRateHigh;
    private int baseHP = 100;
    private int _modifierDurability;
    private int _modifierItemDurability;
    protected int _Durability = 1;
    /// <summary>
    /// Snapshot of FinalDurability taken at the end of SetCharacter; later durability modifier
    /// changes do not update it.
    /// </summary>
    private int _maxDurability;
    private float _modifierHealthRegen;
    private float _modifierItemHealthRegen;
    private int _lastHPRegenGrowth;
    protected float _healthRegen;
    /// <summary>
    /// Fractional HP regeneration carried between ticks, so rates below one point per tick still
    /// heal whole points over time.
    /// </summary>
    private float currentRegenAmount;
    private float _modifierHealthRegenOutside;
    private float _modifierItemHealthRegenOutside;
    private int _lastHPRegenOutsiteGrowth;
    protected float _HealthRegenOutside;
    private int _modifierProtectionField;
    protected int _shield;
    protected int _damageTaken;
    /// <summary>
    /// Damage most recently absorbed by a blocking ailment in OnTakingHit; each block overwrites it
    /// rather than adding to it.
    /// </summary>
    private float blockedDamage;
    private float _modifierDodgeChance;
    private float _dodgeChange;
    private float _modifierBlockChance;
    private float _modifierItemBlockChance;
    private float _blockChance;
    private int _modifierBlockDamage;
    private int _modifierItemBlockDamage;
    private int _blockDamage;
    /// <summary>
    /// Experience awarded to the killer through OnKilledAnEnemy; SetCharacter sets it to 10 before
    /// the specific script's Init runs.
    /// </summary>
    private int expValue;
    private float _lastMovementGrowth;
    private float _modifierMovement;
    private float _modifierItemMovement;
    private bool _isFlyingUnit;
    protected float _movement = 10f;
    #endregion

    #region Active
    protected int _lifeSteal;
    private int _modifierLifeSteal;
    private int _modifierItemLifeSteal;
    private int _lastLifeStealGrowth;
    protected int _bash;
    private int _modifierBash;
    private int _modifierItemBash;
    private int _lastBashGrowth;
    protected float _currentHeat;
    private float _modifierMaxHeat;
    private float _modifierItemMaxHeat;
    protected float _maxHeat = 100;
    private float _modifierItemHeatReduction;
    private float _modifierHeatReduction;
    protected float _heatReduction = 2;
    private float _modifierItemHeatReductionInCombat;
    private float _modifierHeatReductionInCombat;
    protected float _heatReductionInCombat = 2;
    private float _modifierCooldownReduction;
    private float _modifierItemCooldownReduction;

    /// <summary>
    /// Skill numbers this character may learn; SetCharacter builds a Skill for each one GameModel
    /// allows and loads icons for the first three.
    /// </summary>
    private int[] _learnableSkills = new int[3];
    /// <summary>
    /// Icon caches shared by all characters, 46 slots each, indexed by skill number and filled on
    /// first use.
    /// </summary>
    private static UnityEngine.Texture[] skillImagesPool;
    private static UnityEngine.Texture[] skillGrayImagesPool;
    private UnityEngine.Texture[] _learnableSkillImage;
    private UnityEngine.Texture[] _learnableSkillGrayImage;
    private System.Collections.Generic.List<Skill> _learnedSkill = new System.Collections.Generic.List<Skill>();
    private Skill _actingSkill;                       // Skill that this character is activing
    private System.Collections.Generic.List<Skill> _performingSkill = new System.Collections.Generic.List<Skill>();

    private Skill _currentStance;
    private System.Collections.Generic.List<Skill> _currentPassives = new System.Collections.Generic.List<Skill>();

    public bool isMirrorImage;
    public CharacterScript realCharacter;
    public System.Collections.Generic.List<CharacterScript> imageCharacters = new System.Collections.Generic.List<CharacterScript>();
    /// <summary>
    /// Seconds between AI skill checks in Update; SetCharacter randomises the starting phase so
    /// units do not all check on the same frame.
    /// </summary>
    private float checkUseSkillInterval = 10.0f;
    private float timeSinceLastCheckUseSkill;

    /// <summary>
    /// Length of one time point in seconds; each elapsed point ticks heat reduction, HP
    /// regeneration and the chips' OnTurnEnd.
    /// </summary>
    private float timePointInterval = 1f;
    private float timeSinceLastTimePointTick;
    #endregion

    #region AI

    private bool isAutoAttacking;

    private CharacterState currentState = CharacterState.Idling;

    /// <summary>
    /// While positive, Update counts it down instead of running PerformState, then activates
    /// timedState when it reaches zero.
    /// </summary>
    private float _countdownToStateActivate;
    private float timeUnderState;

    private float updateIdleInterval = 1.0f;
    private float timeSinceLastUpdateIdle;

    private float updateMoveAttackPathInterval = 1.0f;
    private float timeSinceLastUpdateMoveAttackPath;
    /// <summary>
    /// Minimum seconds between AI attack decisions, and between an attack and the next decision.
    /// </summary>
    private float pickNewActionInterval = 0.1f;
    private float timeSinceLastPickAction;

    private float timeSinceLastAttack;
    private bool isPerformingAttackAction;

    /// <summary>
    /// State to activate when CountdownToStateActivate expires; StopMoving copies stateAfterMove
    /// into it.
    /// </summary>
    private CharacterState timedState;
    /// <summary>
    /// State entered when movement stops; StopMoving(state) sets it, and activating MovingToAttack
    /// or LostControl presets it.
    /// </summary>
    public CharacterState stateAfterMove;

    /// <summary>
    /// Whether attackableList was non-empty at the last detection pass; a change from true to false
    /// sends the unit back to Idling.
    /// </summary>
    private bool isAttackableCharacterDetected;
    private System.Collections.Generic.List<CharacterScript> attackableList = new System.Collections.Generic.List<CharacterScript>();
    private CharacterScript chosenTargetEnemy;
    #endregion



    private int level = 1;
    private int _skillPoints = 1;
    /// <summary>
    /// Experience is never reset, so these two hold cumulative totals: the threshold passed to
    /// enter the current level and the one for the next level.
    /// </summary>
    private int lastEXPToLevelUp;
    private int expToLevelUp;
    private int experience;
    private bool canGetEXP = true;
    public System.Collections.Generic.List<Ailment> ailmentList = new System.Collections.Generic.List<Ailment>();
    private Skill lastPerformedSkil;
    private System.Collections.Generic.List<Chip> chipList = new System.Collections.Generic.List<Chip>();
    private System.Collections.Generic.List<ChipNameEnum> effectActiveList = new System.Collections.Generic.List<ChipNameEnum>();
    /// <summary>
    /// One flag per chip number, set once a chip of that number has been made leader on this unit;
    /// chip numbers must be below 50.
    /// </summary>
    private bool[] hasAssignedLeaderchips = new bool[50];
    public MoveSoundType moveSoundType = MoveSoundType.SingleStep;

    /// <summary>
    /// Seconds spent in the Attacking state since TryToAttack last started an attack.
    /// </summary>
    public float outOfAttackRangeDuration;

    private UnityEngine.Vector2 _currentCoor;
    public MinionInfo minionInfo;

    #region non Cha vars
    private bool _isSplashDamage;
    #endregion non Cha vars

    /// <summary>
    /// Leaves the unit unconfigured: SetCharacter is not called, so specifiedScript, stats and
    /// skills keep their field defaults.
    /// </summary>
    public CharacterScript() {

    }
    public CharacterScript(int number, int _ownerSide) {
        characterNumber = number;
        SetCharacter(_ownerSide);
    }
    /// <summary>
    /// characterObject is assigned before SetCharacter because OwnerSide, animation speed and
    /// coordinate setup there all read it.
    /// </summary>
    public CharacterScript(int number, int _ownerSide, CharacterObject _charObj) {
        characterObject = _charObj;
        characterNumber = number;
        minionInfo = _charObj.minionInfo;
        SetCharacter(_ownerSide);
    }

    #region Properties
    public string CharacterName {
        get {
            return _characterName;
        }
        set {
            _characterName = value;
        }
    }

    /// <summary>
    /// Side is read from the scene object, not stored here; CheckAttackable treats
    /// GameModel.Units[1 - OwnerSide] as enemies, and side 2 gets its own script table in
    /// SetCharacter.
    /// </summary>
    public int OwnerSide {
        get { return characterObject.ownerSide; }
    }
    public bool IsDying {
        get { return isDying; }
        set { isDying = value; }
    }

    public bool IsDied {
        get { return isDied; }
        set { isDied = value; }
    }

    public CharacterScript LastAttacker {
        get { return _lastAttacker; }
        set { _lastAttacker = value; }
    }

    public int DefeatedEnemiesCount {
        get { return _defeatedEnemiesCount; }
        set { _defeatedEnemiesCount = value; }
    }
    public int UnlockedStats {
        get { return unlockedStats; }
        set { unlockedStats = value; }
    }
    public float ModifierAttackDamage {
        get { return _modifierAttackDamage; }
        set { _modifierAttackDamage = value; }
    }
    public float ModifierItemAttackDamage {
        get { return _modifierItemAttackDamage; }
        set { _modifierItemAttackDamage = value; }
    }
    /// <summary>
    /// Adds base and both modifiers and floors the result; with splash damage the sum is first cut
    /// to 75 percent, so 40 becomes 30 and 41 becomes FloorToInt(30.75) = 30.
    /// </summary>
    public int FinalAttackDamage {
        get {
            if(!IsSplashDamage) {
                return UnityEngine.Mathf.FloorToInt(AttackDamage + _modifierAttackDamage + _modifierItemAttackDamage);
            }
            return UnityEngine.Mathf.FloorToInt((75 * (AttackDamage + _modifierAttackDamage + _modifierItemAttackDamage) / 100f));
        }
    }
    public int AttackDamage {
        get { return _attackDamage; }
        set {
            _attackDamage = value;
            UnityEngine.Debug.Log("Set attack damae: " + _attackDamage);
        }
    }
    public float AttackDamageGainPerLevel {
        get { return adGrowthRate; }
        set { adGrowthRate = value; }
    }
    public int BaseAttackDamage {
        get { return baseAttackDamage; }
        set { baseAttackDamage = value; }
    }
    public float LastDamageGrowth {
        get { return _lastDamageGrowth; }
        set { _lastDamageGrowth = value; }
    }
    public int ModifierRange {
        get { return _modifierRange; }
        set { _modifierRange = value; }
    }
    public int LastRangeGrowth {
        get { return _lastRangeGrowth; }
        set { _lastRangeGrowth = value; }
    }
    /// <summary>
    /// Whole-number range in world units; IsTargetInRange adds a 0.5 tolerance on top.
    /// </summary>
    public int FinalRange {
        get { return Range + _modifierRange; }
    }
    public int Range {
        get { return _range; }
        set { _range = value; }
    }
    public RANGETYPE RangeType {
        get { return _rangeType; }
        set { _rangeType = value; }
    }
    public int SwiftAngle {
        get { return _swiftAngle; }
        set { _swiftAngle = value; }
    }
    public ActivateType NormalAttackType {
        get { return _normalAttackType; }
        set { _normalAttackType = value; }
    }
    /// <summary>
    /// The setter pushes the new FinalSpeed to the attack animation so playback follows attack
    /// speed; writes to Speed itself do not do this.
    /// </summary>
    public float ModifierSpeed {
        get { return _modifierSpeed; }
        set {
            _modifierSpeed = value;
            if(characterObject != null) {
                characterObject.SetAnimationSpeed(AnimationEnum.attack, FinalSpeed);
            }
        }
    }
    public float ModifierItemSpeed {
        get { return _modifierItemSpeed; }
        set {
            _modifierItemSpeed = value;
            if(characterObject != null) {
                characterObject.SetAnimationSpeed(AnimationEnum.attack, FinalSpeed);
            }
        }
    }
    /// <summary>
    /// Attacks per second; StartCooldown divides by it, so it has to stay above zero. Speed 1 with
    /// +0.25 from modifiers gives a 0.8 second cooldown.
    /// </summary>
    public float FinalSpeed {
        get { return Speed + _modifierSpeed + _modifierItemSpeed; }
    }
    public float Speed {
        get { return _Speed; }
        set { _Speed = value; }
    }
    public float LastSpeedGrowth {
        get { return _lastSpeedGrowth; }
        set { _lastSpeedGrowth = value; }
    }
    public float AttackCooldown {
        get { return _attackCooldown; }
        set { _attackCooldown = value; }
    }
    public float PercentCountdown {
        get { return _percentCountdown; }
        set { _percentCountdown = value; }
    }
    public float ModifierCritChance {
        get { return _modifierCritChance; }
        set { _modifierCritChance = value; }
    }
    public float ModifierItemCritChance {
        get { return _modifierItemCritChance; }
        set { _modifierItemCritChance = value; }
    }
    /// <summary>
    /// Percent chance compared against Random.Range(0, 100) in CalculateSendingDamage; 100 or more
    /// crits every time.
    /// </summary>
    public float FinalCritChance {
        get { return CritChance + _modifierCritChance + _modifierItemCritChance; }
    }
    public float CritChance {
        get { return _critChance; }
        set { _critChance = value; }
    }
    public float ModifierCritRate {
        get { return _modifierCritRate; }
        set { _modifierCritRate = value; }
    }
    public float ModifierItemCritRate {
        get { return _modifierItemCritRate; }
        set { _modifierItemCritRate = value; }
    }
    /// <summary>
    /// Damage multiplier on a crit; the default base of 2 doubles damage before armor.
    /// </summary>
    public float FinalCritRate {
        get { return CritRate + _modifierCritRate + _modifierItemCritRate; }
    }
    public float CritRate {
        get { return _critRate; }
        set { _critRate = value; }
    }
    public float ModifierKnockBack {
        get { return _modifierKnockBack; }
        set { _modifierKnockBack = value; }
    }
    public float ModifierItemKnockBack {
        get { return _modifierItemKnockBack; }
        set { _modifierItemKnockBack = value; }
    }
    public int LastKnockBackGrowth {
        get { return _lastKnockBackGrowth; }
        set { _lastKnockBackGrowth = value; }
    }
    /// <summary>
    /// Percent chance to push the target in OnTargetHit; values over 100 also lengthen the push, so
    /// 150 pushes 1.5 units.
    /// </summary>
    public float FinalKnockBack {
        get { return KnockBack + _modifierKnockBack + _modifierItemKnockBack; }
    }
    public float KnockBack {
        get { return _knockBack; }
        set { _knockBack = value; }
    }
    public float LastArmorGrowth {
        get { return _lastArmorGrowth; }
        set { _lastArmorGrowth = value; }
    }
    public float ModifierArmor {
        get { return _modifierArmor; }
        set { _modifierArmor = value; }
    }
    public float ModifierItemArmor {
        get { return _modifierItemArmor; }
        set { _modifierItemArmor = value; }
    }
    /// <summary>
    /// CalculateSendingDamage scales damage by 100 / (100 + armor): 25 armor leaves 80 percent, 100
    /// armor leaves 50 percent.
    /// </summary>
    public float FinalArmor {
        get { return Armor + _modifierArmor + _modifierItemArmor; }
    }
    public float Armor {
        get { return _armor; }
        set { _armor = value; }
    }
    /// <summary>
    /// Level-up HP growth goes through this setter, so each HP gain also heals by the same amount.
    /// </summary>
    public int ModifierMaxHP {
        get { return _modifierMaxHP; }
        set {
            // This difference is new minus old, so it is positive when the modifier grows. A
            // growing modifier heals by the difference; a shrinking one only clamps health to
            // FinalMaxHP, which is read after the new value is stored.
            int increasedHPAmount = value - _modifierMaxHP;
            _modifierMaxHP = value;
            if(increasedHPAmount > 0) {
                _Heal(increasedHPAmount);
            } else {
                _currentHealth = UnityEngine.Mathf.Min(_currentHealth, FinalMaxHP);
            }
        }
    }
    public float ModifierItemMaxHP {
        get { return _modifierItemMaxHP; }
        set { _modifierItemMaxHP = value; }
    }
    /// <summary>
    /// The float item modifier can make the sum fractional and the cast truncates it: 100 + 10 +
    /// 2.7 gives 112.
    /// </summary>
    public int FinalMaxHP {
        get { return (int)(MaxHealth + _modifierMaxHP + _modifierItemMaxHP); }
    }
    public int CurrentHealth {
        get { return _currentHealth; }
        set {
            _currentHealth = value;
        }
    }
    public int MaxHealth {
        get { return _maxHealth; }
        set { _maxHealth = value; }
    }
    public int LastHpGrowth {
        get { return _lastHpGrowth; }
        set { _lastHpGrowth = value; }
    }
    public float HPGainPerLevel {
        get { return hpGrowthRate; }
        set { hpGrowthRate = value; }
    }
    public float HPGainPerLevelMid {
        get { return hpGrowthRateMid; }
        set { hpGrowthRateMid = value; }
    }
    public float HPGainPerLevelHigh {
        get { return hpGrowthRateHigh; }
        set { hpGrowthRateHigh = value; }
    }
    public int BaseHP {
        get { return baseHP; }
        set { baseHP = value; }
    }
    public int ModifierDurability {
        get { return _modifierDurability; }
        set { _modifierDurability = value; }
    }
    public int ModifierItemDurability {
        get { return _modifierItemDurability; }
        set { _modifierItemDurability = value; }
    }
    /// <summary>
    /// While this is above 1, Die revives the unit instead of removing it.
    /// </summary>
    public int FinalDurability {
        get { return (int)(Durability + _modifierDurability + _modifierItemDurability); }
    }
    public int Durability {
        get { return _Durability; }
        set { _Durability = value; }
    }
    /// <summary>
    /// Read-only; set once at the end of SetCharacter.
    /// </summary>
    public int MaxDurability {
        get { return _maxDurability; }
    }
    public float ModifierHealthRegen {
        get { return _modifierHealthRegen; }
        set { _modifierHealthRegen = value; }
    }
    public float ModifierItemHealthRegen {
        get { return _modifierItemHealthRegen; }
        set { _modifierItemHealthRegen = value; }
    }
    public int LastHPRegenGrowth {
        get { return _lastHPRegenGrowth; }
        set { _lastHPRegenGrowth = value; }
    }
    /// <summary>
    /// HP per time point in battle, fed into the fractional accumulator in RegenerateHP.
    /// </summary>
    public float FinalHealthRegen {
        get { return HealthRegen + _modifierHealthRegen + _modifierItemHealthRegen; }
    }
    public float HealthRegen {
        get { return _healthRegen; }
        set { _healthRegen = value; }
    }
    public float ModifierHealthRegenOutside {
        get { return _modifierHealthRegenOutside; }
        set { _modifierHealthRegenOutside = value; }
    }
    public float ModifierItemHealthRegenOutside {
        get { return _modifierItemHealthRegenOutside; }
        set { _modifierItemHealthRegenOutside = value; }
    }
    public int LastHPRegenOutsiteGrowth {
        get { return _lastHPRegenOutsiteGrowth; }
        set { _lastHPRegenOutsiteGrowth = value; }
    }
    /// <summary>
    /// HP per second out of battle; Update applies it every frame scaled by deltaTime once
    /// timeSinceLastBattle reaches the threshold.
    /// </summary>
    public float FinalHealthRegenOutside {
        get { return HealthRegenOutside + _modifierHealthRegenOutside + _modifierItemHealthRegenOutside; }
    }
    public float HealthRegenOutside {
        get { return _HealthRegenOutside; }
        set { _HealthRegenOutside = value; }
    }

    public int ModifierProtectionField {
        get { return _modifierProtectionField; }
        set { _modifierProtectionField = value; }
    }
    /// <summary>
    /// InflictDamage spends this before health, but it only reduces the protection-field modifier;
    /// the Shield base is not changed there.
    /// </summary>
    public int FinalShield {
        get { return Shield + _modifierProtectionField; }
    }
    public int Shield {
        get { return _shield; }
        set { _shield = value; }
    }

    public int DamageTaken {
        get { return _damageTaken; }
        set { _damageTaken = value; }
    }

    public float BlockedDamage {
        get { return blockedDamage; }
        set { blockedDamage = value; }
    }
    public float ModifierDodgeChance {
        get { return _modifierDodgeChance; }
        set { _modifierDodgeChance = value; }
    }
    /// <summary>
    /// Percent chance per victim, rolled in _Attack, that an attack misses; a blind attacker misses
    /// without this roll.
    /// </summary>
    public float FinalDodgeChance {
        get { return DodgeChance + _modifierDodgeChance; }
    }
    public float DodgeChance {
        get { return _dodgeChange; }
        set { _dodgeChange = value; }
    }

    public float ModifierBlockChance {
        get { return _modifierBlockChance; }
        set { _modifierBlockChance = value; }
    }
    public float ModifierItemBlockChance {
        get { return _modifierItemBlockChance; }
        set { _modifierItemBlockChance = value; }
    }
    /// <summary>
    /// Percent chance rolled per victim in _Attack; a blocked instant or line hit loses a flat
    /// FinalBlockDamage, not a percentage.
    /// </summary>
    public float FinalBlockChance {
        get { return BlockChance + _modifierBlockChance + _modifierItemBlockChance; }
    }
    public float BlockChance {
        get { return _blockChance; }
        set { _blockChance = value; }
    }

    public int ModifierBlockDamage {
        get { return _modifierBlockDamage; }
        set { _modifierBlockDamage = value; }
    }
    public int ModifierItemBlockDamage {
        get { return _modifierItemBlockDamage; }
        set { _modifierItemBlockDamage = value; }
    }

    /// <summary>
    /// Flat amount taken off a blocked hit, never below zero: a 30 damage hit against 12 block
    /// damage leaves 18.
    /// </summary>
    public int FinalBlockDamage {
        get { return _blockDamage + _modifierBlockDamage + _modifierItemBlockDamage; }
    }
    public int BlockDamage {
        get { return _blockDamage; }
        set { _blockDamage = value; }
    }
    public int ExpValue {
        get { return expValue; }
        set { expValue = value; }
    }
    public float LastMovementGrowth {
        get { return _lastMovementGrowth; }
        set { _lastMovementGrowth = value; }
    }
    public float ModifierMovement {
        get { return _modifierMovement; }
        set {
            _modifierMovement = value;
            if(characterObject != null) {
                characterObject.MoveSpeed = FinalMovement;
            }
        }
    }
    /// <summary>
    /// This setter only stores the value; FinalMovement reaches characterObject.MoveSpeed at the
    /// next time-point tick or in OnCast.
    /// </summary>
    public float ModifierItemMovement {
        get { return _modifierItemMovement; }
        set { _modifierItemMovement = value; }
    }
    public float FinalMovement {
        get {
            // movement modifiers can push the stat below zero, which crashes the engine
            // > set min value to 0
            float chipMovement = 0;
            // Chip movement values are summed on every read, so adding or removing a chip changes
            // the result without touching the modifier fields.
            for(int i = 0; i < chipList.Count; i++) {
                chipMovement += chipList[i].GetValueMovement();
            }
            return UnityEngine.Mathf.Max(Movement + ModifierMovement + ModifierItemMovement + chipMovement, 0);
        }
    }
    public float Movement {
        get { return _movement; }
        set {
            _movement = value;
            if(characterObject != null) {
                characterObject.MoveSpeed = FinalMovement;
            }
        }
    }
    public bool IsFlyingUnit {
        get { return _isFlyingUnit; }
        set { _isFlyingUnit = value; }
    }

    public int LifeSteal {
        get { return _lifeSteal; }
        set { _lifeSteal = value; }
    }
    public int ModifierLifeSteal {
        get { return _modifierLifeSteal; }
        set { _modifierLifeSteal = value; }
    }
    public int ModifierItemLifeSteal {
        get { return _modifierItemLifeSteal; }
        set { _modifierItemLifeSteal = value; }
    }
    public int LastLifeStealGrowth {
        get { return _lastLifeStealGrowth; }
        set { _lastLifeStealGrowth = value; }
    }
    /// <summary>
    /// Percent of the hit damage healed in OnTargetHit, in integer math: 80 damage at 25 heals 20.
    /// </summary>
    public int FinalLifeSteal {
        get { return LifeSteal + ModifierLifeSteal + ModifierItemLifeSteal; }
    }
    public int Bash {
        get { return _bash; }
        set { _bash = value; }
    }
    public int ModifierBash {
        get { return _modifierBash; }
        set { _modifierBash = value; }
    }
    public int ModifierItemBash {
        get { return _modifierItemBash; }
        set { _modifierItemBash = value; }
    }
    public int LastBashGrowth {
        get { return _lastBashGrowth; }
        set { _lastBashGrowth = value; }
    }
    /// <summary>
    /// Percent chance that a hit stuns the target with ailment 1 in OnTargetHit.
    /// </summary>
    public int FinalBash {
        get { return Bash + ModifierBash + ModifierItemBash; }
    }
    /// <summary>
    /// The setter notifies the health bar on every write so the heat gauge refreshes; it reads
    /// characterObject, which therefore has to be set.
    /// </summary>
    public float CurrentHeat {
        get { return _currentHeat; }
        set { 
            _currentHeat = value; 
            if(characterObject.healthBarScript != null) {
                characterObject.healthBarScript.OnCharacterChangeHeat();
            }
        }
    }

    public float MaxHeat {
        get { return _maxHeat; }
        set { _maxHeat = value; }
    }

    public float ModifierMaxHeat {
        get { return _modifierMaxHeat; }
        set { _modifierMaxHeat = value; }
    }

    public float ModifierItemMaxHeat {
        get { return _modifierItemMaxHeat; }
        set { _modifierItemMaxHeat = value; }
    }

    public float FinalMaxHeat {
        get { return MaxHeat + _modifierMaxHeat + _modifierItemMaxHeat; }
    }

    public float HeatReduction {
        get { return _heatReduction; }
        set { _heatReduction = value; }
    }

    public float ModifierItemHeatReduction {
        get { return _modifierItemHeatReduction; }
        set { _modifierItemHeatReduction = value; }
    }

    public float ModifierHeatReduction {
        get { return _modifierHeatReduction; }
        set { _modifierHeatReduction = value; }
    }

    /// <summary>
    /// Heat removed per time point by AutoReduceHeat; AddChip adds each chip's heat reduction to
    /// the item modifier.
    /// </summary>
    public float FinalHeatReduction {
        get { return HeatReduction + _modifierItemHeatReduction + _modifierHeatReduction; }
    }

    public float HeatReductionInCombat {
        get { return _heatReductionInCombat; }
        set { _heatReductionInCombat = value; }
    }

    public float ModifierItemHeatReductionInCombat {
        get { return _modifierItemHeatReductionInCombat; }
        set { _modifierItemHeatReductionInCombat = value; }
    }

    public float ModifierHeatReductionInCombat {
        get { return _modifierHeatReductionInCombat; }
        set { _modifierHeatReductionInCombat = value; }
    }

    public float FinalHeatReductionInCombat {
        get { return HeatReductionInCombat + _modifierItemHeatReductionInCombat + _modifierHeatReductionInCombat; }
    }

    public float ModifierCooldownReduction {
        get { return _modifierCooldownReduction; }
        set { _modifierCooldownReduction = value; }
    }

    public float ModifierItemCooldownReduction {
        get { return _modifierItemCooldownReduction; }
        set { _modifierItemCooldownReduction = value; }
    }

    /// <summary>
    /// Has no base term; it is only the sum of the skill and item modifiers.
    /// </summary>
    public float FinalCooldownReduction {
        get { return _modifierCooldownReduction + _modifierItemCooldownReduction; }
    }

    public int[] LearnableSkills {
        get { return _learnableSkills; }
        set { _learnableSkills = value; }
    }

    public UnityEngine.Texture[] LearnableSkillImage {
        get { return _learnableSkillImage; }
        set { _learnableSkillImage = value; }
    }

    public UnityEngine.Texture[] LearnableSkillGrayImage {
        get { return _learnableSkillGrayImage; }
        set { _learnableSkillGrayImage = value; }
    }

    public System.Collections.Generic.List<Skill> LearnedSkills {
        get { return _learnedSkill; }
        set { _learnedSkill = value; }
    }

    public System.Collections.Generic.List<Skill> PerformingSkill {
        get { return _performingSkill; }
        set { _performingSkill = value; }
    }

    public Skill ActingSkill {
        get { return _actingSkill; }
        set { _actingSkill = value; }
    }

    public Skill CurrentStance {
        get { return _currentStance; }
        set {
            UnityEngine.Debug.Log("set current stance to " + value);
            _currentStance = value;
        }
    }

    public System.Collections.Generic.List<Skill> CurrentPassives {
        get { return _currentPassives; }
        set { _currentPassives = value; }
    }

    public bool IsAutoAttacking {
        get { return isAutoAttacking; }
        set { isAutoAttacking = value; }
    }

    public float CountdownToStateActivate {
        get { return _countdownToStateActivate; }
        set { _countdownToStateActivate = value; }
    }

    /// <summary>
    /// The setter only writes the state; StateActivate is the path that also runs deactivation and
    /// per-state setup.
    /// </summary>
    public CharacterState CurrentState {
        get { return currentState; }
        set {
            currentState = value;
        }
    }

    public int Level {
        get { return level; }
        set { level = value; }
    }

    public int SkillPoints {
        get { return _skillPoints; }
        set { _skillPoints = value; }
    }

    public int Experience {
        get { return experience; }
        set { experience = value; }
    }

    public bool CanGetEXP {
        get { return canGetEXP; }
        set { canGetEXP = value; }
    }

    public Skill LastPerformedSkill {
        get { return lastPerformedSkil; }
        set { lastPerformedSkil = value; }
    }

    public System.Collections.Generic.List<Chip> ChipList {
        get { return chipList; }
        set { chipList = value; }
    }

    public System.Collections.Generic.List<ChipNameEnum> EffectActiveList {
        get { return effectActiveList; }
        set { effectActiveList = value; }
    }

    /// <summary>
    /// An unwalkable cell is logged as an error but still stored; the zero vector is exempt because
    /// Die uses it to mark a unit off the map, which IsTargetable checks.
    /// </summary>
    public UnityEngine.Vector2 CurrentCoor {
        get { return _currentCoor; }
        set {
            if(!Map.IsWalkable(value.x, value.y) && value != UnityEngine.Vector2.zero) {
                UnityEngine.Debug.LogError("Cant stand here: " + value);
            }
            _currentCoor = value;
        }
    }

    #region non Cha Properties
    public bool IsSplashDamage {
        get {
            return _isSplashDamage;
        }
        set {
            _isSplashDamage = value;
        }
    }
    #endregion non Cha Properties
    #endregion

    /// <summary>
    /// Builds the unit in a fixed order: choose the per-character script, run its Init, scale and
    /// copy base stats, fill health, load skill icons and skills, announce the birth, snap to the
    /// map and apply boost chips. Later steps read values set by earlier ones, so reordering
    /// changes results; for example FinalMaxHP has to be settled before health is filled.
    /// </summary>
    public void SetCharacter(int _ownerSide) {
        // Sides other than 2 choose the script by characterNumber, and side 2 uses its own table.
        // The side comes from characterObject through OwnerSide, while the _ownerSide parameter
        // only decides whether boost chips are applied.
        if(OwnerSide != 2) {
            switch(characterNumber) {
            case 0:
                specifiedScript = new SpecificCharacter();
                break;
            case 1:
                specifiedScript = new DualklawCharacter();
                break;
            case 2:
                specifiedScript = new CableNexCharacter();
                break;
            case 3:
                specifiedScript = new WingenalCharacter();
                break;
            case 4:
                specifiedScript = new JammickCharacter();
                break;
            case 5:
                specifiedScript = new Wp00Character();
                break;
            case 6:
                specifiedScript = new WhiteKnightCharacter();
                break;
            case 7:
                specifiedScript = new AntiBotCharacter();
                break;
            case 8:
                specifiedScript = new RollurCharacter();
                break;
            case 9:
                specifiedScript = new WrenchyCharacter();
                break;
            case 10:
                specifiedScript = new CannoneerCharacter();
                break;
            case 11:
                specifiedScript = new GumshotCharacter();
                break;
            case 12:
                specifiedScript = new FlameTongueCharacter();
                break;
            case 13:
                specifiedScript = new BlueArrowCharacter();
                break;
            case 14:
                specifiedScript = new AmstrongCharacter();
                break;
            case 15:
                specifiedScript = new Angel01Character();
                break;
            // Unknown numbers log an error and fall back to the generic script, so setup can
            // continue.
            default:
                UnityEngine.Debug.LogError("SET script for number: " + characterNumber);
                specifiedScript = new SpecificCharacter();
                break;
            }
        } else {
            switch(characterNumber) {
            case 13:
                specifiedScript = new npc013();
                break;
            }
        }

        // parent is set before Init so Init can reach this unit.
        specifiedScript.parent = this;
        expValue = 10;
        specifiedScript.Init();
        // Side 0 units get ten times the base HP; this runs before UpdateMainStats, which copies
        // BaseHP into _maxHealth.
        if(OwnerSide == 0) {
            BaseHP *= 10;
        }
        UpdateMainStats();
        characterObject.SetAnimationSpeed(AnimationEnum.attack, FinalSpeed);

        // Health starts full, which needs the FinalMaxHP computed after UpdateMainStats.
        _currentHealth = FinalMaxHP;
        CurrentHeat = 0;
        IsSplashDamage = false;

        LearnableSkillImage = new UnityEngine.Texture[3];
        LearnableSkillGrayImage = new UnityEngine.Texture[3];
        // Icons are loaded only when there are at least three learnable skills; otherwise the
        // arrays keep null entries.
        if(LearnableSkills.Length >= 3) {
            LearnableSkillImage[0] = GetSkillImage(LearnableSkills[0]);
            LearnableSkillImage[1] = GetSkillImage(LearnableSkills[1]);
            LearnableSkillImage[2] = GetSkillImage(LearnableSkills[2]);
            LearnableSkillGrayImage[0] = GetSkillGrayImage(LearnableSkills[0]);
            LearnableSkillGrayImage[1] = GetSkillGrayImage(LearnableSkills[1]);
            LearnableSkillGrayImage[2] = GetSkillGrayImage(LearnableSkills[2]);
        }

        // A Skill is created for every learnable number GameModel allows; UpdateCooldown skips
        // skills whose level is still 0.
        for(int i = 0; i < LearnableSkills.Length; i++) {
            if(GameModel.CanUnitLearnSkill(characterNumber, LearnableSkills[i])) {
                Skill _skill = new Skill(LearnableSkills[i], this);
                LearnedSkills.Add(_skill);
            }
        }

        GameModel.OnCharacterBorn(this, OwnerSide);

        _maxDurability = FinalDurability;
        // EXPToLevelUp(1) is 10, the cumulative total needed to reach level 2.
        expToLevelUp = EXPToLevelUp(level);
        if(OwnerSide == 0) {
            GamePresentation.UpdateUnitStatusString(this);
        }
        // The spawn position is snapped to a walkable cell so the CurrentCoor setter does not log
        // an error.
        CurrentCoor = Map.GetApproximateWalkableCoordinate(characterObject.myTransform.position);

        #region apply chips
        if(_ownerSide == 0) {
            for(int i = 0; i < GameManager.CurrentBoostPack.Count; i++) {
                UnityEngine.Debug.Log("ADD CHIP");
                AddChip(GameManager.CurrentBoostPack[i]);
            }
        }
        #endregion apply chips

        // Randomises the phase: with the 10 second interval, a start value of 7 makes the first
        // skill check happen after 3 seconds.
        timeSinceLastCheckUseSkill = UnityEngine.Random.Range(0f, checkUseSkillInterval);
    }

    public void ResetStat() {
        CurrentHealth = FinalMaxHP;
        CurrentHeat = 0f;
    }

    /// <summary>
    /// Delegates to the per-character script, then raises side 1 units to a level derived from the
    /// current player unit and the difficulty.
    /// </summary>
    public virtual void Start() {
        specifiedScript.Start();

        if(OwnerSide == 1) {
            // The target is the player unit's level rounded down to a multiple of 3, plus ten per
            // difficulty step above 1: level 8 at difficulty 2 gives 6 + 10 = 16, reached by
            // repeated LevelUpWithoutSave calls without the visual effect.
            int _addLevel = (GameManager.DifficultLevel - 1) * 10;

            while(Level < GameModel.CurrentUnit.Level / 3 * 3 + _addLevel)
                LevelUpWithoutSave();
        }
    }

    #region Update routine
    /// <summary>
    /// Runs one frame: attack and skill cooldowns, active skills, ailments and chips, then AI
    /// detection and state, then timers for skill checks, per-second ticks and out-of-battle
    /// regeneration. Timers keep running while dying, but the AI and the per-second heat and HP
    /// ticks do not.
    /// </summary>
    public void Update(float deltaTime) {
        // Cooldowns freeze while a skill is in use or the unit is stunned; StateDeactivate clears
        // ActingSkill when the UsingSkill state ends.
        if(ActingSkill == null 
            && !IsStunned()
            ) {
            UpdateCooldown(deltaTime);
        }
        // Iterated backwards so a skill that removes itself from PerformingSkill during its update
        // does not cause the next one to be skipped.
        for(int i = PerformingSkill.Count - 1; i >= 0; i--) {
            PerformingSkill[i]._Update(deltaTime);
        }

        #region Ailment
        // Backwards for the same reason; one ailment update can remove several ailments, so the
        // loop also stops once the list is empty.
        for(int i = ailmentList.Count - 1; i >= 0; i--) {
            ailmentList[i].Update(deltaTime);
            if(ailmentList.Count == 0)
                break; // fix crash bug. when all ailment are removed, > ailmentList[i] out of range
        }
        #endregion Ailment

        for(int i = chipList.Count - 1; i >= 0; i--) {
            chipList[i].Update(deltaTime);
        }

        #region AI
        // Detection runs every frame: attackableList is rebuilt from all targetable enemies, and
        // the flag only changes on a transition.
        if(!IsDying 
            && !IsDied) {
            // from detected -> nothing attackable.
            if(!isAttackableCharacterDetected) {
                CheckAttackable();
                if(IsAttackableCharactersDetected()) { // check if those targets are attackable
                    isAttackableCharacterDetected = true;
                }
            }
            // from detected -> detected none or not attackble
            else if(isAttackableCharacterDetected) {
                CheckAttackable();
                if(!IsAttackableCharactersDetected()) { // check if no target attackable
                    isAttackableCharacterDetected = false;
                    // When the last target disappears, the unit is stopped into Idling unless it
                    // is already idle.
                    if(CurrentState != CharacterState.Idling) {
                        characterObject.StopMoving(CharacterState.Idling);
                    }
                }
            }

            // Each frame either the current state runs or a pending timed state counts down; no
            // state routine runs on the frame the countdown ends.
            if(CountdownToStateActivate <= 0) {
                PerformState(deltaTime);
            } else {
                CountdownToStateActivate -= deltaTime;
                if(CountdownToStateActivate <= 0) {
                    StateActivate(timedState);
                }
            }
        }
        #endregion AI
        timeSinceLastAttack += deltaTime;

        timeSinceLastBattle += deltaTime;
        // time-checking-use-skill routine
        timeSinceLastCheckUseSkill += deltaTime;
        // Subtracting the interval instead of zeroing keeps the leftover time, so checks stay on a
        // steady 10 second rhythm when frames overshoot.
        if(timeSinceLastCheckUseSkill >= checkUseSkillInterval) {
            timeSinceLastCheckUseSkill -= checkUseSkillInterval;
            CheckUseSkill();
        }


        // HP, HEAT regeneration routine
        timeSinceLastTimePointTick += deltaTime;
        // Only one tick runs per frame even if a long frame covers more than one time point; the
        // leftover carries over to the next frame.
        if(timeSinceLastTimePointTick >= timePointInterval) {
            timeSinceLastTimePointTick -= timePointInterval;

            if(!IsDying
            && !IsDied) {
                AutoReduceHeat(1);

                RegenerateHP(1f, false);
            }
            // A time point stands for a turn: the chips' turn ends here (chip 21's movement after a skill).
            for(int i = 0; i < chipList.Count; i++) {
                chipList[i].OnTurnEnd();
            }
            // Pushes FinalMovement, which sums chip values, to characterObject after the chips'
            // turn-end step.
            characterObject.MoveSpeed = FinalMovement;
        }
        // Out-of-battle regeneration heals every frame, scaled by deltaTime, and characterObject
        // is told each frame whether it applies.
        if(FinalHealthRegenOutside > 0
            && timeSinceLastBattle >= isOutsideOfBattleDetermine) {
            characterObject.OnRegenOutsideBattle();
            RegenerateHP(deltaTime, true);
        } else {
            characterObject.OnNotRegenOutsideBattle();
        }
    }
    #endregion Update routine

    /// <summary>
    /// Loads icons into the shared pool on first use; the resource name is the skill number padded
    /// to three digits, so 7 loads s007. Numbers must be 0 to 45. A failed load leaves null, so the
    /// load is retried on the next call.
    /// </summary>
    private static UnityEngine.Texture GetSkillImage(int skillNumber) {
        if(skillImagesPool == null) {
            skillImagesPool = new UnityEngine.Texture[46];
        }
        if(skillImagesPool[skillNumber] == null) {
            skillImagesPool[skillNumber] = UnityEngine.Resources.Load("Textures/GUI/SkillIcons/s" + string.Format("{0:000}", skillNumber)) as UnityEngine.Texture;
        }
        return skillImagesPool[skillNumber];
    }
    /// <summary>
    /// Same as GetSkillImage, but for the gray icon with the sg prefix and its own pool.
    /// </summary>
    private static UnityEngine.Texture GetSkillGrayImage(int skillNumber) {
        if(skillGrayImagesPool == null) {
            skillGrayImagesPool = new UnityEngine.Texture[46];
        }
        if(skillGrayImagesPool[skillNumber] == null) {
            skillGrayImagesPool[skillNumber] = UnityEngine.Resources.Load("Textures/GUI/SkillIcons/sg" + string.Format("{0:000}", skillNumber)) as UnityEngine.Texture;
        }
        return skillGrayImagesPool[skillNumber];
    }

    /// <summary>
    /// Uses at most one skill per check. Each learned skill in turn has its readiness refreshed,
    /// and if it can be activated its AIScore is the percent chance to use it now. The first skill
    /// that passes stops movement into UsingSkill, becomes ActingSkill, is invoked through
    /// GameModel with a zero position and also restarts the attack cooldown.
    /// </summary>
    private void CheckUseSkill() {
        // Check self skill
        for(int i = 0; i < LearnedSkills.Count; i++) {

            LearnedSkills[i].UpdateCanBeActivatedStatus();

            if(LearnedSkills[i].CanBeActivated()) {
                if(UnityEngine.Random.Range(0, 100) < LearnedSkills[i].AIScore()) {
                    if(characterObject != null) {
                        characterObject.StopMoving(CharacterState.UsingSkill);
                    }
                    ActingSkill = LearnedSkills[i];

                    GameModel.Invoke(LearnedSkills[i], UnityEngine.Vector3.zero);
                    StartCooldown();

                    break;
                }

            }
        }
    }

    /// <summary>
    /// Splash damage cuts FinalAttackDamage to 75 percent and doubles the attack cooldown through
    /// PercentCountdown; turning it off restores both.
    /// </summary>
    public void ActiveSplashAttack(bool isActive) {
        IsSplashDamage = isActive;
        if(isActive) {
            PercentCountdown = 2f;
        } else {
            PercentCountdown = 1f;
        }
    }

    /// <summary>
    /// Starts an attack on a single victim unless the victim carries ailment 28, the ailment
    /// IsTargetable treats as untargetable; the damage is dealt later by the _Attack coroutine on
    /// characterObject.
    /// </summary>
    public void Attack(CharacterScript victim) {
        if(victim.CurrentHealth == 0) {
            UnityEngine.Debug.LogError("Hap diem xac chet");
        }
        System.Collections.Generic.List<CharacterScript> singleVictim = new System.Collections.Generic.List<CharacterScript>();

        bool canBeAttacked = true;
        for(int i = 0; i < victim.ailmentList.Count; i++) {
            if(victim.ailmentList[i].ailmentNumber == 28) {
                canBeAttacked = false;
                break;
            }
        }
        if(canBeAttacked) {
            singleVictim.Add(victim);
            UpdateTakenHitCharacters(singleVictim, CurrentCoor);
            characterObject.StartCoroutine(_Attack(singleVictim));
        }
    }

    /// <summary>
    /// Resolves one attack over time. Before the animation it resets the attack and battle timers,
    /// starts the cooldown and rolls block and hit per victim. It then waits for the animation
    /// duration returned by the per-character script and deals damage only if the attacker is still
    /// alive. Afterwards it lets the AI pick a new action at once and, 0.1 seconds later, tells the
    /// chips the attack has finished.
    /// </summary>
    private System.Collections.IEnumerator _Attack(System.Collections.Generic.List<CharacterScript> victims) {

        isPerformingAttackAction = true;

        timeSinceLastAttack = 0;
        timeSinceLastBattle = 0;

        // The cooldown starts when the swing begins, not when damage lands, so the animation time
        // counts toward it.
        StartCooldown();

        int numberOfVictims = victims.Count;

        bool isBlind = false;
        for(int i = 0; i < ailmentList.Count; i++) {
            if(ailmentList[i].ailmentNumber == 18) { //AilmentEnum.Blind
                isBlind = true;
                break;
            }
        }
        bool[] isHitAttacks = new bool[numberOfVictims];
        bool[] isUnblockeds = new bool[numberOfVictims];
        bool[] isHitAndUnblockeds = new bool[numberOfVictims];

        // Block and dodge are rolled independently; a blocked hit still deals reduced damage,
        // while only hit-and-unblocked results decide the animation.
        for(int i = 0; i < numberOfVictims; i++) {
            isUnblockeds[i] = true;
            if(UnityEngine.Random.Range(0, 100) < victims[i].FinalBlockChance) {
                isUnblockeds[i] = false;
                victims[i].characterObject.CrossFadeAnimation(AnimationEnum.block);
            }

            // A blind attacker misses every victim, and the victims get no OnDodge call.
            if(isBlind) {
                isHitAttacks[i] = false;
            } else {
                isHitAttacks[i] = true;
                if(UnityEngine.Random.Range(0, 100) < victims[i].FinalDodgeChance) {
                    isHitAttacks[i] = false;
                    victims[i].OnDodge();
                }
            }

            isHitAndUnblockeds[i] = isUnblockeds[i] && isHitAttacks[i];
        }

        characterObject.PlayingAttackAnimationDuration = AttackAnimate(victims, isHitAndUnblockeds);
        yield return new UnityEngine.WaitForSeconds(characterObject.PlayingAttackAnimationDuration);
        // If the attacker died during the animation, no damage is dealt, but the action flags
        // below are still reset.
        if(!IsDying && !IsDied) {
            int damage = 0;
            isCritted = false;
            switch(_rangeType) {
            // Projectile attacks use only the first victim; block is not applied here, and damage,
            // hit result and splash flag go to the per-character script.
            case RANGETYPE.PROJECTILE:
                if(victims[0] != null && victims[0].IsTargetable()) {
                    damage = CalculateSendingDamage(victims[0], ref isCritted, FinalAttackDamage, true);
                    System.Collections.Generic.List<Ailment> affectedAilments = new System.Collections.Generic.List<Ailment>();
                    // Ailments numbered 102 on the attacker are collected and, if any exist,
                    // passed to BuffedProjectiles instead of the plain Projectiles call.
                    for(int i = 0; i < ailmentList.Count; i++) {
                        if(ailmentList[i].ailmentNumber == 102) {
                            affectedAilments.Add(ailmentList[i]);
                        }
                    }
                    if(affectedAilments.Count > 0) {
                        specifiedScript.BuffedProjectiles(victims[0], damage, isHitAttacks[0], isCritted, IsSplashDamage, affectedAilments);
                    } else {
                        specifiedScript.Projectiles(victims[0], damage, isHitAttacks[0], isCritted, IsSplashDamage);
                    }
                    for(int chipRuner = 0; chipRuner < chipList.Count; chipRuner++) {
                        chipList[chipRuner].OnPerformAttackProjectile(victims[0], isHitAttacks[0], isCritted, damage);
                    }
                }
                break;
            case RANGETYPE.INSTANT:
            case RANGETYPE.LINE:
                // Instant and line attacks resolve each victim here; isCritted is reset per
                // victim, so the Critical notice after the loop reflects only the last victim.
                for(int i = 0; i < numberOfVictims; i++) {
                    CharacterScript victim = victims[i];

                    if(victim != null && victims[0].IsTargetable()) {
                        bool isUnblocked = isUnblockeds[i];

                        isCritted = false;
                        if(isHitAttacks[i]) {
                            damage = CalculateSendingDamage(victim, ref isCritted, FinalAttackDamage, true);
                            // A blocked hit loses a flat FinalBlockDamage, never going below zero:
                            // 30 damage against 12 block leaves 18.
                            if(!isUnblocked) {
                                damage = UnityEngine.Mathf.Max(0, damage - victim.FinalBlockDamage);
                                characterObject.ShowNotice(NoticeType.STATUS, "Blocked");
                            }
                            OnTargetHit(victim, isCritted, damage, null);
                            victim.characterObject.PlayGetHitAnimation();
                        } else {
                            characterObject.ShowNotice(NoticeType.STATUS, "Miss");
                        }

                        for(int chipRuner = 0; chipRuner < chipList.Count; chipRuner++) {
                            chipList[chipRuner].OnPerformAttackInstant(victim, isHitAttacks[i], isCritted, damage);
                        }
                    }
                }

                break;
            }

            if(isCritted) {
                characterObject.ShowNotice(NoticeType.DAMAGE, "Critical", true);
            }
            characterObject.CrossFadeAnimation(AnimationEnum.idle);
        }
        isPerformingAttackAction = false;
        // Setting the pick timer to the full interval lets _PerformAttacking choose the next
        // action on its next check.
        timeSinceLastPickAction = pickNewActionInterval;

        yield return new UnityEngine.WaitForSeconds(0.1f);
        for(int i = 0; i < ChipList.Count; i++) {
            ChipList[i].OnFinishAttack();
        }
    }

    public int CalculateSendingDamage(CharacterScript victim, ref bool isCritted) {
        return CalculateSendingDamage(victim, ref isCritted, FinalAttackDamage, true);
    }
    public int CalculateSendingDamage(CharacterScript victim, ref bool isCritted, int damage, bool canCrit) {
        return CalculateSendingDamage(victim, ref isCritted, damage, canCrit, DamageTypeEnum.Physical);
    }
    /// <summary>
    /// Multiplies the damage by FinalCritRate when the crit roll succeeds and canCrit is true, then
    /// scales it by 100 / (100 + victim armor) and truncates. For 50 damage, a crit rate of 2 and
    /// 25 armor: 50 * 2 = 100, then 100 * 100 / 125 = 80. isCritted is only ever set to true here,
    /// so callers reset it first.
    /// </summary>
    public int CalculateSendingDamage(CharacterScript victim, ref bool isCritted, int damage, bool canCrit, DamageTypeEnum damageType) {
        float critedValue = 1;
        if(UnityEngine.Random.Range(0f, 100f) < FinalCritChance && canCrit) {
            critedValue = FinalCritRate;
            isCritted = true;
        }
        float result = damage * critedValue;

        result = result * (100f / (100.0f + victim.FinalArmor));
        return (int)result;
    }

    /// <summary>
    /// Counts the attack cooldown down, and on the frame it expires with auto-attack on, attacks
    /// the aimed target if it is alive and in range. Out of range, the cooldown is set to one frame
    /// so the check repeats next frame; a missing or dying target turns auto-attack off. Skill
    /// cooldowns are reduced only for skills above level 0.
    /// </summary>
    private void UpdateCooldown(float deltaTime) {
        if(AttackCooldown > 0) {

            AttackCooldown -= deltaTime;

            if(AttackCooldown <= 0 && IsAutoAttacking) {
                if(characterObject.AimedTarget != null && !characterObject.AimedTarget.isDying) {
                    UnityEngine.Vector3 attackedEnemy = characterObject.AimedTarget.characterObject.GetNearestHitBoxPos(characterObject.transform.position);
                    if(IsTargetInRange(FinalRange, attackedEnemy)) {
                        if(CurrentState != CharacterState.Attacking) {
                            characterObject.StopMoving(CharacterState.Attacking);
                        }
                        Attack(characterObject.AimedTarget);
                    } else {
                        AttackCooldown = deltaTime; // just prepare to attack again. did not though
                    }

                } else {
                    IsAutoAttacking = false;
                }
            }

        }

        for(int i = 0; i < LearnedSkills.Count; i++) {
            if(LearnedSkills[i].Level > 0) {
                LearnedSkills[i].ReduceCooldown(deltaTime);
            }
        }
    }

    /// <summary>
    /// The cooldown is 1 / FinalSpeed seconds times PercentCountdown: speed 1.25 gives 0.8 seconds,
    /// or 1.6 with splash attack active.
    /// </summary>
    public void StartCooldown() {
        AttackCooldown = (1f / FinalSpeed) * PercentCountdown;
    }
    #region Die
    /// <summary>
    /// Credits the last attacker with the kill, stops movement, ends performing skills, clears
    /// every ailment after its OnDying call and kills every mirror image. With FinalDurability of 1
    /// or less the unit is reported to GameModel and moved to the zero coordinate, which makes it
    /// untargetable; otherwise it starts reviving.
    /// </summary>
    public virtual void Die() {
        if(LastAttacker != null) {
            LastAttacker.OnKilledAnEnemy(this);
        }
        if(Durability <= 1)
            IsDying = true;

        if(characterObject.IsMoving) {
            characterObject.StopMoving();
        }

        #region remove all skills
        // remove skills but not chips or ailmnents
        for(int i = PerformingSkill.Count - 1; i >= 0; i--) {
            PerformingSkill[i].OnUnitDie();
        }
        #endregion remove all skills

        #region remove ailment
        // Each ailment gets OnDying before removal; the backwards loop keeps indices valid while
        // the list shrinks.
        for(int i = ailmentList.Count - 1; i >= 0; i--) {
            ailmentList[i].OnDying();
            RemoveAilment(ailmentList[i]);
        }
        #endregion remove ailment

        #region Destroy mirror image
        for(int i = 0; i < imageCharacters.Count; i++) {
            imageCharacters[i].Die();
        }
        #endregion Destroy mirror image
        if(OwnerSide == 0) {
            UnityEngine.Debug.Log("Die");
        }
        if(FinalDurability <= 1) {
            GameModel.OnUnitDie(this, CurrentCoor);
            CurrentCoor = UnityEngine.Vector2.zero;
        } else {
            Revive();
        }
    }

    /// <summary>
    /// Clears the dying flag, settles the repair cost with the chips, and adds ailments 28 and 34,
    /// which IsTargetable and IsStunned treat as untargetable and stunning, with a 9999 duration so
    /// they last until removed.
    /// </summary>
    private void Revive() {
        UnityEngine.Debug.LogWarning("Start reviving");
        IsDying = false;

        // notify chips: they pay for the repair (a durability point, chip 4) unless it is free (chip 11)
        if(!CanRepairNotCost()) {
            for(int i = 0; i < chipList.Count; i++) {
                chipList[i].OnRevive();
            }
        }

        // add temporary curse & stun
        Ailment stun = new Ailment(28);
        stun.EffectDuration = 9999;
        AddAilment(stun);
        Ailment curse = new Ailment(34);
        curse.EffectDuration = 9999;
        AddAilment(curse);
        characterObject.PlayReviveEffect();
    }
    /// <summary>
    /// Ends revival: restores full health, removes the Untargetable and Stop ailment types and
    /// stops the unit into the Attacking state.
    /// </summary>
    public void ReviveDone() {
        UnityEngine.Debug.LogWarning("Done reviving");
        CurrentHealth = FinalMaxHP;
        RemoveAilmentByType(AilmentEnum.Untargetable);
        RemoveAilmentByType(AilmentEnum.Stop);
        StopMoving(CharacterState.Attacking);
        UnityEngine.Debug.Log(CanAttack());
        UnityEngine.Debug.Log(CanAct());
    }
    #endregion Die
    #region Event from other units or scene
    /// <summary>
    /// Backwards loop so a performing skill that ends on this event can remove itself without the
    /// next one being skipped.
    /// </summary>
    public void OnOtherUnitDie(CharacterScript otherUnit) {
        for(int i = PerformingSkill.Count - 1; i >= 0; i--) {
            PerformingSkill[i].OnOtherUnitDie(otherUnit);
        }
    }
    #endregion Event from other units or scene
    
    public void OnDeploy() {

    }

    /// <summary>
    /// Measures straight-line distance from this unit's transform and allows half a unit beyond
    /// FinalRange: with range 3, targets up to 3.5 away count.
    /// </summary>
    public bool IsTargetInRange(UnityEngine.Vector3 targetPosition) {
        if((targetPosition - characterObject.transform.position).magnitude <= FinalRange + 0.5f) {
            return true;
        }
        return false;
    }

    public bool IsTargetInRange(float range, UnityEngine.Vector3 targetPosition) {
        if((targetPosition - characterObject.transform.position).magnitude <= FinalRange + 0.5f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// CanAct also requires the unit to be alive; CanAttack below only checks the stun and
    /// lost-control ailments.
    /// </summary>
    public bool CanAct() {
        if(!IsDied && !IsDying && !IsStunned() && !IsLostControl()) {
            return true;
        }
        return false;
    }

    public bool CanAttack() {
        if(!IsStunned() && !IsLostControl()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks only death state; IsTargetable also checks ailments, invisibility and position.
    /// </summary>
    public bool CanBeTargeted() {
        if(isDied || IsDying)
            return false;
        return true;
    }

    public bool CanUseSkill() {
        if(!IsStunned()
            && !IsSilenced()
            && !IsLostControl()) {
            return true;
        }
        return false;
    }

    private void UpdateTakenHitCharacters( // deprecated function -> update 
        System.Collections.Generic.List<CharacterScript> intendList,
        UnityEngine.Vector2 attackerCoor) {

        System.Collections.Generic.List<CharacterScript> victimUnits = GameModel.Units[intendList[0].OwnerSide];
        System.Collections.Generic.List<int> checkedNeighbours = new System.Collections.Generic.List<int>();
        for(int i = 0; i < victimUnits.Count; i++) {
            for(int j = 0; j < intendList.Count; j++) {
                if(checkedNeighbours.Contains(j)) {
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Applies a hit from this unit. Each passive skill scales the damage in turn: 100 with
    /// passives of +20 and +10 gives 120, then 132. The target records this unit as last attacker
    /// for kill credit, may reduce the damage in OnTakingHit, then takes it. Life steal, stun and
    /// knockback follow, and then performing skills and, for skill hits, the per-character script
    /// are notified. Nothing happens if the target is already dying or dead.
    /// </summary>
    public void OnTargetHit(CharacterScript hittedTarget, bool isCritted, int _damage, Skill callerSkill, UnityEngine.Vector3 hitterPosition) {
        if(!hittedTarget.IsDied && !hittedTarget.IsDying) {

            int sendingDamage = _damage;
            foreach(Skill passive in CurrentPassives) {
                sendingDamage = (int)(sendingDamage * (100 + passive.EnhanceDamageForType(NormalAttackType)) / 100f);
            }

            hittedTarget.LastAttacker = this;

            hittedTarget.OnTakingHit(this, ref sendingDamage);
            hittedTarget.InflictDamage(sendingDamage, isCritted);

            #region bonus effect on hitting
            // Uses the damage passed in, before passive scaling and the target's reductions, with
            // integer division: 80 damage at 25 percent heals 20.
            if(FinalLifeSteal > 0) {
                Heal(_damage * FinalLifeSteal / 100);
            }
            if(FinalBash > 0) {
                if(UnityEngine.Random.Range(0, 100) < FinalBash) {
                    // IsStunned and IsImmobile both treat ailment 1 as a stun; this one gets an
                    // effect duration of 1.
                    Ailment stunAilment = new Ailment(1);
                    stunAilment.EffectDuration = 1;
                    hittedTarget.AddAilment(stunAilment);
                }
            }
            if(FinalKnockBack > 0) {
                if(UnityEngine.Random.Range(0, 100) < FinalKnockBack) {
                    UnityEngine.Vector3 victimPos = hittedTarget.characterObject.myTransform.position;
                    // The push points from the hitter position to the target with length 1,
                    // stretched only when the chance is above 100.
                    UnityEngine.Vector3 dir = (victimPos - hitterPosition).normalized;
                    if(FinalKnockBack > 100) {
                        dir *= FinalKnockBack / 100f;
                    }
                    hittedTarget.characterObject.SlideTo(victimPos + dir);
                }
            }
            #endregion bonus effect on hitting

            for(int i = 0; i < _performingSkill.Count; i++) {
                _performingSkill[i].OnOtherSkillHitTarget(hittedTarget, sendingDamage, callerSkill);
            }

            if(callerSkill != null) {
                OnSkillHitEnemy(callerSkill);
            }
        }
    }

    /// <summary>
    /// Uses this unit's own position as the hitter position for knockback.
    /// </summary>
    public void OnTargetHit(CharacterScript hittedTarget, bool isCritted, int _damage, Skill callerSkill) {
        OnTargetHit(hittedTarget, isCritted, _damage, callerSkill, characterObject.myTransform.position);
    }
    /// <summary>
    /// Lets the victim's ailments change or answer incoming damage before it is applied, walking
    /// them backwards so later-added ones act first. Ailment 7 absorbs all of it, 11 reflects a
    /// percentage of the original amount, 29 and 109 reflect a multiple of the attacker's attack
    /// damage, 16 and 110 block a percentage, and 106 rescales it. Reflected damage goes through
    /// the attacker's armor and cannot crit. Afterwards the specific script, passives and stance
    /// see the final amount.
    /// </summary>
    private void OnTakingHit(CharacterScript attacker, ref int amount) {
        timeSinceLastBattle = 0;
        int retainDamage = amount;
        for(int i = ailmentList.Count - 1; i >= 0; i--) {
            if(ailmentList[i].ailmentNumber == 7) {
                blockedDamage = amount;
                amount = 0;
                ailmentList[i].OnProvoked();
            } else if(ailmentList[i].ailmentNumber == 11) {
                // Uses retainDamage, the amount before any ailment in this loop changed it:
                // parameter 30 on a 50 damage hit reflects 15 before armor.
                int damageReflected = (int)(ailmentList[i].PowerParameters[0] * retainDamage / 100f);
                bool _whatever = false;
                damageReflected = CalculateSendingDamage(attacker, ref _whatever, damageReflected, false, ailmentList[i].DamageType);
                attacker.InflictDamage(damageReflected);
                ailmentList[i].OnProvoked();
            } else if(ailmentList[i].ailmentNumber == 29 || ailmentList[i].ailmentNumber == 109) {

                // The reflection scales with the attacker's own attack damage, not with the hit:
                // 40 attack damage and a 0.5 parameter reflect 20 before armor.
                int damageReflected = (int)(attacker.FinalAttackDamage * ailmentList[i].PowerParameters[0]);
                bool _whatever = false;
                damageReflected = CalculateSendingDamage(attacker, ref _whatever, damageReflected, false, ailmentList[i].DamageType);
                attacker.InflictDamage(damageReflected);
                ailmentList[i].OnProvoked();
                characterObject.ShowNotice(NoticeType.STATUS, "Reflect " + damageReflected);
            } else if(ailmentList[i].ailmentNumber == 16 || ailmentList[i].ailmentNumber == 110) { // AilmentEnum.DamageBlock: 16
                // Blocks a percentage: parameter 25 on an 80 damage hit blocks 20 and lets 60
                // through.
                blockedDamage = amount * ailmentList[i].PowerParameters[0] / 100f;
                amount = amount - (int)blockedDamage;
                ailmentList[i].OnProvoked();
                characterObject.ShowNotice(NoticeType.STATUS, "Block " + blockedDamage);
            } else if(ailmentList[i].ailmentNumber == 106) {
                // The parameter is cast to int before multiplying and the division is integer: 45
                // damage with parameter 50 gives 2250 / 100 = 22.
                amount = amount * (int)ailmentList[i].PowerParameters[0] / 100;
            } else {
                ailmentList[i].OnTakingHit();

            }
            // Stops processing further ailments once this unit is dying.
            if(IsDying) {
                break;
            }
        }
        // inform underlaying specified class to check below conditions
        specifiedScript.OnTakingDamage(amount);

        for(int i = 0; i < CurrentPassives.Count; i++) {
            CurrentPassives[i].OnTakingDamage(amount);
        }

        if(_currentStance != null) {
            _currentStance.OnTakingDamage(amount);
        }
    }
    public void OnSkillHitEnemy(Skill callerSkill) {
        specifiedScript.OnSkillHitEnemy(callerSkill);
    }
    public void OnDodge() {
    }

    public void OnCreateAmmunition(BaseAmmunition ammunition) {
        ammunition.Shooter = this;
    }

    /// <summary>
    /// Returns the animation duration that _Attack waits for; a single victim uses the
    /// single-target variant.
    /// </summary>
    private float AttackAnimate(System.Collections.Generic.List<CharacterScript> victims, bool[] isHits) {
        if(victims.Count == 1) {
            return specifiedScript.AttackAnimate(victims[0], isHits[0]);
        }
        return specifiedScript.AttackAnimateMultiple(victims, isHits);
    }
    #region Move
    /// <summary>
    /// Returns the cells this unit can reach now: walkable cells within FinalMovement, minus cells
    /// too far from the source of any ailment 4, minus cells with no A* path or a path longer than
    /// FinalMovement. Returns an empty list when the unit cannot move. Removal runs backwards so
    /// indices stay valid.
    /// </summary>
    public System.Collections.Generic.List<UnityEngine.Vector2> MovableSquares() {
        if(!CanMove()) {
            return new System.Collections.Generic.List<UnityEngine.Vector2>();
        }

        System.Collections.Generic.List<UnityEngine.Vector2> movableSquares = Map.staticScript.GetNearWalkableCells(
            CurrentCoor,
            FinalMovement);

        for(int i = 0; i < ailmentList.Count; i++) {
            if(ailmentList[i].ailmentNumber == 4) {
                for(int j = movableSquares.Count - 1; j >= 0; j--) {
                    // Ailment 4 keeps the unit within PowerParameters[0] cells of the ailment's
                    // Attacker.
                    if(Map.DistanceBetweenCells(movableSquares[j], ailmentList[i].Attacker.CurrentCoor) > ailmentList[i].PowerParameters[0]) {
                        movableSquares.RemoveAt(j);
                    }
                }
            }
        }
        for(int i = movableSquares.Count - 1; i >= 0; i--) {
            System.Collections.Generic.List<UnityEngine.Vector2> movePath = AStar.MovePath(CurrentCoor, movableSquares[i]);
            if(movePath != null) {
                if(movePath.Count > FinalMovement) {
                    movableSquares.RemoveAt(i);
                }
            } else {
                movableSquares.RemoveAt(i);
            }
        }

        return movableSquares;
    }

    public void OnOtherUnitChangeCoor(CharacterScript unit) {
        for(int i = PerformingSkill.Count - 1; i >= 0; i--) {
            PerformingSkill[i].OnOtherUnitChangeCoor(unit);
        }
    }

    /// <summary>
    /// FinalMovement is clamped at 0, so the equality test catches every case where modifiers
    /// reduce movement to nothing or below.
    /// </summary>
    public bool CanMove() {
        if(CurrentHealth <= 0
            || IsDying
            || IsImmobile()
            || FinalMovement == 0
            || characterObject.IsSliding) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Kiting needs both the movement tech on this unit's side and a projectile attack.
    /// </summary>
    public bool CanKite() {
        if(GameModel.HasTechLearned(TechEnum.MOVEMENT, OwnerSide) && RangeType == RANGETYPE.PROJECTILE) {
            return true;
        }
        return false;
    }
    #endregion Move

    /// <summary>
    /// Ailments 1, 30 and 34 block attacking, acting and skills, and pause the attack cooldown in
    /// Update.
    /// </summary>
    protected bool IsStunned() {
        if(ailmentList.Count > 0) {
            for(int i = 0; i < ailmentList.Count; i++) {
                if(ailmentList[i].ailmentNumber == 1 //AilmentEnum.Stun 
                    || ailmentList[i].ailmentNumber == 30 //AilmentEnum.Faint 
                    || ailmentList[i].ailmentNumber == 34 //AilmentEnum.CurseOfYears 
                    ) {
                    return true;
                }
            }
        }
        return false;
    }
    public bool IsLostControl() {
        if(ailmentList.Count > 0) {
            for(int i = 0; i < ailmentList.Count; i++) {
                if(ailmentList[i].ailmentNumber == 111
                    ) {
                    return true;
                }
            }
        }
        return false;
    }
    protected bool IsSilenced() {
        return false;
    }
    /// <summary>
    /// Same ailments as IsStunned plus 36, which blocks movement without stunning.
    /// </summary>
    public bool IsImmobile() {
        if(ailmentList.Count > 0) {
            for(int i = 0; i < ailmentList.Count; i++) {
                if(ailmentList[i].ailmentNumber == 1 //AilmentEnum.Stun 
                    || ailmentList[i].ailmentNumber == 30 //AilmentEnum.Faint 
                    || ailmentList[i].ailmentNumber == 34 //AilmentEnum.CurseOfYears 
                    || ailmentList[i].ailmentNumber == 36 //AilmentEnum.ImmobilePrevention
                    ) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Untargetable ailment, invisibility, dying, death and the zero coordinate each exclude the
    /// unit; CheckAttackable and InflictDamage rely on this.
    /// </summary>
    public bool IsTargetable() {
        // ailment check
        for(int i = 0; i < ailmentList.Count; i++) {
            if(ailmentList[i].ailmentNumber == 28 //AilmentEnum.Untargetable
                ) {
                return false;
            }
        }
        return !isInvisible
            && !IsDying
            && !IsDied
            && CurrentCoor != UnityEngine.Vector2.zero; // npc 013
    }

    public void StartMoving() {
    }
    public void OnStartMoving() {
        for(int i = 0; i < PerformingSkill.Count; i++) {
            PerformingSkill[i].OnStartMoving();
        }
    }
    public void OnPreparingToMove() {
        for(int i = 0; i < LearnedSkills.Count; i++) {
            LearnedSkills[i].OnUnitPreparingToMove();
        }
    }
    public void OnChangeCoor(UnityEngine.Vector2 newCoor) {
        for(int i = 0; i < LearnedSkills.Count; i++) {
            LearnedSkills[i].OnUnitChangeCoor();
        }
    }
    /// <summary>
    /// Records the state to enter after moving and activates it now; the same state is kept in
    /// timedState for a delayed activation.
    /// </summary>
    public virtual void StopMoving(CharacterState stateAfter) {
        stateAfterMove = stateAfter;
        StopMoving();
    }
    public virtual void StopMoving() {
        StateActivate(stateAfterMove);
        timedState = stateAfterMove;
    }
    #region Health related
    public void DamageByReflect(int amount) {
        InflictDamage(amount, false, true);
    }
    public void InflictDamage(int amount) {
        InflictDamage(amount, false);
    }
    public void InflictDamage(int amount, bool isCritted) {
        InflictDamage(amount, isCritted, false);
    }
    public void InflictDamage(int amount, bool isCritted, bool isReflect) {
        InflictDamage(amount, isCritted, isReflect, false);
    }

    /// <summary>
    /// Applies damage to health. Untargetable units take 0 but still show a damage number unless
    /// the damage is leaking. The shield absorbs first: with a 30 protection field and no base
    /// shield, a 50 hit lets 20 through and breaks it, telling chips, while a 10 hit leaves 20. The
    /// rest goes to performing skills, health and chips; health at or below 0 is clamped to 0 and
    /// starts Die unless the unit is already dying or dead.
    /// </summary>
    public void InflictDamage(int amount, bool isCritted, bool isReflect, bool isLeaking) {
        if(!IsTargetable()) {
            amount = 0;
        }
        if(!isLeaking) {
            characterObject.ShowDamage(amount, OwnerSide, isCritted, isReflect);
        }
        if(FinalShield > 0) {
            if(amount >= FinalShield) {
                amount -= FinalShield;
                ModifierProtectionField = 0;
                for(int i = 0; i < chipList.Count; i++) {
                    chipList[i].OnShieldBreak();
                }
            } else {
                ModifierProtectionField -= amount;
                amount = 0;
            }
            UnityEngine.Debug.Log("FinalShield: " + FinalShield);
        }
        if(amount > 0) {
            for(int i = 0; i < _performingSkill.Count; i++) {
                _performingSkill[i].OnHPChange(-amount);
            }
            CurrentHealth -= amount;
            for(int i = 0; i < chipList.Count; i++) {
                chipList[i].OnChangeHealth(CurrentHealth);
            }
            if(CurrentHealth <= 0) {
                CurrentHealth = 0;
                if(!IsDying && !IsDied)  // die process during reviving process
                {
                    characterObject.StopMoving(CharacterState.Dying);
                    Die();

                }
            }
            if(OwnerSide == 0) {
                GamePresentation.UpdateUnitStatusString(this);
            }
        }
    }
    /// <summary>
    /// Shows a heal notice for any amount but tells performing skills only about positive amounts;
    /// _Heal caps health at FinalMaxHP before chips see the new value.
    /// </summary>
    public void Heal(int amount) {
        characterObject.ShowNotice(NoticeType.HEAL, amount.ToString());
        if(amount > 0) {
            for(int i = 0; i < _performingSkill.Count; i++) {
                _performingSkill[i].OnHPChange(amount);
            }
        }
        _Heal(amount);
        for(int i = 0; i < chipList.Count; i++) {
            chipList[i].OnChangeHealth(CurrentHealth);
        }
    }

    /// <summary>
    /// Raises health without notices or callbacks and caps it at FinalMaxHP; used by regeneration,
    /// level-ups and max-HP growth.
    /// </summary>
    private void _Heal(int amount) {
        _currentHealth += amount;
        if(_currentHealth > FinalMaxHP) {
            _currentHealth = FinalMaxHP;
        }
    }
    #endregion Health related

    #region Regeneration
    /// <summary>
    /// Adds timePoint times the regen rate to an accumulator and heals only whole points, keeping
    /// the fraction: at 0.4 per point, three ticks reach 1.2, heal 1 and keep 0.2.
    /// </summary>
    private void RegenerateHP(float timePoint, bool isOutside) {
        if(!isOutside) {
            currentRegenAmount += timePoint * FinalHealthRegen;
        } else {
            currentRegenAmount += timePoint * FinalHealthRegenOutside;
        }
        if(currentRegenAmount >= 1) {
            _Heal((int)currentRegenAmount);
            currentRegenAmount -= (int)currentRegenAmount;
        }
    }

    #endregion Regeneration
    #region Heat related
    private void AutoReduceHeat(int timePoint) {
        float reduceAmount = FinalHeatReduction * timePoint;
        ReduceHeat(reduceAmount);
    }

    public void ReduceHeat(float amount) {
        CurrentHeat -= amount;
        if(CurrentHeat < 0) {
            CurrentHeat = 0;
        }
    }
    /// <summary>
    /// Each chip cuts the remaining cost by its percentage in turn, so reductions compound: a cost
    /// of 20 with two 10 percent chips becomes 18, then 16.2.
    /// </summary>
    public void RaiseHeat(float heatCost) {
        for(int i = 0; i < chipList.Count; i++) {
            heatCost -= heatCost * chipList[i].GetValuePercentHeatCostReduction() / 100;
        }
        CurrentHeat += heatCost;
    }
    #endregion Heat related
    #region EXP & Level related
    /// <summary>
    /// Adds experience and levels up while the cumulative threshold is met, so one large gain can
    /// give several levels, up to level 999. Side 0 passes the percent of progress from the current
    /// level's threshold to the next to GamePresentation: at level 2 the thresholds are 10 and 30,
    /// so 20 experience gives 50.
    /// </summary>
    public void GainEXP(int amount) {
        if(level < 999) {
            experience += amount;
            characterObject.ShowNotice(NoticeType.EXP, "EXP+ " + amount);
            
            while(level < 999 && experience >= expToLevelUp) {
                LevelUp();
            }
            // For UI - Should re-design
            if(OwnerSide == 0) {
                GamePresentation.OnUnitGainEXP((float)(experience - lastEXPToLevelUp) * 100 / (expToLevelUp - lastEXPToLevelUp));
            }
        }
    }

    /// <summary>
    /// Cumulative experience needed to leave currentLevel, equal to 10 times the sum of 1 to
    /// currentLevel: 10, 30, 60 and 100 for levels 1 to 4. The recursion depth equals the level.
    /// </summary>
    private int EXPToLevelUp(int currentLevel) {
        int result = 10 * currentLevel;
        if(currentLevel > 1) {
            result += EXPToLevelUp(currentLevel - 1);
        }
        return result;
    }

    private void LevelUp() {
        LevelUpWithoutSave();
        characterObject.StartCoroutine(IELevelUpVisualEffect(0));
    }

    /// <summary>
    /// Applies one level without the visual effect: adds a skill point, rolls stat gains and skill
    /// upgrades, heals fully, clears heat, notifies GameModel and the health bar, then advances the
    /// experience threshold and the HP growth tier.
    /// </summary>
    public void LevelUpWithoutSave() {
        level++;

        SkillPoints++;
        if(level == 999) {
            canGetEXP = false;
        }

        RandomizeStatGain();
        // If GameModel allows skill number 0 for this character, every learned skill gets a roll;
        // otherwise only learned skills that are themselves allowed do.
        if(GameModel.CanUnitLearnSkill(characterNumber, 0)) {
            RandomizeSkillLearn();
        } else {
            for(int i = 0; i < LearnedSkills.Count; i++) {
                if(GameModel.CanUnitLearnSkill(characterNumber, LearnedSkills[i].skillNumber)) {
                    RandomizeSkillLearn(LearnedSkills[i]);
                }
            }
        }
        _Heal(FinalMaxHP);
        if(CurrentHeat > 0) {
            float originalHeat = CurrentHeat;
            ReduceHeat(originalHeat);
        }

        GameModel.OnUnitLevelUp(this);

        characterObject.healthBarScript.OnCharacterLevelUp(level);

        lastEXPToLevelUp = expToLevelUp;
        expToLevelUp = EXPToLevelUp(level);
        // HP growth switches to the mid rate at level 5 and the high rate at level 10; from 15,
        // every fifth level adds the previous rate. With rates 2, 3 and 5, level 15 gives 8, level
        // 20 gives 13 and level 25 gives 21. The new rate applies from the next roll, since
        // RandomizeStatGain has already run.
        if(level == 5) {
            prevTierHPGain = HPGainPerLevel;
            HPGainPerLevel = HPGainPerLevelMid;
        }
        if(level == 10) {
            prevTierHPGain = HPGainPerLevel;
            HPGainPerLevel = HPGainPerLevelHigh;
        }
        if(level >= 15 && level % 5 == 0) {
            float _buffer = HPGainPerLevel;
            HPGainPerLevel += prevTierHPGain;
            prevTierHPGain = _buffer;
        }
        if(OwnerSide == 0) {
            GamePresentation.UpdateUnitStatusString(this);
        }
    }
    private System.Collections.IEnumerator IELevelUpVisualEffect(float delay) {
        yield return new UnityEngine.WaitForSeconds(delay);
        UnityEngine.GameObject levelUpFxObj = EffectManager.ShowEffect(GraphicalEffect.LevelUp, characterObject.transform.position, 1f);
        levelUpFxObj.transform.parent = characterObject.transform;

        SoundManager.PlayClipEnum(SoundClipEnum.level_up);
    }

    /// <summary>
    /// Resets max health and attack damage to their base values; modifiers are stored separately,
    /// so level-up gains survive this.
    /// </summary>
    private void UpdateMainStats() {
        _maxHealth = baseHP;

        _attackDamage = baseAttackDamage;
    }

    /// <summary>
    /// Rolls each stat separately with its own percent chance and adds any gain to the skill
    /// modifier. Most stats are rolled only when GameModel neither restricts that tech for this
    /// character nor denies the gain. For side 0, the current values and the gains go into two
    /// parallel string arrays, indexed by stat, for the level-up display.
    /// </summary>
    private void RandomizeStatGain() {
        string[] normalBufferArray = new string[100];
        // Values are recorded before any gain, so the display shows old values beside the gains.
        normalBufferArray[0] = "Max Health: " + FinalMaxHP;

        normalBufferArray[1] = "Attack Damage: " + FinalAttackDamage;
        if(GameModel.CanGainStatByTech(TechEnum.ATTACKSPEED, this)) {
            normalBufferArray[2] = "Attack Speed: " + FinalSpeed;
        }
        if(GameModel.CanGainStatByTech(TechEnum.RANGE, this)) {
            normalBufferArray[3] = "Range: " + FinalRange;
        }
        if(GameModel.CanGainStatByTech(TechEnum.ARMOR, this)) {
            normalBufferArray[4] = "Armor: " + FinalArmor;
        }
        if(GameModel.CanGainStatByTech(TechEnum.MOVEMENT, this)) {
            normalBufferArray[5] = "Movement: " + FinalMovement;
        }
        if(GameModel.CanGainStatByTech(TechEnum.REGEN, this)) {
            normalBufferArray[6] = "HP Regen: " + FinalHealthRegen;
        }
        if(GameModel.CanGainStatByTech(TechEnum.LIFESTEAL, this)) {
            normalBufferArray[7] = "Life Steal: " + FinalLifeSteal;
        }
        if(GameModel.CanGainStatByTech(TechEnum.PARALYZE, this)) {
            normalBufferArray[8] = "Paralyze: " + FinalBash;
        }
        if(GameModel.CanGainStatByTech(TechEnum.KNOCKBACK, this)) {
            normalBufferArray[9] = "Knock Back: " + FinalKnockBack;
        }

        string[] buffBufferArray = new string[100];

        LastHpGrowth = 0;
        // 70 percent chance. Side 0 units gain five times the per-level rate, other sides the rate
        // itself unless they are the main villain, and the gain also heals through ModifierMaxHP.
        if(UnityEngine.Random.Range(0, 100) < 70) {
            if(OwnerSide == 0) {
                LastHpGrowth = (int)(5 * HPGainPerLevel);
                ModifierMaxHP += LastHpGrowth;
                buffBufferArray[0] = "+" + LastHpGrowth;
            } else {
                LastHpGrowth = (int)HPGainPerLevel;
                if(GameModel.MainVillain == characterNumber) {
                    LastHpGrowth = (int)(5 * HPGainPerLevel);
                }
                ModifierMaxHP += LastHpGrowth;
            }
        }

        // Keeps only the fractional carry: with a rate of 0.8, side 0 gets 1.6, adds 1 and keeps
        // 0.6; the next success gives 2.2, adds 2 and keeps 0.2. Doubling also doubles the carry.
        LastDamageGrowth -= UnityEngine.Mathf.FloorToInt(LastDamageGrowth);
        if(UnityEngine.Random.Range(0, 100) < 50) {
            if(OwnerSide == 0) {
                LastDamageGrowth += 2 * AttackDamageGainPerLevel;
                bool isDoubled = ShouldDoubleDamageGrowth();
                if(isDoubled) {
                    LastDamageGrowth *= 2;
                }
                ModifierAttackDamage += UnityEngine.Mathf.FloorToInt(LastDamageGrowth);
                buffBufferArray[1] = "+" + UnityEngine.Mathf.FloorToInt(LastDamageGrowth);
                if(isDoubled) {
                    buffBufferArray[1] += "***";
                }
            } else {
                // Enemy damage gain is not floored, so fractional rates add directly to the float
                // modifier.
                if(GameModel.MainVillain != characterNumber) {
                    ModifierAttackDamage += AttackDamageGainPerLevel;
                } else {
                    ModifierAttackDamage += 2 * AttackDamageGainPerLevel;
                }
            }
        }

        if(!GameModel.IsTechRestricted(TechEnum.ATTACKSPEED, characterNumber) && GameModel.CanGainStatByTech(TechEnum.ATTACKSPEED, this)) {
            LastSpeedGrowth = 0;
            if(UnityEngine.Random.Range(0, 100) < 50) {
                // Attack speed rises by 0.1, or 0.2 when a chip doubles it, and ModifierSpeed
                // updates the attack animation speed.
                LastSpeedGrowth = 0.1f;
                bool isDoubled = ShouldDoubleSpeedGrowth();
                if(isDoubled) {
                    LastSpeedGrowth *= 2;
                }
                ModifierSpeed += LastSpeedGrowth;
                buffBufferArray[2] = "+" + LastSpeedGrowth;
                if(isDoubled) {
                    buffBufferArray[2] += "***";
                }
            }
        }
        if(!GameModel.IsTechRestricted(TechEnum.RANGE, characterNumber) && GameModel.CanGainStatByTech(TechEnum.RANGE, this)) {
            LastRangeGrowth = 0;
            if(UnityEngine.Random.Range(0, 100) < 20) {
                LastRangeGrowth = 1;
                ModifierRange += 1;
                buffBufferArray[3] = "+1";
            }
        }
        if(!GameModel.IsTechRestricted(TechEnum.ARMOR, characterNumber) && GameModel.CanGainStatByTech(TechEnum.ARMOR, this)) {
            LastArmorGrowth = 0;
            if(UnityEngine.Random.Range(0, 100) < 50) {
                LastArmorGrowth = 5f;
                ModifierArmor += 5f;
                buffBufferArray[4] = "+5";
            }
        }
        if(!GameModel.IsTechRestricted(TechEnum.MOVEMENT, characterNumber) && GameModel.CanGainStatByTech(TechEnum.MOVEMENT, this)) {
            // The doubling check runs before the roll here, unlike damage and speed, but it only
            // matters when the roll succeeds.
            bool isDoubled = ShouldDoubleMovementGrowth();
            LastMovementGrowth = 0;
            if(UnityEngine.Random.Range(0, 100) < 50) {
                LastMovementGrowth = 0.2f;
                if(isDoubled) {
                    LastMovementGrowth *= 2;
                }
                ModifierMovement += LastMovementGrowth;
                buffBufferArray[5] = "+" + LastMovementGrowth;
            }
        }
        if(!GameModel.IsTechRestricted(TechEnum.REGEN, characterNumber) && GameModel.CanGainStatByTech(TechEnum.REGEN, this)) {
            LastHPRegenGrowth = 0;
            if(UnityEngine.Random.Range(0, 100) < 25) {
                LastHPRegenGrowth = 1;
                ModifierHealthRegen += 1;
                buffBufferArray[6] = "+1";
            }
        }
        if(!GameModel.IsTechRestricted(TechEnum.LIFESTEAL, characterNumber) && GameModel.CanGainStatByTech(TechEnum.LIFESTEAL, this)) {
            LastLifeStealGrowth = 0;
            if(UnityEngine.Random.Range(0, 100) < 50) {
                LastLifeStealGrowth = 5;
                ModifierLifeSteal += 5;
                buffBufferArray[7] = "+5";
            }
        }
        // Paralyze is offered only while fewer than two units on this side have it.
        if(!GameModel.IsTechRestricted(TechEnum.PARALYZE, characterNumber)
            && GameModel.CanGainStatByTech(TechEnum.PARALYZE, this)
            && GameModel.CountUnitWithParalyze(OwnerSide) < 2) {
            LastBashGrowth = 0;
            if(UnityEngine.Random.Range(0, 100) < 50) {
                // Side 0 gains 10; other sides gain 5 while the modifier is below 40 and 0 after
                // that.
                if(OwnerSide == 0) {
                    LastBashGrowth = 10;
                } else if(ModifierBash < 40) {
                    LastBashGrowth = 5;
                }
                ModifierBash += LastBashGrowth;
                buffBufferArray[8] = "+" + LastBashGrowth;
            }
        }
        if(!GameModel.IsTechRestricted(TechEnum.KNOCKBACK, characterNumber) && GameModel.CanGainStatByTech(TechEnum.KNOCKBACK, this)) {
            LastKnockBackGrowth = 0;
            if(UnityEngine.Random.Range(0, 100) < 70) {
                LastKnockBackGrowth = 10;
                ModifierKnockBack += 10;
                buffBufferArray[9] = "+10";
            }
        }
        if(OwnerSide == 0) {
            GamePresentation.ActivateLevelUpEffectProcess(normalBufferArray, buffBufferArray);
        }
    }

    /// <summary>
    /// Rolls, for every learned skill, whether it levels up after a level up.
    /// </summary>
    private void RandomizeSkillLearn() {
        for(int i = 0; i < LearnedSkills.Count; i++) {
            RandomizeSkillLearn(LearnedSkills[i]);
        }
    }

    /// <summary>
    /// Levels the skill up, with LearnChance as the percent chance, while it can still be leveled.
    /// Success resets the failure counter; failures are counted only for side 0.
    /// </summary>
    private void RandomizeSkillLearn(Skill learnedSkill) {
        if(learnedSkill.CanBeLeveledUp()) {
            int index = LearnedSkills.IndexOf(learnedSkill);
            if(UnityEngine.Random.Range(0, 100) < learnedSkill.LearnChance()) {
                LevelUpSkill(index);
                learnedSkill.LearnAttempFailed = 0;
            } else {
                if(OwnerSide == 0) {
                    learnedSkill.LearnAttempFailed++;
                }
            }
        }
    }

    /// <summary>
    /// Check the call chain
    /// Caller(Projectile etc) -> CharScrip, OnkilledAnEnemy() -> 
    /// if this is summoned, ownerUnit is the ..., else (this is the parent)
    /// If this is parent, Gain exp then update defeated enemy count + 1 and tell its chips.
    /// </summary>
    /// <param name="enemyUnit"></param>
    public virtual void OnKilledAnEnemy(CharacterScript enemyUnit) {
        // The recursion climbs the ownerUnit chain until it reaches a unit with no owner, which
        // gets the experience and the kill count.
        if(ownerUnit != null) {
            ownerUnit.OnKilledAnEnemy(enemyUnit);
        } else {
            if(canGetEXP) {
                int gotEXP = enemyUnit.expValue;
                GainEXP(gotEXP);
            }
            DefeatedEnemiesCount++;
            for(int i = 0; i < chipList.Count; i++) {
                chipList[i].OnKilledAnEnemy(enemyUnit);
            }
        }
    }
	#endregion EXP & Level related
	/// <summary>
	/// True as soon as any chip asks for doubling; several such chips still only double once.
	/// </summary>
	private bool ShouldDoubleDamageGrowth() {
        for(int i = 0; i < chipList.Count; i++) {
            if(chipList[i].ShouldDoubleDamageGrowth()) {
                return true;
            }
        }
        return false;
    }

    private bool ShouldDoubleSpeedGrowth() {
        for(int i = 0; i < chipList.Count; i++) {
            if(chipList[i].ShouldDoubleSpeedGrowth()) {
                return true;
            }
        }
        return false;
    }

    private bool ShouldDoubleMovementGrowth() {
        for(int i = 0; i < chipList.Count; i++) {
            if(chipList[i].ShouldDoubleMovementGrowth()) {
                return true;
            }
        }
        return false;
    }
    public virtual void OnCharacterBorn(CharacterScript newBornChar) {

    }


    /// <summary>
    /// Ignored while dying. Counts ailments with the same number; if fewer than NumberOfStacks
    /// exist, the new one is added with CurrentOfStacks set to that count and started. Otherwise it
    /// is dropped, but the last match takes its duration if longer: at 1 stack, an existing stun
    /// with 2 left and a new one with 5 leave one stun with 5. The new ailment's effect object is
    /// destroyed whenever a match exists.
    /// </summary>
    public void AddAilment(Ailment ailment) {
        if(!isDying) {
            Ailment ailmentBufferContainer = null;
            int ailmentCount = 0;
            for(int i = 0; i < ailmentList.Count; i++) {
                if(ailmentList[i].ailmentNumber == ailment.ailmentNumber) {
                    UnityEngine.Object.Destroy(ailment.AssociatedEffectObj);
                    ailmentBufferContainer = ailmentList[i];
                    ailmentCount++;
                }
            }

            if(ailmentCount < ailment.NumberOfStacks) {
                ailmentList.Add(ailment);
                ailment.unit = this;
                ailment.CurrentOfStacks = ailmentCount;
                ailment.OnAddAilment();
            } else {
                if(ailmentBufferContainer != null && ailment.EffectDuration > ailmentBufferContainer.EffectDuration) {
                    ailmentBufferContainer.EffectDuration = ailment.EffectDuration;
                }
            }
        }
    }

    public void RemoveAilment(Ailment ailment) {
        ailmentList.Remove(ailment);
        ailment.OnRemoveAilment();
    }

    /// <summary>
    /// Walks backwards so removing a match does not skip the next entry.
    /// </summary>
    public void RemoveAilmentByType(AilmentEnum ailmentType) {
        int type = (int)ailmentType;
        for(int i = ailmentList.Count - 1; i >= 0; i--) {
            if(ailmentList[i].ailmentNumber == type) {
                RemoveAilment(ailmentList[i]);
            }
        }
    }

    public bool ContainsAilment(AilmentEnum ailmentType) {
        for(int i = 0; i < ailmentList.Count; i++) {
            if(ailmentList[i].ailmentNumber == (int)ailmentType) {
                return true;
            }
        }
        return false;
    }

    public void PlayMoveSound() {
        specifiedScript.PlayMoveSound();
    }

    #region AI
    /// <summary>
    /// Runs the current state's routine; only Idling, Attacking and LostControl have one. Attacking
    /// acts only while targets are detected, but adds to outOfAttackRangeDuration every frame.
    /// </summary>
    private void PerformState(float deltaTime) {
        timeUnderState += deltaTime;
        switch(CurrentState) {
        case CharacterState.Idling:
            _PerformIdling(deltaTime);
            break;
        case CharacterState.Attacking:
            if(isAttackableCharacterDetected) {
                _PerformAttacking(deltaTime);
            }
            outOfAttackRangeDuration += deltaTime;
            break;
        case CharacterState.LostControl:
            _PerformLostControl(deltaTime);
            break;
        }
    }
    /// <summary>
    /// Once per second, switches to Attacking through StopMoving if any target is attackable.
    /// </summary>
    private void _PerformIdling(float deltaTime) {
        timeSinceLastUpdateIdle += deltaTime;
        if(timeSinceLastUpdateIdle > updateIdleInterval) {
            timeSinceLastUpdateIdle -= updateIdleInterval;
            if(IsAttackableCharactersDetected()) {
                characterObject.StopMoving(CharacterState.Attacking);
            }
        }
    }

    /// <summary>
    /// Chooses an action at most once per pick interval, not within that interval of the last
    /// attack, and only when able to attack and not already mid-attack.
    /// </summary>
    private void _PerformAttacking(float deltaTime) {

        if(timeSinceLastPickAction >= pickNewActionInterval
            && timeSinceLastAttack >= pickNewActionInterval) {
            // Subtracting keeps the timer from drifting; the increment below runs every frame.
            timeSinceLastPickAction -= pickNewActionInterval;
            if(CanAttack()
                && !isPerformingAttackAction
                ) {
                DetermineAttackOption(deltaTime); // move to attack | attack | skill
            }
        }
        timeSinceLastPickAction += deltaTime;

        timeSinceLastUpdateMoveAttackPath += deltaTime;
    }

    /// <summary>
    /// Among targets in range, picks the one with the highest attack damage per current health: 20
    /// / 100 = 0.2 loses to 15 / 30 = 0.5. With nothing in range, it takes the nearest attackable
    /// enemy. TryToAttack then attacks or moves.
    /// </summary>
    private void DetermineAttackOption(float deltaTime) {
        chosenTargetEnemy = null;
        System.Collections.Generic.List<CharacterScript> targets = new System.Collections.Generic.List<CharacterScript>();

        #region find best kill monster | nearest monster
        for(int i = 0; i < attackableList.Count; i++) {
            if(IsTargetInRange(attackableList[i].characterObject.myTransform.position)) {
                targets.Add(attackableList[i]);
            }
        }
        float bestDamageDivCurrHealth = 0;
        for(int i = 0; i < targets.Count; i++) {
            if(((float)targets[i].FinalAttackDamage / targets[i].CurrentHealth) > bestDamageDivCurrHealth) {
                bestDamageDivCurrHealth = ((float)targets[i].FinalAttackDamage / targets[i].CurrentHealth);
                chosenTargetEnemy = targets[i];
            }
        }
        if(chosenTargetEnemy == null) {
            float nearestDistance = 9999f;
            for(int i = 0; i < attackableList.Count; i++) {
                float distance = UnityEngine.Vector3.Distance(characterObject.myTransform.position, attackableList[i].characterObject.myTransform.position);
                if(distance < nearestDistance) {
                    nearestDistance = distance;
                    chosenTargetEnemy = attackableList[i];
                }
            }
        }
        #endregion find best kill monster | nearest monster

        if(chosenTargetEnemy != null) {
            TryToAttack(deltaTime, chosenTargetEnemy.characterObject);
        }
    }

    /// <summary>
    /// While not moving, sends the unit to a random movable square anywhere on the map.
    /// </summary>
    private void _PerformLostControl(float deltaTime) {
        if(!characterObject.IsMoving) {
            System.Collections.Generic.List<UnityEngine.Vector2> movableSquares = new System.Collections.Generic.List<UnityEngine.Vector2>(Map.GetAllMovableSquares());
            int _random = UnityEngine.Random.Range(0, movableSquares.Count);
            UnityEngine.Vector2 _coor = movableSquares[_random];
            characterObject.SetMovePlan(_coor);
        }
    }

    /// <summary>
    /// Out of range, the unit moves. In range with the cooldown ready, it attacks and resets
    /// outOfAttackRangeDuration. In range with more than 0.2 seconds of cooldown left, a unit that
    /// can move and kite moves instead. Movement is replanned at most once per path interval,
    /// kiting when possible and otherwise closing in.
    /// </summary>
    private void TryToAttack(float deltaTime, CharacterObject enemyCObj) {
        if(!CanAttack()) {
            return;
        }
        bool shouldMove = false;
        if(!IsTargetInRange(enemyCObj.myTransform.position)) {
            shouldMove = true;
        } else if(CanAttack() && AttackCooldown <= 0) {
            outOfAttackRangeDuration = 0f;
            characterObject.StopMoving(CharacterState.Attacking);
            Attack(enemyCObj.characterScript);
        } else if(AttackCooldown > 0.2
            &&  CanMove() && CanKite()) {
            shouldMove = true;
        }

        if(shouldMove
            && timeSinceLastUpdateMoveAttackPath >= updateMoveAttackPathInterval) {
            if(CanKite()) {
                characterObject.MoveToKite(enemyCObj.characterScript, FinalRange, null);
            } else if(CanMove()) {
                characterObject.MoveToAttack(enemyCObj.characterScript, FinalRange, null);
            }
            timeSinceLastUpdateMoveAttackPath -= updateMoveAttackPathInterval;
        }
    }
    private bool IsAttackableCharactersDetected() {
        return attackableList.Count > 0;
    }

    /// <summary>
    /// Rebuilds the list from the opposite side's units and keeps only targetable ones; 1 -
    /// OwnerSide pairs side 0 with side 1.
    /// </summary>
    private void CheckAttackable() {
        attackableList.Clear();
        System.Collections.Generic.List<CharacterScript> enemies = GameModel.Units[1 - OwnerSide];
        for(int i = 0; i < enemies.Count; i++) {
            if(enemies[i].IsTargetable()) {
                attackableList.Add(enemies[i]);
            }
        }
    }

    /// <summary>
    /// Deactivates the old state first, resets the state timer, then runs per-state setup.
    /// LostControl also sets stateAfterMove, so StopMoving returns the unit to LostControl after
    /// each random move.
    /// </summary>
    public void StateActivate(CharacterState stateToActivate) {
        StateDeactivate();

        timeUnderState = 0;
        CurrentState = stateToActivate;

        switch(stateToActivate) {
        case CharacterState.Idling:
            _ActivateIdleState();
            break;
        case CharacterState.MovingToAttack:
            _ActivateMovingToAttackState();
            break;
        case CharacterState.Attacking:
            _ActivateAttack();
            break;
        case CharacterState.LostControl:
            stateAfterMove = CharacterState.LostControl;
            break;
        }
    }

    private void _ActivateIdleState() {
        timeSinceLastUpdateIdle = 0;
    }
    private void _ActivateMovingToAttackState() {
        stateAfterMove = CharacterState.Attacking;
    }

    private void _ActivateAttack() {
        timeSinceLastPickAction = pickNewActionInterval;
    }
    /// <summary>
    /// Leaving UsingSkill clears ActingSkill, which lets Update resume cooldowns.
    /// </summary>
    public void StateDeactivate() {
        CharacterState state = CurrentState;
        switch(state) {
        case CharacterState.UsingSkill:
            ActingSkill = null;
            break;
        }
    }
    #endregion AI
    #region Skill
    /// <summary>
    /// Passive skills are disabled before leveling and cast again afterwards, so their effects are
    /// applied at the new level. The cooldown is reset only when the character is above level 1.
    /// Spends one skill point and, for side 0, shows a learned or upgraded message.
    /// </summary>
    public void LevelUpSkill(int skillIndex) {
        if(LearnedSkills[skillIndex].Type == ActivateType.Passive) {
            LearnedSkills[skillIndex].OnDisabled();
        }
        LearnedSkills[skillIndex].LevelUp();

        if(Level > 1) {
            LearnedSkills[skillIndex].ResetCooldown();
        }
        if(LearnedSkills[skillIndex].Type == ActivateType.Passive) {
            LearnedSkills[skillIndex].OnCast();
        }

        SkillPoints--;
        if(OwnerSide == 0) {
            if(LearnedSkills[skillIndex].Level == 1) {
                GameManager.ShowDialog("You have learned <color=yellow>" + LearnedSkills[skillIndex].SkillName + "</color>", 4f, DialogPosEnum.CENTER);
            } else {
                GameManager.ShowDialog("You have upgrade <color=yellow>" + LearnedSkills[skillIndex].SkillName + "</color> to level " + LearnedSkills[skillIndex].Level, 4f, DialogPosEnum.CENTER);
            }
        }
    }

    /// <summary>
    /// Notifies everything that reacts to this unit casting: ailments only while invisible, every
    /// other performing skill, and chips. It then refreshes move speed.
    /// </summary>
    public void OnCast(Skill castedSkill) {
        // Invisible
        if(isInvisible) {
            for(int i = ailmentList.Count - 1; i >= 0; i--) {
                ailmentList[i].OnCastSkill(castedSkill);
            }
        }
        for(int i = PerformingSkill.Count - 1; i >= 0; i--) {
            if(PerformingSkill[i] != castedSkill) {
                PerformingSkill[i].OnCastingOtherSkill(castedSkill);
            }
        }
        for(int i = ChipList.Count - 1; i >= 0; i--) {
            ChipList[i].OnCastSkill();
        }
        characterObject.MoveSpeed = FinalMovement;
    }

    /// <summary>
    /// Builds a temporary Skill only to ask it; nothing is added to LearnedSkills.
    /// </summary>
    public bool IsSkillLearnable(int numberToCheck) {
        Skill buf = new Skill(numberToCheck, this);
        return buf.IsSkillLearnable(this);
    }

    public bool IsNotSkillMaxLevel(int skillIndex) {
        return LearnedSkills[skillIndex].IsNotSkillMaxLevel();
    }

    /// <summary>
    /// Returns 0 when the skill is not learned, the same as an unlearned level.
    /// </summary>
    public int GetSkillLevelByNumber(int numberToCheck) {
        for(int i = 0; i < LearnedSkills.Count; i++) {
            if(LearnedSkills[i].skillNumber == numberToCheck) {
                return LearnedSkills[i].Level;
            }
        }
        return 0;
    }
    public Skill GetSkillByNumber(int skillNumber) {
        for(int i = 0; i < LearnedSkills.Count; i++) {
            if(LearnedSkills[i].skillNumber == skillNumber) {
                return LearnedSkills[i];
            }
        }
        return null;
    }
    #endregion Skill
    #region Chip
    /// <summary>
    /// Wraps the chip info for this unit, and the first chip of each number on the unit becomes the
    /// leader chip. The chip's heat reduction is added to the item modifier.
    /// </summary>
    public void AddChip(BoostChipInfo chipInfo) {
        Chip _chip = new Chip(chipInfo, this);
        if(!hasAssignedLeaderchips[chipInfo.chipNumber]) {
            _chip.isLeaderChip = true;
            hasAssignedLeaderchips[chipInfo.chipNumber] = true;
        }
        chipList.Add(_chip);
        _chip.OnAddChip();
        ModifierItemHeatReduction += _chip.GetValueHeatReduction();
    }

    public void RemoveChip(Chip _chip) {
        chipList.Remove(_chip);
        _chip.OnRemoveChip();

    }

    public bool ContainsChip(ChipEnum chipType) {
        for(int i = 0; i < chipList.Count; i++) {
            if(chipList[i].ChipNumber == (int)(chipType)) {
                return true;
            }
        }
        return false;
    }

    public System.Collections.Generic.List<Chip> GetAllChipsByType(ChipEnum chipType) {
        System.Collections.Generic.List<Chip> result = new System.Collections.Generic.List<Chip>();
        for(int i = 0; i < chipList.Count; i++) {
            if(chipList[i].ChipNumber == (int)(chipType)) {
                result.Add(chipList[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Not a pure query: when a RiskyRepairMethod chip is present, the first chip that allows a
    /// free repair fires its effect before true is returned. Revive calls it once per revival.
    /// </summary>
    public bool CanRepairNotCost() {
        if(ContainsChip(ChipEnum.RiskyRepairMethod)) {
            for(int i = 0; i < ChipList.Count; i++) {
                if(ChipList[i].CanRepairNotCost()) {
                    ChipList[i].OnActiveEffect(null);
                    return true;
                }
            }
        }
        return false;
    }
    #endregion Chip
}
