/// <summary>
/// Shared tables and Resources paths. Every array is indexed by a game number (difficulty level,
/// unit number, skill number, chip number, ailment number); index 0 is a placeholder wherever the
/// numbers start at 1.
/// </summary>
public static class Common {

	#region Difficulty
	// Index = GameManager.DifficultLevel (1..4). scoreToUnlock[k] is the score to beat at unlocked
	// level k to unlock level k + 1, so it is one shorter than difficultyName and [0] is unused.
	// Each kill scores the difficulty level, so every step asks for 50 kills.
	public static string[] difficultyName = new string[]{
		"",
		"Easy",
		"Normal",
		"Hard",
		"Insane"
	};
	/// <summary>
	/// At Normal (level 2) the bar is 100. Insane (level 4) has no entry because no level lies
	/// above it, and scoreToUnlock[4] is out of range.
	/// </summary>
	public static int[] scoreToUnlock = new int[]{0, 50, 100, 150};
	#endregion

	#region Units
	// Index = unit number 1..15 (CharacterObject.characterNumber); [0] unused.
	public static string[] characterPrefabs = new string[]{
		"",
		"Prefabs/Characters/Dualklaw",
		"Prefabs/Characters/CableNex",
		"Prefabs/Characters/Wingenal",
		"Prefabs/Characters/Jammick",
		"Prefabs/Characters/WP00",
		"Prefabs/Characters/WhiteKnight",
		"Prefabs/Characters/AntiBot",
		"Prefabs/Characters/Rollur",
		"Prefabs/Characters/Wrenchy",
		"Prefabs/Characters/Cannoneer",
		"Prefabs/Characters/Gumshot",
		"Prefabs/Characters/FlameTongue",
		"Prefabs/Characters/BlueArrow",
		"Prefabs/Characters/Amstrong",
		"Prefabs/Characters/Angel01"
	};
	/// <summary>
	/// Display names, indexed like characterPrefabs. Some differ from the prefab and header names
	/// by a space: unit 2 is "Cable Nex" here and "CableNex" there.
	/// </summary>
	public static string[] characterNames = new string[]{
		"",
		"Dualklaw",
		"Cable Nex",
		"Wingenal",
		"Jammick",
		"WP00",
		"White Knight",
		"Anti Bot",
		"Rollur",
		"Wrenchy",
		"Cannoneer",
		"Gumshot",
		"Flame Tongue",
		"Blue Arrow",
		"Amstrong",
		"Angel01"
	};
	// Index = skill number; unit n owns skills 3n-2, 3n-1, 3n (LearnableSkills). [0] is a dummy.
	public static string[] skillNames = new string[]{
		"Dummy",
		// 1-3 Dualklaw
		"Life Steal",
		"Double Claw",
		"Paralyze",
		// 4-6 Cable Nex
		"Cable Chain",
		"Long Neck Bite",
		"Cable Fly",
		// 7-9 Wingenal
		"Air Pressure",
		"Wind Wall",
		"Rocket Strike",
		// 10-12 Jammick
		"Lose Control",
		"Jamming Shot",
		"Jamming Field",
		// 13-15 WP00
		"Acid Bomb",
		"Acid Zone",
		"Poison Cloud",
		// 16-18 White Knight
		"Silent Cube",
		"Shield Bash",
		"Whirlwind Slash",
		// 19-21 Anti Bot
		"Anti Matter",
		"Anti Engine",
		"Wormhole",
		// 22-24 Rollur
		"Rolling Crush",
		"Fortress Mode",
		"Gatling Gun",
		// 25-27 Wrenchy
		"Repair Tower",
		"Invisible Wave",
		"Quick Fix",
		// 28-30 Cannoneer
		"Overdrive",
		"Jump Shot Cannon",
		"Knockback Cannon",
		// 31-33 Gumshot
		"Sticky Gum",
		"Powerful Gum",
		"Gum Slide",
		// 34-36 Flame Tongue
		"Fire Breath",
		"Fire Ball",
		"Burning Bright",
		// 37-39 Blue Arrow
		"Powerful Arrow",
		"Light Arrow",
		"Slow Shot",
		// 40-42 Amstrong
		"Flying Fist",
		"Power Fist",
		"Thousand Kg",
		// 43-45 Angel01
		"Heaven Blessing",
		"Protection Shield",
		"Heaven Wind"
	};
	/// <summary>
	/// Not a path: it does not start with Prefabs/Effects/, so the effect registration pass skips
	/// it.
	/// </summary>
	public static string enemyTag = "Enemy";
	#endregion

