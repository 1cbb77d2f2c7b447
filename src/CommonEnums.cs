/// <summary>
/// Declares the shared enums and plain data structs that give game concepts numbers: skill
/// activation kinds, status ailments, animations, character states, chips, cursor modes, damage
/// types, graphical effects, loot, sounds, techs and turn phases. Nothing here has behaviour, but
/// the numbers matter wherever a member is cast to or compared as an integer. Many enums mix
/// implicit and explicit values. A member without a value takes the previous member's value plus
/// one, so inserting or removing a line can shift every implicit member after it up to the next
/// explicit value. The structs are value types for character stats, minion upgrade counts and
/// ranking rows.
/// </summary>
public enum ActivateType
{
	/// <summary>
	/// None is -1, so Passive takes 0 and the rest count up to Fire at 12.
	/// </summary>
	None = -1,
	Passive,
	Stance,
	SpearAttack,
	ShieldAttack,
	SwordAttack,
	Heal,
	Spell,
	Shout,
	Buff,
	Gun,
	Ice,
	Force,
	Fire
}

/// <summary>
/// Stun through Stop run 1 to 34 implicitly. A field of this type left at its default holds 0,
/// which names no member.
/// </summary>
public enum AilmentEnum
{
	Stun = 1,
	ReduceMS,
	ReduceAS,
	Stick,
	Taunted,
	BoostArmor,
	Invulnerable,
	ReduceArmorPercent,
	Poison,
	ReduceADPercent,
	ReflectDamage,
	Silence,
	BoostMResist,
	BoostAS,
	BoostMS,
	BlockDamagePercent,
	Burn,
	Blind,
	Melt,
	Chilled,
	PoisonedByString,
	SlowMSByWater,
	SharkTeeth,
	BattleLust,
	DueList,
	StickyGum,
	AgilityAD,
	Untargetable,
	ReflectTrueDamage,
	Freeze,
	SlowByIceCC,
	BoostAD,
	BoostRangeMelee,
	Stop,
	/// <summary>
	/// Immobile is pinned to 36, so 35 is unused. The members after it sit in a separate explicit
	/// range, 101 to 112.
	/// </summary>
	Immobile = 36,
	Dodge = 101,
	PiercingBullet = 102,
	Invisible = 103,
	AbsoluteInvisible = 104,
	BlizzardIceCC = 105,
	BoostTakenDamage = 106,
	ReduceMRes = 107,
	IceEnchant = 108,
	ReflectMirrorBarrier = 109,
	BlockMirrorBarrier = 110,
	LostControl = 111,
	FlammableOil = 112,
}

/// <summary>
/// Members are ordered by name, not by value. Large explicit values are scattered among a small
/// running sequence, and each member after one of them is pinned back into that sequence. For
/// example, get_hit = 14 follows gatling_gun_flying_up at 1303; without its explicit value, get_hit
/// would become 1304.
/// </summary>
public enum AnimationEnum
{
	attack = 1,
	attack01,
	attack02,
	attack_end,
	attack2,
	buff = 500,
	transform_start = 6,
	transform_end,
	transform_active,
	block,
	big_ball = 900,
	bombard,
	damaged = 10,
	dash_end,
	dash_start,
	die,
	flying_fist = 1300,
	gatling_gun_landing,
	gatling_gun_shooting,
	gatling_gun_flying_up,
	get_hit = 14,
	great_sword_start,
	great_sword_end,
	idle,
	idle2,
	idle3,
	idle4,
	idle_shield = 21,
	jump_shot,
	/// <summary>
	/// jump_slash_start and jump_slash_end take 221 and 222. kick is then pinned to 23 to resume
	/// the small sequence after jump_shot at 22.
	/// </summary>
	jump_slash_start = 221,
	jump_slash_end,
	kick = 23,
	long_neck_big_mouth_start = 2300,
	long_neck_big_mouth_active,
	long_neck_big_mouth_end,
	move = 2310,
	power_fist = 2311,
	punch = 24,
	release,
	reserved_slash,
	run = 27,
	shield_bash = 28,
	shout = 29,
	skill1 = 2900,
	skill1_end,
	skill2 = 2902,
	skill3,
	slash = 30,
	switch_weapon = 3000,
	roll = 31,
	rolling_start,
	rolling_end,
	start_charge = 34,
	takeDamage = 35,
	thousand_kg = 3500,
	thrust = 36,
	thrust_end,
	thrust_start,
	thrust_sword = 39,
	whirwind_slash = 43,
}

