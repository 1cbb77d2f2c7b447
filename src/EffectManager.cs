/*
 * Keeps one pool of GameObjects for each GraphicalEffect value, and shows, times and hides
 * particle effects from those pools through static calls on a single manager instance. ShowEffect
 * picks the effect's list and reuses an entry parked above y = 500; when none is free,
 * CreateSingleEffect loads and instantiates the prefab into that same list. ShowEffect then moves
 * the object to the requested position and restarts its particle systems, legacy emitters and
 * SpecifiedEffect. Unless the duration is 9999 or more, it schedules IEHide, which stops emission,
 * waits out the particle tail and parks the object at y = 1000, inactive, under effectPoolParent.
 * The delayed variants are coroutines that run on the same manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds every pool as an instance field, so the pools live only as long as the component that
/// staticScript points to. Each static entry point reaches them through that field, either directly
/// or by calling ShowEffect.
/// </summary>
public class EffectManager : MonoBehaviour {

	#region ALL ATTRIBUTE
	/// <summary>
	/// The single instance that all static methods act on. Awake sets it, and ShowEffect creates a
	/// new one when it is null. Unity's overloaded comparison also reports it as null once the
	/// component has been destroyed, so a destroyed manager is replaced by a fresh one with empty
	/// pools. ShowEffectNoReturn, ShowEffectNoReturnTrackUnit, HideImmediately and both Hide
	/// overloads use it before any creation could happen, so they need an instance to exist
	/// already.
	/// </summary>
	private static EffectManager staticScript;
	
	/// <summary>
	/// Only the on-demand creation inside ShowEffect assigns this. For an instance set up by Awake
	/// alone it keeps its null value, and parked objects are then reparented to null, which puts
	/// them at the scene root.
	/// </summary>
	private Transform effectPoolParent = null;//The parent zone to record the Effect not in using

	/// <summary>
	/// Effects listed here skip the free-slot test. ShowEffect returns the first live entry of
	/// their list even while that entry is on screen. For ActiveGear, one object is therefore
	/// created and then moved on each call until it is destroyed.
	/// </summary>
	private GraphicalEffect[] singularEffects = new GraphicalEffect[]{GraphicalEffect.ActiveGear};

	/// <summary>
	/// ShowEffectAutoHide appends each object it shows here, with no hide scheduled. A pooled
	/// object that is shown again this way is appended again, so the same object can appear more
	/// than once.
	/// </summary>
	private List<GameObject> autohideEffectObject = new List<GameObject>();

    #region ALL EFFECTS		
	/// <summary>
	/// One list per effect kind, holding that kind's objects whether they are on screen or parked.
	/// An entry counts as free when its y is above 500, which HideImmediately and IEHide ensure by
	/// moving it to y = 1000. Entries destroyed elsewhere become Unity-null and are pruned the next
	/// time ShowEffect scans that list. ShowEffect's switch selects a list and CreateSingleEffect's
	/// matching case fills it, so both switches must name the same field for an effect.
	/// </summary>
	private List<GameObject> acidBombObj = new List<GameObject>();		
	private List<GameObject> acidZoneObj = new List<GameObject>();		
	/// <summary>
	/// ActiveGear is singular, so ShowEffect adds to this list only while it holds no live entry;
	/// otherwise the first live entry is taken again.
	/// </summary>
	private List<GameObject> activeGearObj = new List<GameObject>();
	private List<GameObject> airPressureObj = new List<GameObject>();		
	private List<GameObject> antiMatterHitObj = new List<GameObject>();
	private List<GameObject> antiMatterPlaneObj = new List<GameObject>();		
	private List<GameObject> areaOfEffectObj = new List<GameObject>();		
	private List<GameObject> arrowObjs=new List<GameObject>();		
	/// <summary>
	/// Pooled like the visual effects. ShowEffect positions and activates it, then iterates over
	/// whatever ParticleSystem or ParticleEmitter children it has.
	/// </summary>
	private List<GameObject> audioLoopPlayerObj = new List<GameObject>();		
	private List<GameObject> bigCannonBallObj = new List<GameObject>();		
	private List<GameObject> bigCannonChargeFxObj = new List<GameObject>();		
	private List<GameObject> blastEffectObj = new List<GameObject>();		
	private List<GameObject> blueCylinderObj = new List<GameObject>();		
	private List<GameObject> blueHighlightObj = new List<GameObject>();		
	private List<GameObject> blueFlagObj = new List<GameObject>();		
    private List<GameObject> borderedLightRedHighlightObj = new List<GameObject>();		
	private List<GameObject> brokenEffectObj = new List<GameObject>();		
	private List<GameObject> brokenRedEffectObj = new List<GameObject>();		
	private List<GameObject> burningBrightEffectObj = new List<GameObject>();		
	private List<GameObject> cableNexChainObj = new List<GameObject>();		
	private List<GameObject> cannoneerOverdriveObj = new List<GameObject>();		
	private List<GameObject> cycloneFXObj = new List<GameObject>();		
	private List<GameObject> cycloneUpwardFXObj = new List<GameObject>();		
	/// <summary>
	/// Serves GraphicalEffect.DieEffect in both switches; dieReviveEffectObj just above serves
	/// Revive.
	/// </summary>
	private List<GameObject> dieEffectCannoneerObj = new List<GameObject>();		
	private List<GameObject> dieReviveEffectObj = new List<GameObject>();		
	private List<GameObject> explosionObj = new List<GameObject>();		
	private List<GameObject> fightingRegionMarkObj = new List<GameObject>();		
	private List<GameObject> fireBallObj = new List<GameObject>();		
	private List<GameObject> fireBreathObj = new List<GameObject>();		
	private List<GameObject> fireBurnObj = new List<GameObject>();	
	private List<GameObject> floorBrickNormalObj = new List<GameObject>();	
	private List<GameObject> floorBrickSandObj = new List<GameObject>();		
	/// <summary>
	/// Serves ForceFieldBase and is filled from Common.forceShield1Prefab. forceShieldFXObj serves
	/// ForceShield from forceShield2Prefab, so the two never share objects.
	/// </summary>
	private List<GameObject> forceFieldObj = new List<GameObject>();		
	private List<GameObject> gatlingGunFxObj = new List<GameObject>();		
	private List<GameObject> groundShotFxObj = new List<GameObject>();		
	private List<GameObject> groundImpactObj = new List<GameObject>();		
	private List<GameObject> gumAmmoObj = new List<GameObject>();		
	private List<GameObject> healFxObj = new List<GameObject>();		
	private List<GameObject> healthParticleObj = new List<GameObject>();		
	private List<GameObject> hitByAcidFxObj = new List<GameObject>();		
	private List<GameObject> hitByAntiFxObj = new List<GameObject>();		
	private List<GameObject> hitByFireFxObj = new List<GameObject>();		
	private List<GameObject> hitByNormalFxObj = new List<GameObject>();		
	private List<GameObject> hitByCannonBlueFxObj = new List<GameObject>();		
	private List<GameObject> hitByCannonYellowFxObj = new List<GameObject>();		
	private List<GameObject> hitByClawFxObj = new List<GameObject>();		
	private List<GameObject> hitByIceFxObj = new List<GameObject>();	
	private List<GameObject> hitByClaw45FxObj = new List<GameObject>();	
	private List<GameObject> hitByLightFxObj = new List<GameObject>();		
	private List<GameObject> immobilizeFxObj = new List<GameObject>();		
	private List<GameObject> increaseDamageLoopObj = new List<GameObject>();		
	private List<GameObject> ingameWaterObj = new List<GameObject>();		
	private List<GameObject> jammedObj = new List<GameObject>();		
	private List<GameObject> jammickNormalShotObj = new List<GameObject>();		
	private List<GameObject> jammickSkill1StartObj = new List<GameObject>();		
	private List<GameObject> jammickSkill1EndObj = new List<GameObject>();		
	private List<GameObject> jammickSkill2StartObj = new List<GameObject>();		
	private List<GameObject> jammickSkill2EndObj = new List<GameObject>();		
	private List<GameObject> jammingFieldObj = new List<GameObject>();		
	private List<GameObject> jumpShotCannonBallObj = new List<GameObject>();		
	private List<GameObject> levelUpFxObj = new List<GameObject>();		
	private List<GameObject> lifeStealFxObj = new List<GameObject>();		
	/// <summary>
	/// Shared by LightRedHighlight and ThreatHighlight in both switches, so the two effects draw
	/// from and return to one pool of the same prefab.
	/// </summary>
	private List<GameObject> lightRedHightlightFxObj = new List<GameObject>();		
	private List<GameObject> pickupHeartObj = new List<GameObject>();		
	private List<GameObject> poisonCloudObj = new List<GameObject>();		
	private List<GameObject> powerfulGumObj = new List<GameObject>();		
	private List<GameObject> protectionShieldObj = new List<GameObject>();		
	private List<GameObject> redFlagObj = new List<GameObject>();		
	private List<GameObject> redHighlightObj = new List<GameObject>();		
	private List<GameObject> researchParticleObj = new List<GameObject>();		
	private List<GameObject> rollingGroundSmokeObjs = new List<GameObject>();		
	private List<GameObject> sandStormObjs = new List<GameObject>();		
	private List<GameObject> silentCubeObjs=new List<GameObject>();		
	private List<GameObject> silentFXObjs = new List<GameObject>();		
	private List<GameObject> slideTrailObjs = new List<GameObject>();		
	private List<GameObject> slowObjs = new List<GameObject>();		
	private List<GameObject> soulFXObjs = new List<GameObject>();		
	private List<GameObject> spitFireObjs = new List<GameObject>();		
	private List<GameObject> splashDropFXObjs=new List<GameObject>();		
	private List<GameObject> springTailObjs=new List<GameObject>();		
	private List<GameObject> startledFxObj = new List<GameObject>();		
	private List<GameObject> stickyGumFxObj = new List<GameObject>();		
	private List<GameObject> stunFxObj = new List<GameObject>();		
	private List<GameObject> teritoryFxObj = new List<GameObject>();		
	private List<GameObject> threatSpotlightFxObj = new List<GameObject>();		
	private List<GameObject> timerObj=new List<GameObject>();		
	private List<GameObject> vortexGroundObj = new List<GameObject>();		
	private List<GameObject> vortexGroundOutObj = new List<GameObject>();		
	private List<GameObject> wallParentNormalObj = new List<GameObject>();		
	private List<GameObject> wallParentSandObj = new List<GameObject>();		
	private List<GameObject> windWallObj = new List<GameObject>();		
	private List<GameObject> wingeralRocketObj=new List<GameObject>();	
	private List<GameObject> whirlwindFXObj = new List<GameObject>();		
	private List<GameObject> forceShieldFXObj = new List<GameObject>();	
	private List<GameObject> wrenchyInvisibleWaveObj = new List<GameObject>();	
	private List<GameObject> wrenchyRepairTowerObj = new List<GameObject>();	
	/// <summary>
	/// Filled from Common.flagPrefabPath by the YellowFlag case in CreateSingleEffect.
	/// </summary>
	private List<GameObject> yellowFlagObj = new List<GameObject>();		
	private List<GameObject> yellowHighlightObj = new List<GameObject>();		
	/// <summary>
	/// Serves LifeSteal_1 and is filled from lifeStealRedPrefab. It is separate from
	/// lifeStealFxObj, which serves LifeSteal.
	/// </summary>
	private List<GameObject> lifeStealObj = new List<GameObject>();		
	private List<GameObject> flammableOilObj = new List<GameObject>();		
	private List<GameObject> flammableOilHitObj = new List<GameObject>();		
	private List<GameObject> electrickaObj = new List<GameObject>();		
	private List<GameObject> crazyBoardObj = new List<GameObject>();		
	private List<GameObject> electricRodObj = new List<GameObject>();		
	private List<GameObject> iceFistObj = new List<GameObject>();	
	private List<GameObject> waterCoolingObj = new List<GameObject>();	
	private List<GameObject> waterFoundtainObj = new List<GameObject>();	
	private List<GameObject> waterReplanObj = new List<GameObject>();	
	
	private List<GameObject> strengthBoostObj = new List<GameObject>();	
	private List<GameObject> speedBoostObj = new List<GameObject>();	
	private List<GameObject> movementBoostObj = new List<GameObject>();	
	
	private List<GameObject> angelBoltObj = new List<GameObject>();
	private List<GameObject> antiBallObj = new List<GameObject>();
	private List<GameObject> bigFuckingRocketObj = new List<GameObject>();
	private List<GameObject> bombardObj = new List<GameObject>();
	private List<GameObject> cannonBallObj = new List<GameObject>();	
	private List<GameObject> splashBallObj = new List<GameObject>();
	private List<GameObject> lightArrowObj = new List<GameObject>();
	private List<GameObject> rollutFortressShotObj = new List<GameObject>();
	private List<GameObject> headStatusObj = new List<GameObject>();
    #endregion ALL EFFECTS

	#endregion ALL ATTRIBUTE

	#region UNITY FUNCTION	
	/// <summary>
	/// Each Awake overwrites the static reference, so with several instances the last one awakened
	/// wins and the earlier instance's pools are no longer reached. AddComponent in ShowEffect also
	/// runs this before ShowEffect's own assignment.
	/// </summary>
	void Awake() 
	{
		staticScript = this;
	}

	void Update () {
	
	}

	#endregion
	
	#region PUBLIC STATIC FUNCTION
	
	/// <summary>
	/// Shows an effect at a unit's position after a delay and gives no object back. The coroutine
	/// runs on the manager, not on the unit, so it keeps running whatever happens to the unit.
	/// </summary>
	public static void ShowEffectNoReturnTrackUnit(GraphicalEffect effect, CharacterObject trackingUnit, Vector3 offset, float duration, float delay)
	{
		staticScript.StartCoroutine(staticScript._ShowEffectNoReturnTrackUnit(effect, trackingUnit, offset, duration, delay));
	}

	/// <summary>
	/// Reads the unit's position once, after the delay, and adds offset; the effect does not follow
	/// the unit afterwards. Example: a unit at (3, 0, 4) with offset (0, 2, 0) gives an effect at
	/// (3, 2, 4) for duration seconds, with the default 0.5 s particle tail.
	/// </summary>
	IEnumerator _ShowEffectNoReturnTrackUnit(GraphicalEffect effect, CharacterObject trackingUnit, Vector3 offset, float duration, float delay)
	{
		// WaitForSeconds counts scaled time, so a time scale of zero holds this delay
		// indefinitely.
		yield return new WaitForSeconds(delay);

		// A unit destroyed during the wait has no position left to show the effect at.
		if(trackingUnit == null)
		{
			yield break;
		}

		// The three-argument ShowEffect supplies particleEndTime 0.5 and treats a duration of 9999
		// or more as show-until-hidden.
		ShowEffect(effect, trackingUnit.transform.position + offset, duration);
	}

	///<summary>
	///For each effect
	///</summary>
	public static void ShowEffectNoReturn(GraphicalEffect effect, Vector3 pos, float duration, float delay)
	{
		// The arguments go to _ShowEffect in a different order, with delay before pos, so change
		// both signatures together. No reference is returned, so the effect's lifetime is set only
		// by duration.
		staticScript.StartCoroutine(staticScript._ShowEffect(effect, delay, pos, duration));
	}

	///<summary>
	///For each effect
	///</summary>
	IEnumerator _ShowEffect(GraphicalEffect effect, float delay, Vector3 pos, float duration)
	{
		// The pool is searched only after the wait, so the free entry is chosen from the pool
		// state at that moment, not at call time.
		yield return new WaitForSeconds(delay);		

		// Same three-argument path as the tracked variant, with its default 0.5 s particle tail.
		ShowEffect(effect, pos, duration);
	}


	/// <summary>
	/// Passes duration 9999, which fails the duration &lt; 9999 test in ShowEffect. No hide is
	/// scheduled, and the object stays on screen until a caller hides it through the returned
	/// reference with Hide or HideImmediately.
	/// </summary>
	public static GameObject ShowEffectAutoHide(GraphicalEffect effect, Vector3 pos)
	{
		GameObject resultObject = ShowEffect(effect, pos, 9999f, 0.5f);
		// ShowEffect runs first because it creates staticScript when none exists, so the field is
		// set before this line reads it.
		staticScript.autohideEffectObject.Add(resultObject);
		return resultObject;
	}
	
	public static GameObject ShowEffect(GraphicalEffect effect, Vector3 pos, float duration)
	{
		// Uses a 0.5 s particle tail. Example: with duration 3, emission stops at 2.5 s and the
		// object is parked at 3 s.
		return ShowEffect(effect, pos, duration, 0.5f);
	}

	/// <summary>
	/// The core path that every other show method reaches. It selects the effect's list, scans it
	/// for a free or singular entry while pruning destroyed ones, and creates an entry when none is
	/// found. It then places and restarts the object at pos and, unless duration is 9999 or more,
	/// hands it to Hide with duration and particleEndTime. The returned object stays in its pool
	/// list; destroying it is tolerated, because the scan drops dead entries later.
	/// </summary>
	public static GameObject ShowEffect(GraphicalEffect effect, Vector3 pos, float duration, float particleEndTime)
	{
		//Create new effectPool in case
		if(staticScript == null)
		{
			// Creates the manager on a new object named EffectPoolParent, which also becomes the
			// parent of parked effects. AddComponent runs Awake at once, so staticScript already
			// refers to this component before the next assignment.
			GameObject effectPoolParentObj = new GameObject("EffectPoolParent");
			staticScript = effectPoolParentObj.AddComponent<EffectManager>();
			staticScript.effectPoolParent = effectPoolParentObj.transform;
		}

		GameObject resultObj = null;
		
		// Each handled case replaces this with a field list, and from then on the variable aliases
		// that field, so objects appended by CreateSingleEffect show up through it. Only the
		// default case keeps this empty local list.
		List<GameObject> lsEffectObjs = new List<GameObject>();//This is the effect obj list, base on what kind of effect pass in

		// Each case must name the same field as the matching case in CreateSingleEffect, because
		// after creation the new object is read back from the list chosen here.
		switch(effect)
		{

			case GraphicalEffect.AcidBomb:
				lsEffectObjs = staticScript.acidBombObj;
				break;
			case GraphicalEffect.AcidZone:
				lsEffectObjs = staticScript.acidZoneObj;
				break;
			case GraphicalEffect.ActiveGear:
				lsEffectObjs = staticScript.activeGearObj;
				break;
			case GraphicalEffect.AirPressure:
				lsEffectObjs = staticScript.airPressureObj;
				break;
			case GraphicalEffect.AngelBolt:
				lsEffectObjs = staticScript.angelBoltObj;
				break;
			case GraphicalEffect.AntiBall:
				lsEffectObjs = staticScript.antiBallObj;
				break;
			case GraphicalEffect.AntiMatterHit:
				lsEffectObjs = staticScript.antiMatterHitObj;
				break;
			case GraphicalEffect.AntiMatterPlane:
				lsEffectObjs = staticScript.antiMatterPlaneObj;
				break;
			case GraphicalEffect.AreaOfEffect:
				lsEffectObjs = staticScript.areaOfEffectObj;
				break;
			case GraphicalEffect.Arrow:
				lsEffectObjs = staticScript.arrowObjs;
				break;
			case GraphicalEffect.AudioLoopPlayer:
				lsEffectObjs = staticScript.audioLoopPlayerObj;
				break;
			case GraphicalEffect.BigCannonBall:
				lsEffectObjs = staticScript.bigCannonBallObj;
				break;
			case GraphicalEffect.BigCannonCharge:
				lsEffectObjs = staticScript.bigCannonChargeFxObj;
				break;
			case GraphicalEffect.BigFuckingRocket:
				lsEffectObjs = staticScript.bigFuckingRocketObj;
				break;
			case GraphicalEffect.BlastEffect:
				lsEffectObjs = staticScript.blastEffectObj;
				break;
			case GraphicalEffect.BlueCylinder:
				lsEffectObjs = staticScript.blueCylinderObj;
				break;
			case GraphicalEffect.BombardBall:
				lsEffectObjs = staticScript.bombardObj;
				break;
			case GraphicalEffect.BorderedLighRedHighlight:
				lsEffectObjs = staticScript.borderedLightRedHighlightObj;
				break;
			case GraphicalEffect.Broken:
				lsEffectObjs = staticScript.brokenEffectObj;
				break;
			case GraphicalEffect.BrokenRed:
				lsEffectObjs = staticScript.brokenRedEffectObj;
				break;
			case GraphicalEffect.BlueFlag:
				lsEffectObjs = staticScript.blueFlagObj;
				break;
			case GraphicalEffect.BlueHighlight:
				lsEffectObjs = staticScript.blueHighlightObj;
				break;
			case GraphicalEffect.BurningBright:
				lsEffectObjs = staticScript.burningBrightEffectObj;
				break;
			case GraphicalEffect.CableNexChain:
				lsEffectObjs = staticScript.cableNexChainObj;
				break;
			case GraphicalEffect.CannonBall:
				lsEffectObjs = staticScript.cannonBallObj;
				break;
			case GraphicalEffect.SplashBall:
				lsEffectObjs = staticScript.splashBallObj;
				break;
			case GraphicalEffect.CannoneerOverdrive:
				lsEffectObjs = staticScript.cannoneerOverdriveObj;
				break;
			case GraphicalEffect.CycloneFX:
				lsEffectObjs = staticScript.cycloneFXObj;
				break;
			case GraphicalEffect.CycloneUpwardFX:
				lsEffectObjs = staticScript.cycloneUpwardFXObj;
				break;
			case GraphicalEffect.DieEffect:
				lsEffectObjs = staticScript.dieEffectCannoneerObj;
				break;
			case GraphicalEffect.Explosion:
				lsEffectObjs = staticScript.explosionObj;
				break;
			case GraphicalEffect.FightingRegionMark:
				lsEffectObjs = staticScript.fightingRegionMarkObj;
				break;
			case GraphicalEffect.FireBall:
				lsEffectObjs = staticScript.fireBallObj;
				break;
			case GraphicalEffect.FireBreath:
				lsEffectObjs = staticScript.fireBreathObj;
				break;
			case GraphicalEffect.FireBurn:
				lsEffectObjs = staticScript.fireBurnObj;
				break;
			case GraphicalEffect.FloorBrickNormal:
				lsEffectObjs = staticScript.floorBrickNormalObj;
				break;
			case GraphicalEffect.FloorBrickSand:
				lsEffectObjs = staticScript.floorBrickSandObj;
				break;
			case GraphicalEffect.ForceFieldBase:
				lsEffectObjs = staticScript.forceFieldObj;
				break;
			case GraphicalEffect.GatlingGun:
				lsEffectObjs = staticScript.gatlingGunFxObj;
				break;
			case GraphicalEffect.GroundImpact:
				lsEffectObjs = staticScript.groundImpactObj;
				break;
			case GraphicalEffect.GroundShooting:
				lsEffectObjs = staticScript.groundShotFxObj;
				break;
			case GraphicalEffect.GumAmmo:
				lsEffectObjs = staticScript.gumAmmoObj;
				break;
			case GraphicalEffect.HeadStatus:
				lsEffectObjs = staticScript.headStatusObj;
				break;
			case GraphicalEffect.Heal:
				lsEffectObjs = staticScript.healFxObj;
				break;
			case GraphicalEffect.HealthParticle:
				lsEffectObjs = staticScript.healthParticleObj;
				break;
			case GraphicalEffect.HitByAcid:
				lsEffectObjs = staticScript.hitByAcidFxObj;
				break;
			case GraphicalEffect.HitByAnti:
				lsEffectObjs = staticScript.hitByAntiFxObj;
				break;
			case GraphicalEffect.HitByCannonBlue:
				lsEffectObjs = staticScript.hitByCannonBlueFxObj;
				break;
			case GraphicalEffect.HitByCannonYellow:
				lsEffectObjs = staticScript.hitByCannonYellowFxObj;
				break;
			case GraphicalEffect.HitByClaw:
				lsEffectObjs = staticScript.hitByClawFxObj;
				break;
			case GraphicalEffect.HitByClaw45:
				lsEffectObjs = staticScript.hitByClaw45FxObj;
				break;
			case GraphicalEffect.HitByFire:
				lsEffectObjs = staticScript.hitByFireFxObj;
				break;
			case GraphicalEffect.HitByNormal:
				lsEffectObjs = staticScript.hitByNormalFxObj;
				break;
			case GraphicalEffect.HitByLight:
				lsEffectObjs = staticScript.hitByLightFxObj;
				break;
			case GraphicalEffect.Immobilize:
				lsEffectObjs = staticScript.immobilizeFxObj;
				break;
			case GraphicalEffect.IncreaseDamageLoop:
				lsEffectObjs = staticScript.increaseDamageLoopObj;
				break;
			case GraphicalEffect.IngameWater:
				lsEffectObjs = staticScript.ingameWaterObj;
				break;
			case GraphicalEffect.Jammed:
				lsEffectObjs = staticScript.jammedObj;
				break;
			case GraphicalEffect.JammickNormalShot:
				lsEffectObjs = staticScript.jammickNormalShotObj;
				break;
			case GraphicalEffect.JammickSkill1End:
				lsEffectObjs = staticScript.jammickSkill1EndObj;
				break;
			case GraphicalEffect.JammickSkill1Start:
				lsEffectObjs = staticScript.jammickSkill1StartObj;
				break;
			case GraphicalEffect.JammickSkill2End:
				lsEffectObjs = staticScript.jammickSkill2EndObj;
				break;
			case GraphicalEffect.JammickSkill2Start:
				lsEffectObjs = staticScript.jammickSkill2StartObj;
				break;
			case GraphicalEffect.JammingField:
				lsEffectObjs = staticScript.jammingFieldObj;
				break;
			case GraphicalEffect.JumpShotCannonBall:
				lsEffectObjs = staticScript.jumpShotCannonBallObj;
				break;
			case GraphicalEffect.LevelUp:
				lsEffectObjs = staticScript.levelUpFxObj;
				break;
			case GraphicalEffect.LifeSteal:
				lsEffectObjs = staticScript.lifeStealFxObj;
				break;
			case GraphicalEffect.LightArrow:
				lsEffectObjs = staticScript.lightArrowObj;
				break;
			// Both values share one pool, matching the shared case in CreateSingleEffect.
			case GraphicalEffect.LightRedHighlight:
			case GraphicalEffect.ThreatHighlight:
				lsEffectObjs = staticScript.lightRedHightlightFxObj;
				break;
			case GraphicalEffect.PickupHeart:
				lsEffectObjs = staticScript.pickupHeartObj;
				break;
			case GraphicalEffect.PoisonCloud:
				lsEffectObjs = staticScript.poisonCloudObj;
				break;
			case GraphicalEffect.PowerfulGum:
				lsEffectObjs = staticScript.powerfulGumObj;
				break;
			case GraphicalEffect.ProtectionShield:
				lsEffectObjs = staticScript.protectionShieldObj;
				break;
			case GraphicalEffect.RedFlag:
				lsEffectObjs = staticScript.redFlagObj;
				break;
			case GraphicalEffect.RedHighlight:
				lsEffectObjs = staticScript.redHighlightObj;
				break;
			case GraphicalEffect.ResearchParticle:
				lsEffectObjs = staticScript.researchParticleObj;
				break;
			case GraphicalEffect.Revive:
				lsEffectObjs = staticScript.dieReviveEffectObj;
				break;
			case GraphicalEffect.RollingGroundSmoke:
				lsEffectObjs = staticScript.rollingGroundSmokeObjs;
				break;
			case GraphicalEffect.RollurFortressShot:
				lsEffectObjs = staticScript.rollutFortressShotObj;
				break;
			case GraphicalEffect.SandStorm:
				lsEffectObjs = staticScript.sandStormObjs;
				break;
			case GraphicalEffect.SilentCube:
				lsEffectObjs = staticScript.silentCubeObjs;
				break;
			case GraphicalEffect.SilentFX:
				lsEffectObjs = staticScript.silentFXObjs;
				break;
			case GraphicalEffect.SlideTrail:
				lsEffectObjs = staticScript.slideTrailObjs;
				break;
			case GraphicalEffect.Slow:
				lsEffectObjs = staticScript.slowObjs;
				break;
			case GraphicalEffect.SoulFX:
				lsEffectObjs = staticScript.soulFXObjs;
				break;
			case GraphicalEffect.SpitFire:
				lsEffectObjs = staticScript.spitFireObjs;
				break;
			case GraphicalEffect.SplashDrop:
				lsEffectObjs = staticScript.splashDropFXObjs;
				break;
			case GraphicalEffect.SpringTail:
				lsEffectObjs = staticScript.springTailObjs;
				break;
			case GraphicalEffect.Startled:
				lsEffectObjs = staticScript.startledFxObj;
				break;
			case GraphicalEffect.StickyGum:
				lsEffectObjs = staticScript.stickyGumFxObj;
				break;
			case GraphicalEffect.Stun:
				lsEffectObjs = staticScript.stunFxObj;
				break;
			case GraphicalEffect.TeritoryMark:
				lsEffectObjs = staticScript.teritoryFxObj;
				break;
			case GraphicalEffect.ThreatSpotlight:
				lsEffectObjs = staticScript.threatSpotlightFxObj;
				break;
			case GraphicalEffect.Timer:
				lsEffectObjs = staticScript.timerObj;
				break;
			case GraphicalEffect.VortexGround:
				lsEffectObjs = staticScript.vortexGroundObj;
				break;
			case GraphicalEffect.VortexGroundOut:
				lsEffectObjs = staticScript.vortexGroundOutObj;
				break;
			case GraphicalEffect.WallParentNormal:
				lsEffectObjs = staticScript.wallParentNormalObj;
				break;
			case GraphicalEffect.WallParentSand:
				lsEffectObjs = staticScript.wallParentSandObj;
				break;
			case GraphicalEffect.WingeralRocket:
				lsEffectObjs = staticScript.wingeralRocketObj;
				break;
			case GraphicalEffect.WindWall:
				lsEffectObjs = staticScript.windWallObj;
				break;
			case GraphicalEffect.WrenchyInvisibleWave:
				lsEffectObjs = staticScript.wrenchyInvisibleWaveObj;
				break;
			case GraphicalEffect.WrenchyRepairTower:
				lsEffectObjs = staticScript.wrenchyRepairTowerObj;
				break;
			case GraphicalEffect.YellowFlag:	
				Debug.Log("YellowFlag");
				lsEffectObjs = staticScript.yellowFlagObj;
				break;
			case GraphicalEffect.YellowHighlight:
				lsEffectObjs = staticScript.yellowHighlightObj;
				break;
			case GraphicalEffect.LifeSteal_1:
				lsEffectObjs = staticScript.lifeStealObj;
				break;
			case GraphicalEffect.FlammableOil:
				lsEffectObjs = staticScript.flammableOilObj;
				break;
			case GraphicalEffect.FlammableOilHit:
				lsEffectObjs = staticScript.flammableOilHitObj;
				break;
			case GraphicalEffect.Electricka:
				lsEffectObjs = staticScript.electrickaObj;
				break;
			case GraphicalEffect.CrazyBoard:
				lsEffectObjs = staticScript.crazyBoardObj;
				break;
			case GraphicalEffect.IceFist:
				lsEffectObjs = staticScript.iceFistObj;
				break;
			case GraphicalEffect.ElectricRod:
				lsEffectObjs = staticScript.electricRodObj;
				break;
			case GraphicalEffect.WaterFountain:
				lsEffectObjs = staticScript.waterFoundtainObj;
				break;
			case GraphicalEffect.WaterReplan:
				lsEffectObjs = staticScript.waterReplanObj;
				break;
			case GraphicalEffect.Whirlwind:
				lsEffectObjs = staticScript.whirlwindFXObj;
				break;
			case GraphicalEffect.ForceShield:
				lsEffectObjs = staticScript.forceShieldFXObj;
				break;
			case GraphicalEffect.WaterCooling:
				lsEffectObjs = staticScript.waterCoolingObj;
				break;
			case GraphicalEffect.StrengthBoost:
				lsEffectObjs = staticScript.strengthBoostObj;
				break;
			case GraphicalEffect.SpeedBoost:
				lsEffectObjs = staticScript.speedBoostObj;
				break;
			case GraphicalEffect.MovementBoost:
				lsEffectObjs = staticScript.movementBoostObj;
				break;
			default:
			//AND FOR ALL EFFECT WERE NOT CONSIDER
				Debug.LogError(effect.ToString() + " is not called");
				break;
		}
		
		// Scans for a reusable entry. Example: in [A on screen at y 3, null, B parked at y 1000],
		// i = 0 skips A. At i = 1 the null entry is removed, the count drops to 2 and i steps back
		// to 0, then forward to 1, where B is taken.
		int fxObjectCnt = lsEffectObjs.Count;
		for(int i = 0; i < fxObjectCnt; i ++)
		{
			if(lsEffectObjs[i]!=null)
			{
				// A y above 500 marks an entry as parked, since hiding moves objects to y = 1000.
				// An effect shown at a position above 500 would therefore also look free and could
				// be taken by the next call. Singular effects match on their first live entry
				// regardless of position.
				if(lsEffectObjs[i].transform.position.y > 500f || System.Array.IndexOf(staticScript.singularEffects, effect) >= 0)
				{
					resultObj = lsEffectObjs[i];
					break;
				}
			}
			else
			{
				// Destroyed entries compare equal to null through Unity's overloaded ==, and
				// removing them keeps dead objects from accumulating. Count and index are stepped
				// back so the entry that slides into slot i is still checked.
				lsEffectObjs.RemoveAt(i);
				fxObjectCnt--;
				i--;
			}
		}
		
		//Create singleEffect when not enough effect are cached
		if(resultObj == null)
		{
			// CreateSingleEffect appends to the same field list that lsEffectObjs refers to, so
			// the new object becomes that list's last entry. A second creation attempt is made
			// only when the list is still empty after the first.
			staticScript.CreateSingleEffect(effect);
			if(lsEffectObjs.Count == 0)
			{
				staticScript.CreateSingleEffect(effect);
			}
			// Takes the newest entry. HideImmediately has just parked it, so it is inactive at y =
			// 1000 until the lines below place and activate it.
			resultObj = lsEffectObjs[lsEffectObjs.Count - 1];
		}
		
		// The else branch only logs; callers still receive whatever resultObj holds.
		if(resultObj != null)
		{

			// Only the position is set. Rotation, scale and parent stay as creation or earlier
			// callers left them, so a prefab's creation-time rotation carries through every reuse.
			resultObj.transform.position = pos;
			// Activation comes first so that the particle calls below act on an active hierarchy.
			resultObj.SetActive(true);
			// Called without includeInactive, so children that are themselves inactive are skipped
			// and keep whatever state they had.
			ParticleSystem[] allPSs = resultObj.GetComponentsInChildren<ParticleSystem>();//To re-enable emitting for all particle emitter
			foreach(ParticleSystem singlePS in allPSs)
			{
				// Undoes the enableEmission = false that IEHide set. Clear removes particles left
				// from the previous showing, so Play starts the effect fresh at the new position.
				singlePS.enableEmission = true;
				singlePS.Clear();
				singlePS.Play();
			}

			// Legacy emitters get their emit flag, which IEHide set false, back, and one Emit burst.
			ParticleEmitter[] pes = resultObj.GetComponentsInChildren<ParticleEmitter>();//To re-enable emitting for all particle emitter
			foreach(ParticleEmitter singlePE in pes)
			{
				singlePE.emit = true;
				singlePE.Emit();
			}
			
			// Prefabs that carry this component get ReEmit after the particle restart; prefabs
			// without it go straight on to scheduling.
			SpecifiedEffect se = resultObj.GetComponent<SpecifiedEffect>();
			if(se != null){
				se.ReEmit();
			}

			// 9999 is the keep-shown value: any duration at or above it skips scheduling, and
			// hiding is left to the caller. Example: duration 2 with particleEndTime 0.5 stops
			// emission at 1.5 s and parks the object at 2 s.
			if(duration < 9999f)
			Hide(resultObj, duration, particleEndTime);
		}
		else
		{
			Debug.LogError("No object created");
		}
		
		// The pool list still holds the object; the caller's reference lets it move, reparent or
		// hide the object early.
		return resultObj;
	}

	///<summary>
	///For each effect
	///</summary>
	public static GameObject ShowEffect(GraphicalEffect effect, Vector3 pos)
	{
		// Two-second default with the 0.5 s tail: emission stops after 1.5 s and the object is
		// parked after 2 s.
		return ShowEffect(effect, pos, 2f);
	}

	///<summary>
	///For each effect
	///</summary>
	public static void HideImmediately(GameObject fxObject)
	{

		// Null and destroyed objects are ignored.
		if(fxObject==null)return;

		// Parks the object under the pool parent, at y = 1000 so that ShowEffect's test against
		// 500 sees it as free, and inactive. Emission is not stopped here, because ShowEffect
		// restarts it on reuse, and with no wait the particles vanish at once. A hide coroutine
		// already running for this object keeps running and parks it again when its wait ends.
		fxObject.transform.parent = staticScript.effectPoolParent;
		fxObject.transform.position = Vector3.up * 1000f;
		fxObject.SetActive(false);
	}

	///<summary>
	///For each effect
	///</summary>
	public static void Hide(GameObject fxObject, float delay)
	{
		// Goes through the two-argument IEHide, which supplies the 0.5 s particle tail.
		staticScript.StartCoroutine(staticScript.IEHide(fxObject, delay));
	}

	///<summary>
	///For each effect
	///</summary>
	public static void Hide(GameObject fxObject, float delay, float particleEndTime)
	{
		// fxName is empty for a null or destroyed object, so both error logs read only " is null".
		// The coroutine is still started and ends at its own null check.
		string fxName = fxObject != null ? fxObject.name : "";
		if(fxObject==null)
		{
			Debug.LogError(fxName + " is null");
		}
		// The coroutine runs on the manager, so deactivating or reparenting the effect object does
		// not stop it.
		staticScript.StartCoroutine(staticScript.IEHide(fxObject, delay, particleEndTime));
		
		if(fxObject == null)
		{
			Debug.LogError(fxName + " is null");
		}
	}

	///<summary>
	///For each effect
	///</summary>
	IEnumerator IEHide(GameObject fxObject, float delay)
	{
		// Waits on the three-argument version as a nested coroutine, so this coroutine finishes
		// only once the object has been parked.
		yield return StartCoroutine(IEHide(fxObject, delay, 0.5f));
	}
	
	///<summary>
	///For each effect
	///</summary>
	IEnumerator IEHide(GameObject fxObject, float delay, float particleEndTime)
	{
		// Stops at once for a null or destroyed object.
		if(fxObject==null)
		{
			yield break;
		}
        
		// The tail cannot be longer than the whole delay: delay is raised to particleEndTime, so
		// the first wait is never negative. Example: delay 0.2 with tail 0.5 becomes 0.5, emission
		// stops immediately and the object is parked at 0.5 s.
		if(delay < particleEndTime)
		{
			delay = particleEndTime;
		}

		// First phase: the effect plays normally for delay minus particleEndTime seconds.
		yield return new WaitForSeconds(delay - particleEndTime);
		
		// The object may have been destroyed during the wait; Unity's == reports that as null.
		if(fxObject == null)
		{
			yield break;
		}
		
		//TO END ALL EFFECT CREATED BY EFFECT
		ParticleEmitter[] pes = fxObject.GetComponentsInChildren<ParticleEmitter>();
		// Legacy ParticleEmitters and ParticleSystems stop emitting here; ShowEffect turns both
		// back on when the object is reused.
		foreach(ParticleEmitter singlePE in pes)
		{
			singlePE.emit = false;
		}//End To end all particleEmitter
		// Emission is turned off, but particles already alive keep moving, so they fade out during
		// the wait below instead of vanishing.
		ParticleSystem[] allPSs = fxObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem singlePS in allPSs)
		{
			singlePS.enableEmission = false;
		}
		
		//Do waiting for all particle become disappear
		yield return new WaitForSeconds(particleEndTime);
		// Checked again after the second wait; an object destroyed in the meantime is left alone.
		if(fxObject!=null)
		{			
			// Reparented only when needed, since a caller may have attached the object elsewhere
			// while it was shown.
			if(fxObject.transform.parent != effectPoolParent)
				fxObject.transform.parent = effectPoolParent;
			// y = 1000 puts the object above the 500 threshold that ShowEffect uses to spot free
			// entries, and deactivation hides it along with its children.
			fxObject.transform.position = Vector3.up * 1000f;
			fxObject.SetActive(false);
		}
	}
    #endregion private static function
	
	#region PRIVATE FUNCTION

	///<summary>
	///For each effect
	///</summary>
	private void CreateSingleEffect(GraphicalEffect effectName)
	{
		// Grows one pool by a single object. It loads the effect's prefab from a Common path
		// through Resources.Load, instantiates it at (0, 200, 0), appends it to that effect's list
		// and parks it with HideImmediately. y = 200 is below the 500 threshold, so the object
		// becomes free only once HideImmediately moves it to 1000 at the end of this method.
		// ShowEffect calls this only when its scan found no usable entry.
		GameObject newEffect = null;
        
		// Each case must append to the same field that ShowEffect's switch selects for the effect,
		// since ShowEffect reads the new object back as that list's last entry.
		switch(effectName)
		{

			case GraphicalEffect.AcidBomb:
				// The explicit cast to GameObject expects the loaded asset to be a GameObject
				// prefab; casting an Object of another type throws InvalidCastException.
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.acidBombFxPrefab),
						Vector3.up * 200f, Quaternion.identity);

				acidBombObj.Add(newEffect);
				break;
			case GraphicalEffect.AcidZone:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.acidZoneFxPrefab),
						Vector3.up * 200f, Quaternion.identity);				

				acidZoneObj.Add(newEffect);
				break;
			case GraphicalEffect.ActiveGear:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.activeGearPrefabPath),
						Vector3.up * 200f, Quaternion.identity);

				activeGearObj.Add(newEffect);
				break;
			case GraphicalEffect.AirPressure:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.airPressurePrefab),
						Vector3.up * 200f, Quaternion.identity);

				airPressureObj.Add(newEffect);
				break;
			case GraphicalEffect.AngelBolt:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.angelBoltPrefab),
						Vector3.up * 200f, Quaternion.identity);

				angelBoltObj.Add(newEffect);
				break;
			case GraphicalEffect.AntiBall:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.antiBallPrefab),
						Vector3.up * 200f, Quaternion.identity);	
				
				antiBallObj.Add(newEffect);
				break;
			case GraphicalEffect.AntiMatterHit:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.antiMatterHitPrefab),
						Vector3.up * 200f, Quaternion.identity);

				antiMatterHitObj.Add(newEffect);
				break;
			case GraphicalEffect.AntiMatterPlane:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.antiMatterPrefab),
						Vector3.up * 200f, Quaternion.identity);

				antiMatterPlaneObj.Add(newEffect);
				break;
			case GraphicalEffect.AreaOfEffect:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.areaOfEffectPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				areaOfEffectObj.Add(newEffect);
				break;
			case GraphicalEffect.Arrow:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.arrowPrefab),
						Vector3.up * 200f, Quaternion.identity);	

				arrowObjs.Add(newEffect);
				break;
			case GraphicalEffect.AudioLoopPlayer:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.audioSourcePrefabPath),
						Vector3.up * 200f, Quaternion.identity);
                
				audioLoopPlayerObj.Add(newEffect);
				break;
			case GraphicalEffect.BigCannonBall:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.bigCannonBallPrefab),
						Vector3.up * 200f, Quaternion.identity);

				bigCannonBallObj.Add(newEffect);
				break;
			case GraphicalEffect.BigCannonCharge:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.bigCannonChargeFxPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				bigCannonChargeFxObj.Add(newEffect);
				break;
			case GraphicalEffect.BigFuckingRocket:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.bigFuckingRocketPrefab),
						Vector3.up * 200f, Quaternion.identity);

				bigFuckingRocketObj.Add(newEffect);
				break;
			case GraphicalEffect.BlueCylinder:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.blueCylinderFXPrefab),
						Vector3.up * 200f, Quaternion.identity);	

				blueCylinderObj.Add(newEffect);
				break;			
			case GraphicalEffect.BlueFlag:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.blueFlagPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
				
				blueFlagObj.Add(newEffect);
				break;
			case GraphicalEffect.BlueHighlight:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.blueHighlightPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
				blueHighlightObj.Add(newEffect);
				break;
			case GraphicalEffect.BombardBall:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.bombardPrefab),
						Vector3.up * 200f, Quaternion.identity);

				bombardObj.Add(newEffect);
				break;
			case GraphicalEffect.BorderedLighRedHighlight:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.borderedLightRedHighlightPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				borderedLightRedHighlightObj.Add(newEffect);
				break;
			case GraphicalEffect.Broken:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.brokenBottomPrefab),
						Vector3.up * 200f, Quaternion.identity);

				brokenEffectObj.Add(newEffect);
				break;
			case GraphicalEffect.BrokenRed:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.brokenRedPrefab),
						Vector3.up * 200f, Quaternion.identity);

				brokenRedEffectObj.Add(newEffect);
				break;
			case GraphicalEffect.BurningBright:
				// Euler(90 + 180, 0, 0) is a 270° turn about X, the same orientation as the
				// Euler(-90, 0, 0) used by the Jammick cases. ShowEffect sets only position on
				// reuse, so this rotation stays with the object.
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.burningBrightPrefab),
						Vector3.up * 200f, Quaternion.Euler(90+180, 0, 0));

				burningBrightEffectObj.Add(newEffect);
				break;
			case GraphicalEffect.CableNexChain:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.cableNexChainPrefab),
						Vector3.up * 200f, Quaternion.identity);

				cableNexChainObj.Add(newEffect);
				break;
			case GraphicalEffect.CannonBall:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.cannonBallPrefab),
						Vector3.up * 200f, Quaternion.identity);

				cannonBallObj.Add(newEffect);
				break;
			case GraphicalEffect.SplashBall:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.splashBallPrefab),
						Vector3.up * 200f, Quaternion.identity);

				splashBallObj.Add(newEffect);
				break;
			case GraphicalEffect.CannoneerOverdrive:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.cannoneerOverdrivePrefab),
						Vector3.up * 200f, Quaternion.Euler(90+180, 0, 0));

				cannoneerOverdriveObj.Add(newEffect);
				break;
			case GraphicalEffect.CycloneFX:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.cycloneFXPrefab),
						Vector3.up * 200f, Quaternion.Euler(90+180, 0, 0));			
				cycloneFXObj.Add(newEffect);
				break;
			case GraphicalEffect.CycloneUpwardFX:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.cycloneUpwardFXPrefab),
						Vector3.up * 200f, Quaternion.Euler(90+180, 0, 0));
				
				cycloneUpwardFXObj.Add(newEffect);
				break;
			case GraphicalEffect.DieEffect:
                newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.dieEffectPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				dieEffectCannoneerObj.Add(newEffect);
				break;
			case GraphicalEffect.Revive:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.dieReviveEffectPrefab),
						Vector3.up * 200f, Quaternion.identity);

				dieReviveEffectObj.Add(newEffect);
				break;
			case GraphicalEffect.Explosion:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.explosionPrefab),
						Vector3.up * 200f, Quaternion.identity);

				explosionObj.Add(newEffect);
				break;
			case GraphicalEffect.FireBurn:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.fireBurnFxPrefab),
						Vector3.up * 200f, Quaternion.Euler(90+180, 0, 0));
				
				fireBurnObj.Add(newEffect);
				break;
			case GraphicalEffect.FightingRegionMark:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.fightingRegionMarkPrefab),
						Vector3.up * 200f, Quaternion.identity);

				fightingRegionMarkObj.Add(newEffect);
				break;
			case GraphicalEffect.FloorBrickNormal:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.floorBrickPrefab),
						Vector3.up * 200f, Quaternion.identity);

				floorBrickNormalObj.Add(newEffect);
				break;
			case GraphicalEffect.FloorBrickSand:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.floorBrickSandPrefab),
						Vector3.up * 200f, Quaternion.identity);

				floorBrickSandObj.Add(newEffect);
				break;
			case GraphicalEffect.GatlingGun:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.gatlingGunPrefab),
						Vector3.up * 200f, Quaternion.identity);	
				
				gatlingGunFxObj.Add(newEffect);
				break;
			case GraphicalEffect.GroundShooting:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.groundShootingPrefab),
						Vector3.up * 200f, Quaternion.identity);

				groundShotFxObj.Add(newEffect);
				break;
			case GraphicalEffect.GumAmmo:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.gumAmmoPrefab),
						Vector3.up * 200f, Quaternion.identity);

				gumAmmoObj.Add(newEffect);
				break;
			case GraphicalEffect.HeadStatus:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.headStatusPrefabsPath),
						Vector3.up * 200f, Quaternion.identity);	

				headStatusObj.Add(newEffect);
				break;
			case GraphicalEffect.HealthParticle:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.healthParticlePrefab),
						Vector3.up * 200f, Quaternion.identity);

				healthParticleObj.Add(newEffect);
				break;
			case GraphicalEffect.Heal:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.healPrefab),
						Vector3.up * 200f, Quaternion.identity);

				healFxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByAcid:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectAcidPrefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByAcidFxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByAnti:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectAntiPrefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByAntiFxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByCannonBlue:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectCannonBluePrefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByCannonBlueFxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByCannonYellow:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectCannonYellowPrefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByCannonYellowFxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByClaw:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectClawPrefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByClawFxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByClaw45:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectClaw45Prefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByClaw45FxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByFire:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectFirePrefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByFireFxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByNormal:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectNormalPrefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByNormalFxObj.Add(newEffect);
				break;
			case GraphicalEffect.HitByLight:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.hitEffectLightPrefab),
						Vector3.up * 200f, Quaternion.identity);

				hitByLightFxObj.Add(newEffect);
				break;
			case GraphicalEffect.Immobilize:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.immobilizeEffectPrefab),
						Vector3.up * 200f, Quaternion.identity);

				immobilizeFxObj.Add(newEffect);
				break;
			case GraphicalEffect.IncreaseDamageLoop:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.increaseDamageLoopPrefab),
						Vector3.up * 200f, Quaternion.identity);

				increaseDamageLoopObj.Add(newEffect);
				break;
			case GraphicalEffect.IngameWater:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.ingameWaterPrefab),
						Vector3.up * 200f, Quaternion.identity);

				ingameWaterObj.Add(newEffect);
				break;
			case GraphicalEffect.Jammed:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.jammedMarkPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
				
				jammedObj.Add(newEffect);
				break;
			case GraphicalEffect.JammickNormalShot:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.jammickNormalShootPrefab),
						Vector3.up * 200f, Quaternion.identity);

				jammickNormalShotObj.Add(newEffect);
				break;
			case GraphicalEffect.JammickSkill1End:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.jammickSkill1EndPrefab),
						Vector3.up * 200f, Quaternion.Euler(-90, 0, 0));

				jammickSkill1EndObj.Add(newEffect);
				break;
			case GraphicalEffect.JammickSkill1Start:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.jammickSkill1StartPrefab),
						Vector3.up * 200f, Quaternion.Euler(-90, 0, 0));
				
				jammickSkill1StartObj.Add(newEffect);
				break;
			case GraphicalEffect.JammickSkill2End:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.jammickSkill2EndPrefab),
						Vector3.up * 200f, Quaternion.Euler(-90, 0, 0));				
				jammickSkill2EndObj.Add(newEffect);
				break;
			case GraphicalEffect.JammickSkill2Start:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.jammickSkill2StartPrefab),
						Vector3.up * 200f, Quaternion.Euler(-90, 0, 0));
				
				jammickSkill2StartObj.Add(newEffect);
				break;
			case GraphicalEffect.JammingField:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.jammingFieldPrefab),
						Vector3.up * 200f, Quaternion.Euler(-90, 0, 0));
				
				jammingFieldObj.Add(newEffect);
				break;
			case GraphicalEffect.JumpShotCannonBall:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.jumshotCannonBallPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				jumpShotCannonBallObj.Add(newEffect);
				break;
			case GraphicalEffect.LevelUp:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.levelUpFxPrefab),
						Vector3.up * 200f, Quaternion.identity);

				levelUpFxObj.Add(newEffect);
				break;
			case GraphicalEffect.LifeSteal:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.lifeStealPrefab),
						Vector3.up * 200f, Quaternion.identity);

				lifeStealFxObj.Add(newEffect);
				break;
			case GraphicalEffect.LightArrow:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.lightArrowPrefab),
						Vector3.up * 200f, Quaternion.identity);

				lightArrowObj.Add(newEffect);
				break;
			case GraphicalEffect.ThreatHighlight:
			// ThreatHighlight and LightRedHighlight load one prefab into one shared list, matching
			// the shared case in ShowEffect.
			case GraphicalEffect.LightRedHighlight:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.lightRedHighlightPrefabPath),
						Vector3.up * 200f, Quaternion.identity);

				lightRedHightlightFxObj.Add(newEffect);
				break;
			case GraphicalEffect.PickupHeart:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.pickupHeartFxPrefab),
						Vector3.up * 200f, Quaternion.identity);

				pickupHeartObj.Add(newEffect);
				break;
			case GraphicalEffect.PoisonCloud:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.poisonCloudFxPrefab),
						Vector3.up * 200f, Quaternion.identity);

				poisonCloudObj.Add(newEffect);
				break;
			case GraphicalEffect.PowerfulGum:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.powerfulGumFxPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				powerfulGumObj.Add(newEffect);
				break;
			case GraphicalEffect.ProtectionShield:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.protectionShieldFxPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				protectionShieldObj.Add(newEffect);
				break;
			case GraphicalEffect.RedFlag:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.redFlagPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
				
				redFlagObj.Add(newEffect);
				break;
			case GraphicalEffect.RedHighlight:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.redHighlightPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
				
				redHighlightObj.Add(newEffect);
				break;
			case GraphicalEffect.ResearchParticle:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.researchPaticleFxPrefab),
						Vector3.up * 200f, Quaternion.identity);

				researchParticleObj.Add(newEffect);
				break;
			case GraphicalEffect.RollingGroundSmoke:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.rollingGroundSmokeFxPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				rollingGroundSmokeObjs.Add(newEffect);
				break;
			case GraphicalEffect.RollurFortressShot:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.rollurFortressShitPrefab),
						Vector3.up * 200f, Quaternion.identity);	
				
				rollutFortressShotObj.Add(newEffect);
				break;
			case GraphicalEffect.SandStorm:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.sandStormPrefab),
						Vector3.up * 200f, Quaternion.identity);

				sandStormObjs.Add(newEffect);
				break;
			case GraphicalEffect.SilentCube:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.silentCubePrefab),
						Vector3.up * 200f, Quaternion.identity);

				silentCubeObjs.Add(newEffect);
				break;
			case GraphicalEffect.SilentFX:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.silentFXPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				silentFXObjs.Add(newEffect);
				break;
			case GraphicalEffect.SlideTrail:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.slideTrailPrefab),
						Vector3.up * 200f, Quaternion.identity);

				slideTrailObjs.Add(newEffect);
				break;
			case GraphicalEffect.Slow:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.slowPrefab),
						Vector3.up * 200f, Quaternion.identity);

				slowObjs.Add(newEffect);
				break;
			case GraphicalEffect.SoulFX:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.soulFXPrefab),
						Vector3.up * 200f, Quaternion.identity);

				soulFXObjs.Add(newEffect);
				break;
			case GraphicalEffect.SpitFire:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.spitFirePrefab),
						Vector3.up * 200f, Quaternion.identity);

				spitFireObjs.Add(newEffect);
				break;
			case GraphicalEffect.SplashDrop:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.splashDropFXPrefab),
						Vector3.up * 200f, Quaternion.identity);

				splashDropFXObjs.Add(newEffect);
				break;
			case GraphicalEffect.SpringTail:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.springTailPrefab),
						Vector3.up * 200f, Quaternion.identity);

				springTailObjs.Add(newEffect);
				break;
			case GraphicalEffect.Startled:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.startledMarkPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
                // Set after Instantiate rather than passed to it. With no parent yet,
                // localRotation equals world rotation, so the result matches instantiating with
                // Euler(90, 180, 0). It persists through reuse because ShowEffect changes only
                // position.
                newEffect.transform.localRotation = Quaternion.Euler(90, 180, 0);
				startledFxObj.Add(newEffect);
				break;
			case GraphicalEffect.StickyGum:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.stickyGumPrefabPath),
						Vector3.up * 200f, Quaternion.Euler(-90, 0, 0));
				
				stickyGumFxObj.Add(newEffect);
				break;
			case GraphicalEffect.Stun:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.stunPrefab),
						Vector3.up * 200f, Quaternion.identity);

				stunFxObj.Add(newEffect);
				break;
			case GraphicalEffect.TeritoryMark:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.teritoryMarkPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
				
				teritoryFxObj.Add(newEffect);
				break;
			case GraphicalEffect.ThreatSpotlight:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.threatSpotlightPrefab),
						Vector3.up * 200f, Quaternion.identity);

				threatSpotlightFxObj.Add(newEffect);
				break;
			case GraphicalEffect.Timer:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.timerObjPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
				
				timerObj.Add(newEffect);
				break;
			
			case GraphicalEffect.WallParentNormal:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.wallParentNormalPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
                
				wallParentNormalObj.Add(newEffect);
				break;
			case GraphicalEffect.WallParentSand:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.wallParentSandPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
                
				wallParentSandObj.Add(newEffect);
				break;
			case GraphicalEffect.WaterReplan:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.WaterReplanPrefab),
						Vector3.up * 200f, Quaternion.identity);
                
				waterReplanObj.Add(newEffect);
				break;
			case GraphicalEffect.WindWall:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.windWallPrefab),
						Vector3.up * 200f, Quaternion.identity);
                
				windWallObj.Add(newEffect);
				break;
			case GraphicalEffect.WrenchyInvisibleWave:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.wrenchyInvisibleWaveFxPrefab),
						Vector3.up * 200f, Quaternion.identity);

				wrenchyInvisibleWaveObj.Add(newEffect);
				break;
			case GraphicalEffect.WrenchyRepairTower:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.wrenchyRepairTowerFxPrefab),
						Vector3.up * 200f, Quaternion.identity);

				wrenchyRepairTowerObj.Add(newEffect);
				break;
			case GraphicalEffect.BlastEffect:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.blastPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				blastEffectObj.Add(newEffect);
				break;
			case GraphicalEffect.FireBall:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.fireBallPrefab),
						Vector3.up * 200f, Quaternion.identity);

				fireBallObj.Add(newEffect);
				break;
			case GraphicalEffect.FireBreath:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.fireBreathPrefab),
						Vector3.up * 200f, Quaternion.identity);

				fireBreathObj.Add(newEffect);
				break;
			case GraphicalEffect.GroundImpact:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.groundImpactPrefab),
						Vector3.up * 200f, Quaternion.identity);

				groundImpactObj.Add(newEffect);
				break;
			case GraphicalEffect.ForceFieldBase:
				// ForceFieldBase uses the first force shield prefab; the ForceShield case further
				// down uses the second, each with its own pool.
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.forceShield1Prefab),
						Vector3.up * 200f, Quaternion.identity);

				forceFieldObj.Add(newEffect);
				break;
			case GraphicalEffect.VortexGround:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.vortexGroundPrefab),
						Vector3.up * 200f, Quaternion.identity);

				vortexGroundObj.Add(newEffect);
				break;
			case GraphicalEffect.VortexGroundOut:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.vortexGroundOutPrefab),
						Vector3.up * 200f, Quaternion.identity);

				vortexGroundOutObj.Add(newEffect);
				break;
			case GraphicalEffect.WingeralRocket:
				newEffect =  (GameObject)GameObject.Instantiate(Resources.Load(Common.wingeralRocketPrefab),
						Vector3.up * 200f, Quaternion.identity);

				wingeralRocketObj.Add(newEffect);
				break;
			case GraphicalEffect.YellowFlag:
				// YellowFlag loads Common.flagPrefabPath into yellowFlagObj.
				newEffect =  (GameObject)GameObject.Instantiate(Resources.Load(Common.flagPrefabPath),
						Vector3.up * 200f, Quaternion.identity);
				
				yellowFlagObj.Add(newEffect);
				break;
			case GraphicalEffect.YellowHighlight:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.yellowHighlightPrefabPath),
						Vector3.up * 200f, Quaternion.identity);				
				yellowHighlightObj.Add(newEffect);
				break;
			case GraphicalEffect.LifeSteal_1:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.lifeStealRedPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				lifeStealObj.Add(newEffect);
				break;
			case GraphicalEffect.FlammableOil:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.flammableOilPrefab),
						Vector3.up * 200f, Quaternion.identity);
                
				flammableOilObj.Add(newEffect);
				break;
			case GraphicalEffect.FlammableOilHit:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.flammableOilHitPrefab),
						Vector3.up * 200f, Quaternion.identity);
                
				flammableOilHitObj.Add(newEffect);
				break;
			case GraphicalEffect.Electricka:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.electrickaPrefab),
						Vector3.up * 200f, Quaternion.identity);
                
				electrickaObj.Add(newEffect);
				break;
			case GraphicalEffect.CrazyBoard:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.crazyBoardPrefab),
						Vector3.up * 200f, Quaternion.identity);
                
				crazyBoardObj.Add(newEffect);
				break;
			case GraphicalEffect.IceFist:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.iceFistPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				iceFistObj.Add(newEffect);
				break;
			case GraphicalEffect.ElectricRod:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.electricRodPrefab),
						Vector3.up * 200f, Quaternion.identity);
                
				electricRodObj.Add(newEffect);
				break;
			case GraphicalEffect.WaterFountain:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.WaterFountainPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				waterFoundtainObj.Add(newEffect);
				break;
			case GraphicalEffect.Whirlwind:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.whirlwindFxPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				whirlwindFXObj.Add(newEffect);
				break;
			case GraphicalEffect.ForceShield:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.forceShield2Prefab),
						Vector3.up * 200f, Quaternion.identity);
				
				forceShieldFXObj.Add(newEffect);
				break;
			case GraphicalEffect.WaterCooling:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.waterCoolingPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				waterCoolingObj.Add(newEffect);
				break;
			case GraphicalEffect.StrengthBoost:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.strengthBoostPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				strengthBoostObj.Add(newEffect);
				break;
			case GraphicalEffect.SpeedBoost:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.speedBoostPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				speedBoostObj.Add(newEffect);
				break;
			case GraphicalEffect.MovementBoost:
				newEffect = (GameObject)GameObject.Instantiate(Resources.Load(Common.movementBoostPrefab),
						Vector3.up * 200f, Quaternion.identity);
				
				movementBoostObj.Add(newEffect);
				break;
			

			default:							
				// An unmatched effect leaves newEffect null, and HideImmediately below returns on
				// null, so nothing is created or added.
				Debug.LogError(effectName.ToString() + " was not created");
				break;
		}
		
		// Runs for each created object, parking it inactive at y = 1000 under effectPoolParent so
		// that it is at once a free pool entry for ShowEffect to take.
		HideImmediately(newEffect);
	}

	#endregion PRIVATE FUNCTION


}//End class