	#region Ailments
	// Index = AilmentEnum value (1..112); numbers without a member get a generic name.
	public static string[] ailmentNames = CreateAilmentNames();

	/// <summary>
	/// Runs once, through the ailmentNames initializer. Every slot starts with the generic name and
	/// the lines below overwrite the known ones, so a value with no line still gets a name and
	/// never null.
	/// </summary>
	static string[] CreateAilmentNames(){
		// Sized to FlammableOil's value plus one, so FlammableOil is the highest index. A member
		// with a larger value would fall outside the array.
		string[] names = new string[(int)AilmentEnum.FlammableOil + 1];
		for (int i = 0; i < names.Length; i++) {
			names[i] = "Ailment";
		}
		// Each line writes at its enum value, so the order of these lines does not matter; if two
		// members shared a value, the later line's name would stay.
		names[(int)AilmentEnum.Stun] = "Stun";
		names[(int)AilmentEnum.ReduceMS] = "Reduce Move Speed";
		names[(int)AilmentEnum.ReduceAS] = "Reduce Attack Speed";
		names[(int)AilmentEnum.Stick] = "Stick";
		names[(int)AilmentEnum.Taunted] = "Taunted";
		names[(int)AilmentEnum.BoostArmor] = "Boost Armor";
		names[(int)AilmentEnum.Invulnerable] = "Invulnerable";
		names[(int)AilmentEnum.ReduceArmorPercent] = "Reduce Armor";
		names[(int)AilmentEnum.Poison] = "Poison";
		names[(int)AilmentEnum.ReduceADPercent] = "Reduce Attack Damage";
		names[(int)AilmentEnum.ReflectDamage] = "Reflect Damage";
		names[(int)AilmentEnum.Silence] = "Silence";
		names[(int)AilmentEnum.BoostMResist] = "Boost Magic Resist";
		names[(int)AilmentEnum.BoostAS] = "Boost Attack Speed";
		names[(int)AilmentEnum.BoostMS] = "Boost Move Speed";
		names[(int)AilmentEnum.BlockDamagePercent] = "Block Damage";
		names[(int)AilmentEnum.Burn] = "Burn";
		names[(int)AilmentEnum.Blind] = "Blind";
		names[(int)AilmentEnum.Melt] = "Melt";
		names[(int)AilmentEnum.Chilled] = "Chilled";
		names[(int)AilmentEnum.PoisonedByString] = "Poisoned By String";
		names[(int)AilmentEnum.SlowMSByWater] = "Slowed By Water";
		names[(int)AilmentEnum.SharkTeeth] = "Shark Teeth";
		names[(int)AilmentEnum.BattleLust] = "Battle Lust";
		// The DueList member is shown as "Duel".
		names[(int)AilmentEnum.DueList] = "Duel";
		names[(int)AilmentEnum.StickyGum] = "Sticky Gum";
		names[(int)AilmentEnum.AgilityAD] = "Agility Attack Damage";
		names[(int)AilmentEnum.Untargetable] = "Untargetable";
		names[(int)AilmentEnum.ReflectTrueDamage] = "Reflect True Damage";
		names[(int)AilmentEnum.Freeze] = "Freeze";
		names[(int)AilmentEnum.SlowByIceCC] = "Slowed By Ice";
		names[(int)AilmentEnum.BoostAD] = "Boost Attack Damage";
		names[(int)AilmentEnum.BoostRangeMelee] = "Boost Melee Range";
		names[(int)AilmentEnum.Stop] = "Stop";
		names[(int)AilmentEnum.Immobile] = "Immobile";
		names[(int)AilmentEnum.Dodge] = "Dodge";
		names[(int)AilmentEnum.PiercingBullet] = "Piercing Bullet";
		names[(int)AilmentEnum.Invisible] = "Invisible";
		names[(int)AilmentEnum.AbsoluteInvisible] = "Absolute Invisible";
		names[(int)AilmentEnum.BlizzardIceCC] = "Blizzard";
		names[(int)AilmentEnum.BoostTakenDamage] = "Boost Taken Damage";
		names[(int)AilmentEnum.ReduceMRes] = "Reduce Magic Resist";
		names[(int)AilmentEnum.IceEnchant] = "Ice Enchant";
		names[(int)AilmentEnum.ReflectMirrorBarrier] = "Reflect Mirror Barrier";
		names[(int)AilmentEnum.BlockMirrorBarrier] = "Block Mirror Barrier";
		names[(int)AilmentEnum.LostControl] = "Lost Control";
		names[(int)AilmentEnum.FlammableOil] = "Flammable Oil";
		return names;
	}
	#endregion