/// <summary>
/// Starts at 1, so default(CharacterState) is 0 and matches none of the states.
/// </summary>
public enum CharacterState
{
	Idling = 1,
	Moving,
	Attacking,
	MovingToAttack,
	Kiting,
	Dying,
	UsingSkill,
	LostControl
}

/// <summary>
/// This is a value type, so assigning or passing a CharacterInfo copies every field, and edits to
/// the copy do not reach the original. rangeType is a string here, separate from the RANGETYPE
/// enum.
/// </summary>
public struct CharacterInfo {
	public int characterNumber;
	public string rangeType;
	public int range;
	public int health;
	public float healthPerLevel;
	public int damage;
	public float damagePerLevel;
	public float speed;
	public int durability;
	public float movement;
	public string description;
	public string skill1Description;
	public string skill2Description;
	public string skill3Description;
}

public enum ChipEnum {
	WaterRecycle = 1,
	FlammableOil,
	ResourceToolkit,
	ReRepair,
	Electrika,
	ForceShield,
	CrazyBoard,
	WaterLeak,
	ElectricRod,
	WaterRePlan,
	RiskyRepairMethod,
	WaterRecycle2,
	ElectricLeak,
	CooldownModule,
	WaterCooling,
	StrengthBoost,
	SpeedBoost,
	SpeedCooling,
	IceFist,
	MovementBoost,
	SkillRush,
	StrengthStudy,
	SturdyBody
}

/// <summary>
/// Same order as ChipEnum but starting at 0, so each member is one below its ChipEnum match, for
/// example Sturdy_Body 22 against SturdyBody 23. The pairing holds only while both lists are edited
/// together.
/// </summary>
public enum ChipNameEnum {
	Water_Recycle,
	Flammable_Oil,
	Resource_Toolkit,
	Rerepair,
	Electrika,
	Force_Shield,
	Crazy_Board,
	Water_Leak,
	Electric_Rod,
	Water_Replan,
	Risky_Repair_Method,
	Water_Recycle_2,
	Electric_Leak,
	CoolDown_Module,
	Water_Cooling,
	Strength_Boost,
	Speed_Boost,
	Speed_Cooling,
	Ice_Fist,
	Movement_Boost,
	Skill_Rush,
	Strength_Study,
	Sturdy_Body
}

/// <summary>
/// Nine shapes, 0 to 8, so an unset field reads as Square1Shape.
/// </summary>
public enum ChipShapeType {
	Square1Shape,
	Square2Shape,
	Square3Shape1,
	Square3Shape2,
	Square4Shape1,
	Square4Shape2,
	Square4Shape3,
	Square4Shape4,
	Square4Shape5
}

public enum ChipType
{
	Basic = 1,
	Attack,
	Defend,
	Risk,
	Heat,
	Resource
}

public enum CursorModeEnum
{
	NORMAL,
	MOVE,
	BUSY,
	SKILL,
	ATTACK,
	INSPECT,
	RESPAWN
}

/// <summary>
/// Starts at 1, so 0 is not a damage type.
/// </summary>
public enum DamageTypeEnum {
	Physical = 1,
	Magical,
	TrueDamage
}

public enum DialogPosEnum
{
	CENTER,
	RIGHTBOTTOM
}


public enum GIFTNAMEENUM
{
	SkillHighlight = 1,
	ScoreRoundAnimation,
	ScoreUnderline,
	HighScoreReachedEffect
}

/// <summary>
/// BlueHighlight is pinned to 1, so 0 is unnamed even though it is the value of an unset field.
/// None is -1.
/// </summary>
public enum GraphicalEffect
{
    None = -1,
    BlueHighlight = 1,
    RedHighlight,
    YellowHighlight,
    LightRedHighlight, 
    ThreatHighlight, 
    AudioLoopPlayer = 13, 
    SilentCube, 
    SilentFX, 
    BurningBright, 
    FireBurn, 
    Stun, 
    LevelUp, 
    HitByClaw, 
    HitByCannonBlue, 
    /// <summary>
    /// HitByCannonYellow jumps to 2100. HitByClaw45 is pinned to 22 to continue after
    /// HitByCannonBlue at 21.
    /// </summary>
    HitByCannonYellow = 2100, 
    HitByClaw45 = 22, 
    HitByNormal, 
    Startled, 
    Immobilize, 
    SoulFX, 
    WrenchyRepairTower, 
    Explosion, 
    BlueFlag, 
    WrenchyInvisibleWave, 
    AcidBomb, 
    DieEffect, 
    ThreatSpotlight, 
    HitByAnti, 
    HitByFire, 
    RedFlag,
    ActiveGear,
    SpitFire ,
    BorderedLighRedHighlight= 43,

    CableNexChain ,
    RollingGroundSmoke ,
    FlashingSpear ,
    Slow ,
    TeritoryMark = 48 ,
    FlipCoin = 51 ,
    EnergyRingPrefab,
    /// <summary>
    /// HeadStatus = 68 sits between EnergyRingPrefab (52) and VortexGround, which is pinned to 53
    /// so the run continues. That run reaches SpringTail at 67, and LifeSteal is pinned to 69 to
    /// step over HeadStatus. C# allows two members with the same value without error, so an
    /// inserted line here could silently duplicate a number.
    /// </summary>
    HeadStatus = 68 ,
    VortexGround = 53 ,
    VortexGroundOut ,
    HitByAcid ,
    AntiMatterHit ,
    BlueCylinder ,
    FightingRegionMark ,
    StickyGum ,
    GunSmoke ,
    AreaOfEffect ,
    Arrow ,
    CycloneFX ,
    BigCannonCharge ,
    AirPressure ,
    CycloneUpwardFX ,
    SpringTail ,
    LifeSteal = 69 ,
    LifeSteal_1 ,
    GatlingGun = 71,
    IngameWater ,
    SplashDrop ,
    Timer ,
    SandStorm ,
    WallParentNormal ,
    WallParentSand ,
    AntiMatterPlane ,
    YellowFlag ,
    FloorBrickNormal ,
    FloorBrickSand ,
    Whirlwind ,	
    PoisonCloud ,	
    ForceShield ,	
    WaterCooling ,	
    StrengthBoost ,	
    SpeedBoost ,	
    ResearchParticle ,	
    WaterReplan ,	
    MovementBoost ,	
    IncreaseDamageLoop ,
    AcidZone ,
    HitByLight = 94 ,
    CannoneerOverdrive = 100 ,
    GroundShooting ,
    Jammed = 103 ,
    JammickSkill1End ,
    JammickSkill1Start ,
    JammickNormalShot ,
    JammickSkill2End ,
    JammickSkill2Start ,
    JammingField ,
    PowerfulGum = 112 ,
    Heal = 113 ,
    ProtectionShield ,
    WindWall ,
    BlastEffect ,
    FireBreath ,
    GroundImpact ,
    ForceFieldBase = 119 ,
    Broken = 120 ,
    BrokenRed ,
    FlammableOil = 122 ,
    FlammableOilHit ,
    Electricka = 124 ,
    CrazyBoard ,
    ElectricRod = 126 ,
    IceFist = 127 ,