	#region Chips
	// Index = chip number (ChipEnum, 1..23); [0] is the dummy chip. Names go into the chip save
	// string, so they must stay non-empty and free of ':' and ','.
	public static string[] chipNames = new string[]{
		"Dummy",
		"Water Recycle",
		"Flammable Oil",
		"Resource Toolkit",
		"Rerepair",
		"Electrika",
		"Force Shield",
		"Crazy Board",
		"Water Leak",
		"Electric Rod",
		"Water Replan",
		"Risky Repair Method",
		"Water Recycle 2",
		"Electric Leak",
		"Cooldown Module",
		"Water Cooling",
		"Strength Boost",
		"Speed Boost",
		"Speed Cooling",
		"Ice Fist",
		"Movement Boost",
		"Skill Rush",
		"Strength Study",
		"Sturdy Body"
	};
	// Filled with string.Format(format, chip.DescriptionInfo()); {0} is the only placeholder.
	public static string[] chipDescriptions = new string[]{
		"{0}",
		"Each hit heals {0}",
		"Hits oil the target (power {0})",
		"+{0} tactic point capture speed",
		"+{0} durability",
		"3 hits on a target stun it for {0}s",
		"Below 20% HP: {0}% HP shield",
		"+{0}% critical chance",
		"Hits leak {0} HP/sec for 3s",
		"{0}% of hit damage splashes nearby",
		"+{0} HP/sec out of battle",
		"{0}% chance of a free repair",
		"{0}% of hit damage back as HP",
		"Skills deal {0} damage around you",
		"-{0}% skill heat cost",
		"-{0} heat per kill",
		"{0}% chance to double damage growth",
		"{0}% chance to double speed growth",
		"+{0} heat cooling",
		"Ice Fist after {0} hits on a target",
		"{0}% chance to double move growth",
		"+{0} movement after a skill",
		"+{0} damage every 2s for 120s",
		"{0}% chance to survive a fatal hit"
	};

	// Stars shown for a chip level, in the same tiers as the chips' own level steps:
	// 1-7 one star, 8-14 two, 15 and up three. Never more than 3 (three star slots).
	public static int ChipStar(int level){
		// Zero and negative levels show no stars. Level 7 gives 1, 8 and 14 give 2, and 15 or 99
		// give 3.
		if (level <= 0)
			return 0;
		if (level <= 7)
			return 1;
		if (level <= 14)
			return 2;
		return 3;
	}

	// The level does not change the wording; an unknown chip number gets the bare value.
	public static string GetChipDescriptionFormat(int chipNumber, int level){
		// Only chip numbers 1..23 pass this test; 0, negatives and 24 or more get the bare "{0}".
		// Chip 5 gives "3 hits on a target stun it for {0}s" at any level.
		if (chipNumber > 0 && chipNumber < chipDescriptions.Length)
			return chipDescriptions[chipNumber];
		return "{0}";
	}
	#endregion

	#region Resources paths: units, board and map
	/// <summary>
	/// Built by HealthBarPrefab. It lies outside Prefabs/Effects/, so the reflection pass in
	/// RegisterBattlePrefabs does not take it.
	/// </summary>
	public static string healthBarPrefabsPath = "Prefabs/HealthBar";
	// Also the HeadStatus effect.
	public static string headStatusPrefabsPath = "Prefabs/HeadStatus";
	/// <summary>
	/// Registered by RegisterChipBoardPrefabs with a flat box collider, a ClickChipCell script and
	/// two renderer children.
	/// </summary>
	public static string chipCellPrefab = "Prefabs/ChipCell";
	/// <summary>
	/// Outside Prefabs/Effects/, so the effect pass does not register it.
	/// </summary>
	public static string obstaclePrefabPath = "Prefabs/Obstacles/ObstacleCube";
	// Effect AudioLoopPlayer; the same prefab as SoundManager's loop player.
	public static string audioSourcePrefabPath = "Prefabs/AudioSource";
	#endregion

	#region Resources paths: effects
	// Every effect prefab is "Prefabs/Effects/" + its GraphicalEffect name.