    WaterFountain = 128 ,   // Water Fountain
    Revive = 129 ,          // Revive
    SlideTrail = 130 ,      // SlideTrail
    HealthParticle = 131 ,
    PickupHeart = 132 ,

    /// <summary>
    /// From here every value is explicit and the numbers are not contiguous.
    /// </summary>
    RollurFortressShot = 1039 ,
    FireBall = 1040 ,
    BigFuckingRocket = 1041 ,
    PoisonBall = 1042 ,
    LightArrow = 1043 ,
    Bullet = 1049 ,
    MagicBullet = 1050 ,
    PhoenixBullet = 1061 ,
    MimicKnife = 1086 ,
    WingeralRocket = 1095 ,	
    IceArrow = 1097 ,
    PoisonArrow = 1098 ,

    SplashBall = 1107 ,
    CannonBall = 1108 ,
    GumAmmo = 1109 ,
    JumpShotCannonBall = 1110 ,
    BigCannonBall = 1111 ,
    BombardBall = 1112 ,
    AntiBall = 1113 ,
    AngelBolt = 1114 ,
}

/// <summary>
/// None is -1, so NormalChip through Unstable run 0 to 3, and a default LootType is NormalChip, not
/// None.
/// </summary>
public enum LootType
{
	None = -1,
	NormalChip,
	RareChip,
	LegendChip,
	Unstable
}

/// <summary>
/// Copying this struct copies the List reference, so both copies share one list.
/// default(MinionInfo) has supportedTechs null.
/// </summary>
public struct MinionInfo {
	public int unitNumber;
	public int hpBoostedTimes;
	public int damageBoostedTimes;
	public System.Collections.Generic.List<TechEnum> supportedTechs;
}

public enum MoveSoundType
{
	SingleStep = 1,
	Loop
}

/// <summary>
/// Value 3 is skipped: DAMAGE_BY_ENEMY is pinned to 4, which makes DAMAGE_BY_REFLECT 5 and EXP 6.
/// </summary>
public enum NoticeType
{
	DAMAGE,
	HEAL,
	STATUS,
	DAMAGE_BY_ENEMY = 4,
	DAMAGE_BY_REFLECT,
	EXP
}

public enum POPUPID
{
	general,
	toggleThreat,
	nextThreat,
	prevThreat,
	moveButton,
	attackButton,
	endturn
}

/// <summary>
/// Explicit 1 to 3, so 0 is not a range type.
/// </summary>
public enum RANGETYPE{
	INSTANT = 1,
	PROJECTILE = 2,
	LINE = 3
}

public struct RankingUserDetail {
	public int rank;
	public string displayName;
	public int score;
}

public enum SkillFormEnum
{
	Normal = 1,
	Power,
	Finish = 3
}

/// <summary>
/// Members fall into explicit blocks, listed in this order: 0 to 13, 300 to 330, 50 to 59, 107 to
/// 169, and 201 to 228.
/// </summary>
public enum SoundClipEnum {
	main_theme = 0,
	a_whale_with_legs = 1,
	space_walk = 2,
	tech1 = 4,
	gaseous_tethanus = 5,
	StoneForest = 7,
	osn2u = 8,
	running_wild = 9,
	AdvancingtheTroops = 10,
	BuildupforBattle = 11,
	ReadyfortheFight = 12,
	TheFinalAct = 13,

	Classic_Rock_01 = 300,
	Contemporary_Rock_01 = 301,
	Contemporary_Rock_28 = 302,
	Corporate_Industrial_4_13 = 303,
	Corporate_Industrial_5_29 = 304,
	lose = 310,
	_344_Cynic = 320,
	Alexander_Ehlers_Flags = 321,
	Battle = 322,
	beauty_of_chaos = 323,
	mad_scientist_0 = 324,
	MysticalCaverns = 325,
	Neostead_Breathing = 326,
	Omens = 327,
	Snowfall_Looped_ver_0 = 328,
	Space_Sprinkles_0 = 329,
	theme_song_0 = 330,

	move_spring = 50,
	move_pin,
	move_foot,
	move_matress,
	move_chain,
	move_fan,
	move_float,
	move_wheel,
	move_wing,
	move_light,
	/// <summary>
	/// bombard to explodemini run 107 to 119, ending just below Jammick_shot = 120. Adding a member
	/// inside this run would give explodemini 120, the same value as Jammick_shot, which C# accepts
	/// without an error.
	/// </summary>
	bombard = 107,
	gatling_gun,
	rocket_launch,
	Missile_Explosion,
	claw_attack,
	claw_double_attack,
	electricity_high_spark,
	normal_attack_01,
	metal_collide,
	medium_impact,
	twist_cable,
	small_rocket_launch,
	explodemini,          

	Jammick_shot = 120,
	Jamming = 121,
	magnetic_field_4 = 122,
	Jamming_Field = 123,
	Swooshing_2,
	Chem_Sat,
	air_pressure,
	wind_wall,
	heaven_wind,
	heaven_blessing,
	chem_sat_manh,
	anti_skill,
	anti_engine,
	wormhole,
	roll_start,
	roll_loop,
	transform1,
	transform2,

	Swooshing = 138,
	_40_Cal_Gun_Shot,
	repair_tower_rising,
	heal,
	Invisible_Sound_Effect,
	Cannon,
	Haste,
	land_on_metal,
	Cannon_big,
	gum_shot,
	acid_burn,
	powerful_gum_shot,
	slide,
	Swooshing_2_single,
	flamethrower,
	fire_ball,
	Fire_Burning = 154,

	/// <summary>
	/// Explicit 155, the value that follows Fire_Burning 154.
	/// </summary>
	Arrow = 155,
	Arrow_powerful,
	reload,
	shotgun_fire,
	burn,
	fortress_transform,
	roll_transform,
	bullet_hit_multiple,
	throw_bomb,
	anti_skill_explosion,
	whirlwind,
	cable_fly,
	energy_swosh,
	violent_wind,
	electrical_burst,

	/// <summary>
	/// build_fx1 through ArcadeBeep03 run 201 to 228, all implicit after the first.
	/// </summary>
	build_fx1 = 201,
	build_fx2,
	build_fx3,
	build_fx4,
	build_fx5,
	build_fx6,
	win_smooth_09,
	lose_sci_fi,
	build_robot,
	break_ground,
	button_hover,
	button_click,
	brick_fall,
	brick_fall_stop,
	ground_break_debris_2,
	obstacle_rise,
	obstacle_rise_stop,
	clock_tick,
	level_up,
	fail,
	can_build,
	destroyed,
	energy_burst,
	whirlwind_alarm,
	sandstorm_loop,
	gain_chip,
	ArcadeBeep02,
	ArcadeBeep03

}

public enum TechEnum {
	RANGE = 1,
	ATTACKSPEED,
	KNOCKBACK,
	HIGHTJUMP,
	REGEN,
	LIFESTEAL,
	PARALYZE,
	ARMOR,
	MOVEMENT
}

/// <summary>
/// The explicit values leave 3, 5 and 7 unused, and MAPEVENT follows STARTGAME as 9. A default
/// TurnPhaseEnum is LOADING (0), not NONE.
/// </summary>
public enum TurnPhaseEnum {
	NONE = -1,
	LOADING,
	DEPLOY,
	WAIT,
	ATTACK = 4,
	ENDGAME = 6,
	STARTGAME = 8,
	MAPEVENT
}

public enum TutorialStep
{
	/// <summary>
	/// The steps are numbered 0 to 4 in the listed order.
	/// </summary>
	ChooseChip,
	MoveChip,
	ConfirmChip,
	AnalyzeChip,
	SwitchWeapon
}