	// Highlights, flags and markers
	public static string blueHighlightPrefabPath = "Prefabs/Effects/BlueHighlight";
	/// <summary>
	/// Each path in this region becomes a prefab through the reflection pass over Common's public
	/// static string fields. Effect has no branch for the highlights, so they are empty roots.
	/// Renaming a field leaves its prefab registered, but a path moved out of Prefabs/Effects/ is
	/// dropped from the pass.
	/// </summary>
	public static string redHighlightPrefabPath = "Prefabs/Effects/RedHighlight";
	public static string yellowHighlightPrefabPath = "Prefabs/Effects/YellowHighlight";
	// Shared by LightRedHighlight and ThreatHighlight.
	public static string lightRedHighlightPrefabPath = "Prefabs/Effects/LightRedHighlight";
	public static string borderedLightRedHighlightPrefab = "Prefabs/Effects/BorderedLighRedHighlight";
	/// <summary>
	/// The flags, marks, the timer and the gear below have no branch in Effect either, so each
	/// registers as an empty root.
	/// </summary>
	public static string blueFlagPrefabPath = "Prefabs/Effects/BlueFlag";
	public static string redFlagPrefabPath = "Prefabs/Effects/RedFlag";
	public static string flagPrefabPath = "Prefabs/Effects/YellowFlag";
	public static string threatSpotlightPrefab = "Prefabs/Effects/ThreatSpotlight";
	public static string fightingRegionMarkPrefab = "Prefabs/Effects/FightingRegionMark";
	public static string teritoryMarkPrefabPath = "Prefabs/Effects/TeritoryMark";
	public static string startledMarkPrefabPath = "Prefabs/Effects/Startled";
	public static string jammedMarkPrefabPath = "Prefabs/Effects/Jammed";
	public static string timerObjPrefabPath = "Prefabs/Effects/Timer";
	public static string activeGearPrefabPath = "Prefabs/Effects/ActiveGear";

	// Map pieces
	public static string floorBrickPrefab = "Prefabs/Effects/FloorBrickNormal";
	/// <summary>
	/// None of the map pieces, through the sand storm, has a branch in Effect, so each is an empty
	/// root.
	/// </summary>
	public static string floorBrickSandPrefab = "Prefabs/Effects/FloorBrickSand";
	public static string wallParentNormalPrefabPath = "Prefabs/Effects/WallParentNormal";
	public static string wallParentSandPrefabPath = "Prefabs/Effects/WallParentSand";
	public static string brokenBottomPrefab = "Prefabs/Effects/Broken";
	public static string brokenRedPrefab = "Prefabs/Effects/BrokenRed";
	public static string ingameWaterPrefab = "Prefabs/Effects/IngameWater";
	public static string sandStormPrefab = "Prefabs/Effects/SandStorm";

	// Hits
	public static string hitEffectNormalPrefab = "Prefabs/Effects/HitByNormal";
	/// <summary>
	/// No hit effect has a branch in Effect; all nine register as empty roots.
	/// </summary>
	public static string hitEffectLightPrefab = "Prefabs/Effects/HitByLight";
	public static string hitEffectAcidPrefab = "Prefabs/Effects/HitByAcid";
	public static string hitEffectAntiPrefab = "Prefabs/Effects/HitByAnti";
	public static string hitEffectCannonBluePrefab = "Prefabs/Effects/HitByCannonBlue";
	public static string hitEffectCannonYellowPrefab = "Prefabs/Effects/HitByCannonYellow";
	public static string hitEffectClawPrefab = "Prefabs/Effects/HitByClaw";
	public static string hitEffectClaw45Prefab = "Prefabs/Effects/HitByClaw45";
	public static string hitEffectFirePrefab = "Prefabs/Effects/HitByFire";

	// Projectiles
	public static string arrowPrefab = "Prefabs/Effects/Arrow";
	/// <summary>
	/// Maps to the LightArrow script in the projectiles table, which gives the prefab that script
	/// and a trigger sphere.
	/// </summary>
	public static string lightArrowPrefab = "Prefabs/Effects/LightArrow";
	public static string wingeralRocketPrefab = "Prefabs/Effects/WingeralRocket";
	public static string bigFuckingRocketPrefab = "Prefabs/Effects/BigFuckingRocket";
	public static string jammickNormalShootPrefab = "Prefabs/Effects/JammickNormalShot";
	public static string cannonBallPrefab = "Prefabs/Effects/CannonBall";
	/// <summary>
	/// Maps to the SplashBullet script in the projectiles table.
	/// </summary>
	public static string splashBallPrefab = "Prefabs/Effects/SplashBall";
	public static string bigCannonBallPrefab = "Prefabs/Effects/BigCannonBall";
	/// <summary>
	/// Not in the projectiles table, so unlike CannonBall and BigCannonBall it registers as an
	/// empty root, with no script or collider.
	/// </summary>
	public static string jumshotCannonBallPrefab = "Prefabs/Effects/JumpShotCannonBall";
	/// <summary>
	/// Maps to the Bombard script in the projectiles table.
	/// </summary>
	public static string bombardPrefab = "Prefabs/Effects/BombardBall";
	public static string gumAmmoPrefab = "Prefabs/Effects/GumAmmo";
	public static string antiBallPrefab = "Prefabs/Effects/AntiBall";
	/// <summary>
	/// Maps to the AngelBall script in the projectiles table.
	/// </summary>
	public static string angelBoltPrefab = "Prefabs/Effects/AngelBolt";
	/// <summary>
	/// Also absent from the projectiles table, so it is an empty root.
	/// </summary>
	public static string fireBallPrefab = "Prefabs/Effects/FireBall";
	public static string rollurFortressShitPrefab = "Prefabs/Effects/RollurFortressShot";

	// Unit and skill effects
	public static string stunPrefab = "Prefabs/Effects/Stun";
	/// <summary>
	/// Unlike stunPrefab, which gets a particle system on its root, this path registers as an empty
	/// root.
	/// </summary>
	public static string slowPrefab = "Prefabs/Effects/Slow";
	public static string immobilizeEffectPrefab = "Prefabs/Effects/Immobilize";
	public static string levelUpFxPrefab = "Prefabs/Effects/LevelUp";
	/// <summary>
	/// Gets a Debris child with a mesh renderer.
	/// </summary>
	public static string dieEffectPrefab = "Prefabs/Effects/DieEffect";
	/// <summary>
	/// Gets a Particles child that carries the ReviveEffect script, and a ReviveBox child one unit
	/// up whose transform that script is given.
	/// </summary>
	public static string dieReviveEffectPrefab = "Prefabs/Effects/Revive";
	public static string explosionPrefab = "Prefabs/Effects/Explosion";
	public static string blastPrefab = "Prefabs/Effects/BlastEffect";
	public static string areaOfEffectPrefab = "Prefabs/Effects/AreaOfEffect";
	/// <summary>
	/// Gets the HealthPickUp script and a 1 x 1 x 1 box that is not marked as a trigger.
	/// </summary>
	public static string healthParticlePrefab = "Prefabs/Effects/HealthParticle";
	public static string pickupHeartFxPrefab = "Prefabs/Effects/PickupHeart";
	/// <summary>
	/// Shares the LifeStealFx script with lifeStealPrefab.
	/// </summary>
	public static string researchPaticleFxPrefab = "Prefabs/Effects/ResearchParticle";
	/// <summary>
	/// Gets the same LifeStealFx as ResearchParticle. lifeStealRedPrefab is a different path and
	/// stays an empty root.
	/// </summary>
	public static string lifeStealPrefab = "Prefabs/Effects/LifeSteal";
	public static string soulFXPrefab = "Prefabs/Effects/SoulFX";
	public static string silentCubePrefab = "Prefabs/Effects/SilentCube";
	public static string silentFXPrefab = "Prefabs/Effects/SilentFX";
	public static string burningBrightPrefab = "Prefabs/Effects/BurningBright";
	public static string fireBurnFxPrefab = "Prefabs/Effects/FireBurn";
	public static string fireBreathPrefab = "Prefabs/Effects/FireBreath";
	public static string spitFirePrefab = "Prefabs/Effects/SpitFire";
	public static string acidBombFxPrefab = "Prefabs/Effects/AcidBomb";
	public static string acidZoneFxPrefab = "Prefabs/Effects/AcidZone";
	public static string poisonCloudFxPrefab = "Prefabs/Effects/PoisonCloud";
	public static string antiMatterPrefab = "Prefabs/Effects/AntiMatterPlane";
	public static string antiMatterHitPrefab = "Prefabs/Effects/AntiMatterHit";
	public static string blueCylinderFXPrefab = "Prefabs/Effects/BlueCylinder";
	public static string cableNexChainPrefab = "Prefabs/Effects/CableNexChain";
	public static string airPressurePrefab = "Prefabs/Effects/AirPressure";
	public static string windWallPrefab = "Prefabs/Effects/WindWall";
	public static string cycloneFXPrefab = "Prefabs/Effects/CycloneFX";
	public static string cycloneUpwardFXPrefab = "Prefabs/Effects/CycloneUpwardFX";
	public static string whirlwindFxPrefab = "Prefabs/Effects/Whirlwind";
	public static string vortexGroundPrefab = "Prefabs/Effects/VortexGround";
	public static string vortexGroundOutPrefab = "Prefabs/Effects/VortexGroundOut";
	public static string jammickSkill1StartPrefab = "Prefabs/Effects/JammickSkill1Start";
	public static string jammickSkill1EndPrefab = "Prefabs/Effects/JammickSkill1End";
	public static string jammickSkill2StartPrefab = "Prefabs/Effects/JammickSkill2Start";
	public static string jammickSkill2EndPrefab = "Prefabs/Effects/JammickSkill2End";
	public static string jammingFieldPrefab = "Prefabs/Effects/JammingField";
	public static string rollingGroundSmokeFxPrefab = "Prefabs/Effects/RollingGroundSmoke";
	public static string gatlingGunPrefab = "Prefabs/Effects/GatlingGun";
	public static string groundShootingPrefab = "Prefabs/Effects/GroundShooting";
	public static string groundImpactPrefab = "Prefabs/Effects/GroundImpact";
	public static string wrenchyRepairTowerFxPrefab = "Prefabs/Effects/WrenchyRepairTower";
	public static string wrenchyInvisibleWaveFxPrefab = "Prefabs/Effects/WrenchyInvisibleWave";
	public static string bigCannonChargeFxPrefab = "Prefabs/Effects/BigCannonCharge";
	public static string cannoneerOverdrivePrefab = "Prefabs/Effects/CannoneerOverdrive";
	public static string springTailPrefab = "Prefabs/Effects/SpringTail";
	public static string slideTrailPrefab = "Prefabs/Effects/SlideTrail";
	public static string splashDropFXPrefab = "Prefabs/Effects/SplashDrop";
	public static string stickyGumPrefabPath = "Prefabs/Effects/StickyGum";
	public static string powerfulGumFxPrefab = "Prefabs/Effects/PowerfulGum";
	public static string healPrefab = "Prefabs/Effects/Heal";
	public static string protectionShieldFxPrefab = "Prefabs/Effects/ProtectionShield";
	public static string forceShield1Prefab = "Prefabs/Effects/ForceFieldBase";
	/// <summary>
	/// Gets two particle children, Drops and Splash.
	/// </summary>
	public static string WaterReplanPrefab = "Prefabs/Effects/WaterReplan";

	// Chip effects
	public static string lifeStealRedPrefab = "Prefabs/Effects/LifeSteal_1";
	/// <summary>
	/// Of the chip effects, only ElectricRod has a branch in Effect; the rest register as empty
	/// roots.
	/// </summary>
	public static string flammableOilPrefab = "Prefabs/Effects/FlammableOil";
	public static string flammableOilHitPrefab = "Prefabs/Effects/FlammableOilHit";
	public static string electrickaPrefab = "Prefabs/Effects/Electricka";
	/// <summary>
	/// A different path from forceShield1Prefab (ForceFieldBase); both register as empty roots.
	/// </summary>
	public static string forceShield2Prefab = "Prefabs/Effects/ForceShield";
	public static string crazyBoardPrefab = "Prefabs/Effects/CrazyBoard";
	public static string WaterFountainPrefab = "Prefabs/Effects/WaterFountain";
	/// <summary>
	/// Gets a Rod child with a mesh renderer.
	/// </summary>
	public static string electricRodPrefab = "Prefabs/Effects/ElectricRod";
	public static string waterCoolingPrefab = "Prefabs/Effects/WaterCooling";
	public static string strengthBoostPrefab = "Prefabs/Effects/StrengthBoost";
	public static string speedBoostPrefab = "Prefabs/Effects/SpeedBoost";
	public static string movementBoostPrefab = "Prefabs/Effects/MovementBoost";
	public static string iceFistPrefab = "Prefabs/Effects/IceFist";
	public static string increaseDamageLoopPrefab = "Prefabs/Effects/IncreaseDamageLoop";
	#endregion
}
