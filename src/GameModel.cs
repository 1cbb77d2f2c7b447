/*
 * Holds the match state for one game scene and exposes it through static accessors that all
 * forward to the single instance stored in Awake. Side 0 is the player's hero and side 1 the
 * enemies: a deploy coroutine places the hero, RespawnUnitRandomly places enemies around it, and
 * OnCharacterBorn and OnUnitDie keep the per-side unit lists current. Enemy kills feed research
 * points, score, health pickups and chip loot. Research rules decide which techs either side can
 * learn and which units then gain stats from them. A small phase machine runs from LOADING to
 * DEPLOY to ATTACK, and the hero's death moves it to ENDGAME, which saves the score and loot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameModel : MonoBehaviour {
	/// <summary>
	/// Set in Awake; every static property and method below reads it, so none of them can be used
	/// before Awake has run, and a later GameModel instance would replace it.
	/// </summary>
	public static GameModel staticScript;
	bool isDeployed = false;
	
	public delegate void OnDeployHandler(CharacterObject unitObj);
	public static event OnDeployHandler OnDeploy;

	public delegate void OnGameEndHandler();
	public static event OnGameEndHandler OnGameEndEvent;

	[HideInInspector]
	CharacterScript _currentUnit;
	public static CharacterScript CurrentUnit{
		get{
			return staticScript._currentUnit;
		}
		set{
			staticScript._currentUnit = value;
		}
	}

	[HideInInspector]
	int healthPickUpAmount;
	public static int HealthPickUpAmount{
		get{
			return staticScript.healthPickUpAmount;
		}
		set{
			staticScript.healthPickUpAmount = value;
		}
	}

	/// <summary>
	/// Unit numbers: the hero is 10 and the boss is 1. Minions may only learn skill numbers 9 and
	/// 10 (see CanUnitLearnSkill).
	/// </summary>
	int mainChar = 10;
	int mainVillain = 1;
	int[] allowedMinionSkills = new int[]{9,10};

	/// <summary>
	/// Every unit number from 2 to 15 except the hero's 10; the boss's 1 is also absent.
	/// </summary>
	int[] minions = new int[]{
		2,3,4,5,6,7,8,9,11,12,13,14,15
	};
	public static int MainVillain{
		get{
			return staticScript.mainVillain;
		}
	}
	public static int[] MinionsNumber{
		get{
			return staticScript.minions;
		}
	}

	/// <summary>
	/// Maps each tech to the unit numbers that gain stats from it; ValidateMinions strips the hero
	/// and boss from each list.
	/// </summary>
	Dictionary<TechEnum,int[]> minionsByTech = new Dictionary<TechEnum, int[]>();

	/// <summary>
	/// Records CurrentUnit.Level at the moment each tech was learned by either side;
	/// CanGainStatByTech uses it to hold back weaker enemies.
	/// </summary>
	Dictionary<TechEnum, int> minimumLevelForTech = new Dictionary<TechEnum, int>();

	Dictionary<CharacterScript,Vector2> coorsByUnitList = new Dictionary<CharacterScript, Vector2>();

	/// <summary>
	/// Two lists indexed by side: 0 holds the hero and 1 holds the enemies.
	/// </summary>
	[HideInInspector]
	List<CharacterScript>[] unitList;
	public static List<CharacterScript>[] Units{
		get{
			return staticScript.unitList;
		}
		set{
			staticScript.unitList = value;
		}
	}

	TurnPhaseEnum currentPhase;
	public static TurnPhaseEnum CurrentPhase{
		get{
			return staticScript.currentPhase;
		}
		set{
			staticScript.currentPhase = value;
		}
	}

	/// <summary>
	/// Reset to 0 on every phase change and advanced in Update only while the map reports it has
	/// finished loading.
	/// </summary>
	float timeUnderCurrentPhase;

	Skill actingSkill;
	public static Skill ActingSkill{
		get{
			return staticScript.actingSkill;
		}
		set{
			staticScript.actingSkill = value;
		}
	}

	List<Vector2> _targetableCoors;
	public static List<Vector2> TargetableCoors{
		get{
			return staticScript._targetableCoors;
		}
		set{
			staticScript._targetableCoors = value;
		}
	}

	/// <summary>
	/// One list per side of the techs learned, in learning order; both lists are created in
	/// InitList.
	/// </summary>
	List<TechEnum>[] learnedTechs = new List<TechEnum>[2];
	public static List<TechEnum>[] LearnedTechs{
		get{
			return staticScript.learnedTechs;
		}
	}

	TechEnum lastPlayerLearnedTech;
	public static TechEnum LastPlayerLearnedTech{
		get{
			return staticScript.lastPlayerLearnedTech;
		}
	}

	int _aiLearnNewTechCountdown = 2;
	public static int AILearnNewTechCountdown{
		get{
			return staticScript._aiLearnNewTechCountdown;
		}
		set{
			staticScript._aiLearnNewTechCountdown = value;
		}
	}

	int _researchPoint;
	public static int ResearchPoint{
		get{
			return staticScript._researchPoint;
		}
		set{
			staticScript._researchPoint = value;
		}
	}

	/// <summary>
	/// Research points the player needs for the next tech; CalculateRequirePoint recomputes it
	/// after each player tech.
	/// </summary>
	int _requirePoint=1;
	public static int RequireResearchPoint{
		get{
			return staticScript._requirePoint;
		}
	}

	/// <summary>
	/// Starts as tech values 1 to 9 (InitList); a tech is removed once either side learns it.
	/// </summary>
	List<TechEnum> _avaiableTechs = new List<TechEnum>();
	public static List<TechEnum> AvaiableTechs{
		get{
			return staticScript._avaiableTechs;
		}
		set{
			staticScript._avaiableTechs = value;
		}
	}

	/// <summary>
	/// Learning one of these as the player raises CurrentUnit.UnlockedStats by one.
	/// </summary>
	TechEnum[] basicStatTech = new TechEnum[]{
		TechEnum.ARMOR,
		TechEnum.ATTACKSPEED,
		TechEnum.MOVEMENT,
		TechEnum.RANGE,
		TechEnum.REGEN,
		TechEnum.LIFESTEAL,
		TechEnum.PARALYZE,
		TechEnum.KNOCKBACK
	};

	/// <summary>
	/// Unit number to techs that unit may not research. Only InitRestrictedTechs fills it; while it
	/// is empty, IsTechRestricted returns false for every tech.
	/// </summary>
	Dictionary<int, TechEnum[]> restrictedTechs = new Dictionary<int, TechEnum[]>();
	/// <summary>
	/// Grows as CanGainStatByTech approves enemy-side stat gains; EndGame logs its contents.
	/// </summary>
	HashSet<TechEnum> _techsInUse = new HashSet<TechEnum>();
	public static HashSet<TechEnum> TechsInUse{
		get{
			return staticScript._techsInUse;
		}
		set{
			staticScript._techsInUse = value;
		}
	}
	
	int _score;
	public static int Score{
		get{
			return staticScript._score;
		}
		set{
			staticScript._score = value;
		}
	}

	int _lastHighScore;
	public static int LastHighScore{
		get{
			return staticScript._lastHighScore;
		}
		set{
			staticScript._lastHighScore = value;
		}
	}

	public static event OnEnemyLearnedNewTech OnEnemyLearnedNewTechEvent;
	public delegate void OnEnemyLearnedNewTech();
	
	AIController aiController;

	EndGameLoot currentGameLoot;
	public static EndGameLoot CurrentGameLoot{
		get{
			return staticScript.currentGameLoot;
		}
	}

	/// <summary>
	/// Order matters: the instance must be stored before InitList, because InitList writes through
	/// the static AvaiableTechs property.
	/// </summary>
	void Awake(){
		staticScript = this;
        
		InitList ();
		InitMinionByTech ();

		aiController = new AIController ();

		currentGameLoot = new EndGameLoot ();
	}

	void InitList(){
		unitList = new List<CharacterScript>[2];
		for (int i=0; i<2; i++) {
			unitList [i] = new List<CharacterScript> ();
			learnedTechs [i] = new List<TechEnum>();
		}
		// Enum values 1 to 9 are the researchable techs; CheckCanResearchAnyTech scans the same
		// range.
		for (int i=1; i<=9; i++) {
			AvaiableTechs.Add((TechEnum)i);
        }
	}

	void InitRestrictedTechs(){
		restrictedTechs.Clear ();

		TechEnum[] psionicTech = new TechEnum[]{TechEnum.LIFESTEAL,TechEnum.PARALYZE};
		restrictedTechs.Add (10, psionicTech);
		
		TechEnum[] brutalTech = new TechEnum[]{TechEnum.HIGHTJUMP,TechEnum.KNOCKBACK,TechEnum.RANGE};
		restrictedTechs.Add (1, brutalTech);
	}

	/// <summary>
	/// Builds the tech-to-unit table from named unit numbers. Boy (1) and mask (10) are the boss
	/// and hero numbers, so ValidateMinions removes them again.
	/// </summary>
	void InitMinionByTech(){
		int boy = 1;
		int assasin = 2;
		int archer = 3;
		int berserk = 4;
		int ryu = 5;
		int runner = 6;
		int eagle = 7;
		int face = 8;
		int virus = 9;
		int mask = 10;
		int medic = 11;
		int pyro = 12;
		int scientist = 13;
		int banana = 14;
		int terminator = 15;


		minionsByTech.Add (TechEnum.ARMOR, new int[]{boy,assasin,runner,face,virus,pyro});
		minionsByTech.Add (TechEnum.ATTACKSPEED, new int[]{archer,eagle,face,mask,medic,scientist,banana,terminator});
		minionsByTech.Add (TechEnum.HIGHTJUMP, new int[]{boy,archer,ryu,face,mask,scientist,banana,terminator});
		minionsByTech.Add (TechEnum.KNOCKBACK, new int[]{archer,berserk,mask,banana,scientist});
		minionsByTech.Add (TechEnum.LIFESTEAL, new int[]{boy,assasin,eagle,face,virus});
		minionsByTech.Add (TechEnum.MOVEMENT, new int[]{archer,ryu,eagle,face,terminator});
		minionsByTech.Add (TechEnum.PARALYZE, new int[]{boy,assasin,runner,face,virus,medic,banana});
		minionsByTech.Add (TechEnum.RANGE, new int[]{archer,mask,medic,pyro,scientist});
		minionsByTech.Add (TechEnum.REGEN, new int[]{boy,ryu,runner,virus,pyro,terminator});

		ValidateMinions ();

	}

	/// <summary>
	/// Replaces each list that contains the boss or hero number with a copy that lacks them. For
	/// example, ARMOR {1,2,6,8,9,12} becomes {2,6,8,9,12}. List.Remove drops only the first
	/// occurrence of a value.
	/// </summary>
	void ValidateMinions(){
		for (int i=0; i<minionsByTech.Count; i++) {
			KeyValuePair<TechEnum,int[]> kV = minionsByTech.ElementAt(i);
			if(System.Array.IndexOf(kV.Value,mainVillain)>=0 || System.Array.IndexOf(kV.Value,mainChar)>=0){
				List<int> updatedTechRelateList = new List<int>(kV.Value);

				updatedTechRelateList.Remove(mainVillain);
				updatedTechRelateList.Remove(mainChar);

				minionsByTech[kV.Key] = updatedTechRelateList.ToArray();

			}
		}
	}

	/// <summary>
	/// Returns the stored array itself, or null for a tech with no entry in the table.
	/// </summary>
	public static int[] GetMinionsByTech(TechEnum tech){
		int[] outVal;

		if(staticScript.minionsByTech.TryGetValue (tech, out outVal)){
			return outVal;
		}
		else{
			return null;
		}
	}

	void Start () {
		LogManager.LogEvent( "Start game with "+Common.difficultyName[GameManager.DifficultLevel]+" difficulty");
	}

	#region TurnPhase

	/// <summary>
	/// The phase logic runs before the timer advances, so the DEPLOY check sees the time
	/// accumulated up to the previous frame.
	/// </summary>
	void Update () {
		PerformPhase ();
		if (Map.staticScript.finishedLoading) {
			timeUnderCurrentPhase += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Any side other than 1 maps to 1; for example, 0 gives 1 and 1 gives 0.
	/// </summary>
	public static int GetEnemySide(int unitSide){
		if (unitSide == 1) {
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Spawns the prefab for unitNumber as the player's hero (side 0) at the map centre. It
	/// finishes setup one frame later, announces the hero, and starts the ATTACK phase.
	/// </summary>
	IEnumerator IEDeployCurrentUnit(int unitNumber){
		GameObject unitObj = (GameObject)Instantiate (Resources.Load (Common.characterPrefabs [unitNumber]));
		// The hero starts at the map centre. The integer division comes first, so CeilToInt
		// has no effect: a width of 21 gives 10.
		Vector2 spawnCoor = new Vector2 (Mathf.CeilToInt (Map.Width / 2), Mathf.CeilToInt (Map.Height / 2));
		unitObj.transform.position = Map.GetRealWorldPosition (spawnCoor);
		unitObj.GetComponent<CharacterObject> ().ownerSide = 0;

		// The CharacterObject's characterScript is read only after this wait, giving the freshly
		// instantiated object a frame to initialise.
		yield return new WaitForEndOfFrame ();
		CharacterScript unitScript = unitObj.GetComponent<CharacterObject> ().characterScript;
		unitScript.CurrentCoor = spawnCoor;
		unitScript.characterObject.LastDirection = new Vector2 (0, 1);
		CurrentUnit = unitScript;

		GamePresentation.OnCurrentUnitDeployed (unitScript);
		unitScript.OnDeploy ();

        if (OnDeploy != null)
            OnDeploy(unitScript.characterObject);

        // Deployment ends the DEPLOY phase; PerformPhase does nothing in ATTACK.
        ChangePhase (TurnPhaseEnum.ATTACK);
	}
	#endregion
	#region OnCurrentCharacterLevelUp
	public static void OnUnitLevelUp(CharacterScript unitScript){
	}
	#endregion
	#region UnitsByCoor
	public static void UpdateUnitByCoorDict(CharacterScript unit, Vector2 newCoor){
		staticScript.coorsByUnitList [unit] = newCoor;
	}
	#endregion
	#region GetUnitStatic

	/// <summary>
	/// Measures world-space distance, comparing squared lengths so no square root is needed; the
	/// range is inclusive, so range 3 keeps units at distance 3 or less.
	/// </summary>
	public static List<CharacterScript> GetUnitsNearPos(Vector3 currentPos, int range, int side){
		List<CharacterScript> outL = new List<CharacterScript> ();
		for (int i=0; i<Units[side].Count; i++) {
			if((Units[side][i].characterObject.myTransform.position - currentPos).sqrMagnitude <=range*range){
				outL.Add(Units[side][i]);
			}
		}
		return outL;
	}
	
	public static List<CharacterScript> GetUnitsNearCoor(Vector2 coor, int range, int ownerSide){
		List<Vector2> aroundCoors = new List<Vector2> ();
		aroundCoors.Add (coor);
		return GetUnitsNearCoors (aroundCoors, range, ownerSide);
	}
	
	/// <summary>
	/// Grows the given cells by their neighbours within range, removes duplicates, then keeps the
	/// units of ownerSide whose CurrentCoor lands in that set. Range 0 with one cell checks that
	/// cell plus whatever GetNearCells returns for range 0.
	/// </summary>
	public static List<CharacterScript> GetUnitsNearCoors(List<Vector2> coors, int range, int ownerSide){
		List<Vector2> aroundCoors = new List<Vector2> (coors);
		for (int i=0; i<coors.Count; i++) {
			aroundCoors.AddRange (Map.staticScript.GetNearCells (coors [i], range));
		}
		aroundCoors = aroundCoors.Distinct ().ToList();
		
		List<CharacterScript> outL = new List<CharacterScript> ();
		for (int i=0; i<Units[ownerSide].Count; i++) {
			if (aroundCoors.Contains (Units[ownerSide] [i].CurrentCoor)) {
				outL.Add (Units[ownerSide] [i]);
			}
		}
		return outL;
	}

	/// <summary>
	/// Every requested number gets a key, starting at 0; units with numbers not in the request are
	/// ignored. A repeated number in unitNumbers makes Dictionary.Add throw.
	/// </summary>
	public static Dictionary<int, int> CountUnitByNumber(List<int> unitNumbers, int side){
		Dictionary<int, int> outDict = new Dictionary<int, int> ();
		for (int i=0; i<unitNumbers.Count; i++) {
			outDict.Add(unitNumbers[i],0);
		}
		for (int i=0; i<Units[side].Count; i++) {
			int checkingUnitNumber = Units[side][i].characterNumber;
			if(outDict.ContainsKey(checkingUnitNumber)){
				outDict[checkingUnitNumber]++;
			}
		}
		return outDict;
	}

	/// <summary>
	/// Uses 1 - ourSide directly, so it expects sides 0 and 1 only.
	/// </summary>
	public static HashSet<Vector2> TakenCoorByEnemies(int ourSide){
		return TakenCoorByAllies (1 - ourSide);
	}
	
	/// <summary>
	/// Merges both sides into the set built for side 0, giving a fresh set on each call.
	/// </summary>
	public static HashSet<Vector2> TakenCoorByUnits(){
		HashSet<Vector2> outHash = new HashSet<Vector2>();
		outHash = TakenCoorByAllies (0);
		outHash.UnionWith(TakenCoorByAllies (1));
		return outHash;
	}
	
	public static HashSet<Vector2> TakenCoorByAllies(int ourSide){
		HashSet<Vector2> takenCoors = new HashSet<Vector2>();
		foreach (CharacterScript unit in Units[ourSide]) {
			takenCoors.Add (unit.CurrentCoor);
		}
		return takenCoors;
	}
	
	public static void RespawnUnitRandomly(ref float angle, bool shouldKeepAngle, bool isMainVillain, MinionInfo minionInfo){
		RespawnUnitRandomly (ref angle, shouldKeepAngle, isMainVillain, minionInfo, new List<Vector2>());
	}
	
	/// <summary>
	/// Places one enemy (side 1) about 15 cells from the hero. It uses the boss prefab or
	/// minionInfo's unit, and spawns nothing if no cell is found. The object is only instantiated
	/// and tagged here; it joins unitList through OnCharacterBorn. Passing the same angle and list
	/// to successive calls spreads a group along one direction without reusing cells.
	/// </summary>
	public static void RespawnUnitRandomly(ref float angle, bool shouldKeepAngle, bool isMainVillain, MinionInfo minionInfo, List<Vector2> exceptionList) {
		Vector2 tryVector = GetRandomSpawnCoordinate (ref angle, shouldKeepAngle, exceptionList);
		if (tryVector != Vector2.zero) {
			Vector3 destination = Map.GetRealWorldPosition(tryVector)+0.1f*Vector3.up;
			int unitNumber = staticScript.mainVillain;
			if(!isMainVillain){
				unitNumber = minionInfo.unitNumber;
			}
			GameObject unitObj = (GameObject)Instantiate (Resources.Load (Common.characterPrefabs [unitNumber]));
			
			string unitNameSuffix = "No " + Random.Range (0, 1000);
			
			unitObj.name += unitNameSuffix;
			unitObj.transform.position = destination;
			
			CharacterObject unitObject=unitObj.GetComponent<CharacterObject>();
			unitObject.ownerSide = 1;
			unitObject.minionInfo = minionInfo;
			// Marks the cell as used so later calls sharing this list pick a different one.
			exceptionList.Add(tryVector);
		}
	}
	/// <summary>
	/// Searches for a free, walkable cell 15 cells from the hero that has a path back to it. With
	/// shouldKeepAngle it tries at most 10 jittered angles, then up to 100 random angles.
	/// Vector2.zero is returned when nothing is found, and callers treat it as failure, so cell
	/// (0,0) is never usable as a spawn.
	/// </summary>
	static Vector2 GetRandomSpawnCoordinate(ref float angle, bool shouldKeepAngle, List<Vector2> exceptionList){
		bool isFound = false;
		int count = 100;
		
		if (shouldKeepAngle) {
			count = 10;
		}
		
		Vector2 tryVector=Vector2.zero;
		
		while (!isFound && count>0) {
			
			if(!shouldKeepAngle){
				angle=Random.Range(0,360);
			}
			else{
				// Random.Range with integers excludes the maximum, so the jitter is -10 to +10
				// degrees.
				angle+=Random.Range(-10,11);
			}
			
			// Rotating the x axis about the world up axis puts the offset in the x/z plane; its z
			// component becomes the grid y below.
			Vector3 direction=15 * (Quaternion.AngleAxis(angle,Vector3.up) * Vector3.right);
			tryVector.x = (int)(CurrentUnit.CurrentCoor.x + direction.x);
			tryVector.y=(int)(CurrentUnit.CurrentCoor.y+direction.z);
			
			// A cell is accepted only if it is walkable, has no enemy on it, and is not already
			// used in this batch.
			isFound=Map.IsWalkable(tryVector.x,tryVector.y) 
				&& GetUnitsNearCoor(tryVector,0,1).Count==0
					&& !exceptionList.Contains(tryVector);
			
			if(isFound){
				// The final check needs a route from the cell to the hero; a null path rejects the
				// cell.
				List<Vector2> returnPath = AStar.MovePath(tryVector,CurrentUnit.CurrentCoor);
				if(returnPath == null){
					isFound = false;
				}
			}
			
			count--;
			// When the counter runs out with no cell found, the keep-angle pass is turned into the
			// random pass with a fresh count of 100. The random pass running out ends the search.
			if(count==0 && !isFound){
				count=100;
				if(shouldKeepAngle){
					shouldKeepAngle=false;
				}
				else{
					tryVector=Vector2.zero;
					break;
				}
			}
		}
		return tryVector;
	}

	#endregion

	#region OnUnitDie

	/// <summary>
	/// Every unit already listed on either side is told about the newcomer first, then the newcomer
	/// is added unless already present. A repeat call therefore re-notifies units but never
	/// duplicates the list entry.
	/// </summary>
	public static void OnCharacterBorn(CharacterScript unit, int side){
		for (int i=0; i<staticScript.unitList.Length; i++) {
			for (int j=0; j<staticScript.unitList[i].Count; j++) {
				staticScript.unitList [i] [j].OnCharacterBorn (unit);
			}
		}
		if(!staticScript.unitList[side].Contains(unit)){
			AddUnit (unit,side);
		}
	}
	
	static void AddUnit(CharacterScript unit, int side){
		staticScript.unitList [side].Add (unit);
	}

	/// <summary>
	/// Enemy deaths pay out rewards first. Then, for every death, presentation, listeners and other
	/// units are notified, the unit is removed and its visuals broken. The hero's death ends the
	/// game.
	/// </summary>
	public static void OnUnitDie(CharacterScript unit, Vector2 dieCoor){
		if (unit.OwnerSide == 1) {
			// Integer Random.Range(0,5) yields 0 to 4, so a pickup appears on one kill in five.
			if(Random.Range(0,5)==0){
				GameObject healthPickUpObj = EffectManager.ShowEffect(GraphicalEffect.HealthParticle,Map.GetRealWorldPosition(dieCoor)+0.25f*Vector3.up, 10);
				// Rounds the score down to tens and adds 10; a score of 37 gives a 40-point
				// pickup.
				healthPickUpObj.GetComponent<HealthPickUp>().amount = Score/10*10 + 10;
			}
			// The point is added before the check so that a kill reaching the requirement is
			// reported at once.
			ResearchPoint++;
			CheckCanResearchAnyTech();
			// Each kill adds the difficulty level, so the chip check below sees the updated score.
			Score += GameManager.DifficultLevel;
			bool unitDidLearnedNewTech;
			staticScript.aiController.OnUnitDie(out unitDidLearnedNewTech);

			if(unitDidLearnedNewTech){
				if(OnEnemyLearnedNewTechEvent!=null){
					OnEnemyLearnedNewTechEvent();
				}
			}

			if(unit.characterNumber == MainVillain  && Score >= 5){

				int chipDropRate = 20;

				// While the stored FirstTimeChip value is 0, a boss kill always drops a chip, and
				// the flag is then set to 1. After that the rate is 20 in 100.
				if(EncryptedPlayerPrefs.GetInt("FirstTimeChip")==0){
					chipDropRate = 100;
					EncryptedPlayerPrefs.SetInt("FirstTimeChip", 1);
				}

				if(Random.Range(0,100)<chipDropRate){
					// The tier is Score/50, so 0-49 gives normal, 50-99 gives rare and 100 and
					// above gives legend.
					GainChip(Mathf.Min(Score/50, 2));
				}
			}
		}

		if (unit.OwnerSide == 1 && unit.characterObject != null) {
			GamePresentation.OnUnitDie(unit.characterObject);
		}
		
		if (OnUnitDieEvent != null) {
			OnUnitDieEvent (unit);		
		}
		
		// The dead unit is still in its side's list here but is skipped, so it never receives its
		// own death notice.
		for (int i=0; i<staticScript.unitList.Length; i++) {
			for (int j=0; j<staticScript.unitList[i].Count; j++) {
				if (staticScript.unitList [i] [j] != unit) {
					staticScript.unitList [i] [j].OnOtherUnitDie (unit);
				}
			}
		}

		// Removal comes after all notifications, so listeners can still find the unit in Units.
		staticScript.unitList[unit.OwnerSide].Remove (unit);

		UpdateUnitByCoorDict(unit,Vector2.zero);

		staticScript.DestroyUnit (unit, 2f,dieCoor);

		// The hero dying is the only path to ENDGAME in this class.
		if (unit.OwnerSide == 0) {
			ChangePhase (TurnPhaseEnum.ENDGAME);
		}

	}

	void DestroyUnit(CharacterScript unit, float delay, Vector2 dieCoor){
		UpdateUnitByCoorDict (unit, Vector2.zero);

		unit.characterObject.StopAnimation ();
		unit.characterObject.Break (Color.white);
	}

	#endregion

	/// <summary>
	/// Counts units on the side whose FinalBash is above zero.
	/// </summary>
	public static int CountUnitWithParalyze(int side){
		int count = 0;
		for (int i=0; i<staticScript.unitList[side].Count; i++) {
			if(staticScript.unitList[side][i].FinalBash>0){
				count++;
			}
		}
		return count;
	}
	public static System.Action<CharacterScript> OnUnitDieEvent;
	#region Skill

	/// <summary>
	/// Drops the pending skill after its OnCancel. The current phase is then re-entered, which
	/// resets its timer and runs its entry logic again.
	/// </summary>
	public static void CancelSkill(){
		if (staticScript.actingSkill != null) {
			staticScript.actingSkill.OnCancel();		
			staticScript.actingSkill = null;
		}
		// Re-entering the current phase resets its timer and runs its entry logic again; the end
		// of the match runs only once.
		if (CurrentPhase != TurnPhaseEnum.ENDGAME) {
			ChangePhase (CurrentPhase);
		}
	}

	/// <summary>
	/// Calling with the skill that is already pending toggles it off. Otherwise it becomes the
	/// acting skill, and targets are picked at once.
	/// </summary>
	public static void Invoke(Skill skill, Vector3 targetPosition){
		if (skill == ActingSkill) {
			CancelSkill();
		} else {
			if(skill.source.OwnerSide == 0){
				CursorHandler.CurrentMode = CursorModeEnum.SKILL;
			}
			// Vector3.zero means no target position was supplied, so the plain OnInvoked path is
			// taken.
			if(targetPosition!= Vector3.zero)
				skill.OnInvokedWithTargetPosition(targetPosition);
			else
				skill.OnInvoked();
			ActingSkill = skill;
			PickTarget();
		}
	}
	
	/// <summary>
	/// Fills the skill's needs one at a time through the skill's own AI choices, recursing until it
	/// needs neither a location nor an enemy, then casts it. Each OnPicked call must let the
	/// matching Require check eventually return false, or the recursion does not end. No available
	/// enemy cancels the skill.
	/// </summary>
	public static void PickTarget(){
        if(ActingSkill.RequireTargetLocation()){
			Vector2 targetCoor = ActingSkill.AIFindBestTargetCoor();
			ActingSkill.OnPickedTargetLocation(targetCoor);
			PickTarget();
		}
		else if(ActingSkill.RequireTargetEnemy()){
			CharacterScript targetingUnit = ActingSkill.AIFindBestTargetUnit();
            if(targetingUnit == null){
                CancelSkill();
            }
            else
            {
                ActingSkill.OnPickedTargetUnit(targetingUnit);
                PickTarget();
            }
		}
		else{
			CastSkill(ActingSkill);
		}
	}

	/// <summary>
	/// Heat is charged before the acting skill is cleared, then the caster's OnCast runs and the
	/// skill's own OnCast runs last.
	/// </summary>
	public static void CastSkill(Skill skill){
		if (skill.source.OwnerSide == 0) {
			CursorHandler.CurrentMode = CursorModeEnum.BUSY;
		}
		skill.source.RaiseHeat (skill.FinalHeatCost);
		staticScript.actingSkill = null;
		skill.source.OnCast (skill);
    
        skill.OnCast();
		
	}

	/// <summary>
	/// Returns the caster to LostControl or Attacking depending on IsLostControl.
	/// </summary>
	public static void DoneCastingSkill(int expGain, CharacterScript caster){
		if (caster.IsLostControl ()) {
			caster.StateActivate(CharacterState.LostControl);
		}
		else{
			caster.StateActivate(CharacterState.Attacking);
		}
	}
	
	#endregion


	/// <summary>
	/// Polled every frame; only LOADING and DEPLOY advance by themselves, and later phases change
	/// through ChangePhase calls.
	/// </summary>
	void PerformPhase () {
		switch (CurrentPhase) {
		case TurnPhaseEnum.LOADING:
			if(GamePresentation.isFinishedLoading){
				ChangePhase(TurnPhaseEnum.DEPLOY);
			}
			break;
		case TurnPhaseEnum.DEPLOY:
			if (Map.staticScript.finishedLoading) {
				// Waits more than one second of loaded-map time. isDeployed keeps later frames
				// from starting a second deploy coroutine.
				if (timeUnderCurrentPhase > 1 && !isDeployed) {
					isDeployed = true;
					StartCoroutine (
						IEDeployCurrentUnit (GameManager.UnitNumber)
					);
				}
			}
			break;
		}
	}

	void ClearOldPhase(TurnPhaseEnum oldPhase){
	}

	#region Change Phase
	/// <summary>
	/// StartCoroutine runs IEChangePhase up to its first yield immediately, and it has none before
	/// its work, so the phase changes before this call returns.
	/// </summary>
	public static void ChangePhase(TurnPhaseEnum newPhase){
		staticScript.StartCoroutine (
			staticScript.IEChangePhase (newPhase)
		);
	}

	IEnumerator IEChangePhase(TurnPhaseEnum newPhase){
		staticScript.timeUnderCurrentPhase = 0;
		staticScript.ClearOldPhase(CurrentPhase);
		CurrentPhase = newPhase;
		switch (newPhase) {
		case TurnPhaseEnum.ATTACK:
			staticScript.StartCoroutine(staticScript.ChangePhaseAttack());
			break;
		case TurnPhaseEnum.MAPEVENT:
			break;
		case TurnPhaseEnum.ENDGAME:
			EndGame();
			break;
		}
		yield break;
	}

	IEnumerator ChangePhaseAttack(){
		yield break;
	}

	/// <summary>
	/// Saves a new high score and, when FB.IsLoggedIn, uploads it; then signals game end and logs
	/// the score with the player's techs as "Tech 0", "Tech 1" and so on. Finally it banks this
	/// match's chips and may unlock the next difficulty.
	/// </summary>
	void EndGame(){

        foreach (var tech in TechsInUse)
        {
            Debug.Log("EndGame rebalance 7th with Tech: " + tech + ", score: " + Score);
        }

        LastHighScore = PlayerData.LoadHighScore ();
		if (Score > LastHighScore) {
			PlayerData.SaveHighScore(Score);
			if(FB.IsLoggedIn){
				PHPHandler.UpdateInfo(GameManager.FacebookID, GameManager.UserName, GameModel.Score);
			}
		}
		GamePresentation.OnGameEnd();

		if (OnGameEndEvent != null) {
			OnGameEndEvent();
		}

		Dictionary<string ,string> eventParameters = new Dictionary<string, string> ();
		eventParameters.Add ("Score", Score.ToString ());

		for (int i=0; i<learnedTechs[0].Count; i++) {
			eventParameters.Add("Tech "+ i, learnedTechs[0][i].ToString ());
		}

		LogManager.LogEvent ("Finish Game", eventParameters);
		GameManager.GainLoot (CurrentGameLoot);

		PlayerData.SaveUnrefinedLoot (GameManager.UnrefinedLoot);

		// The next difficulty unlocks only when the score strictly exceeds the threshold for the
		// currently unlocked level, and only while such a threshold exists.
		if(GameManager.UnlockedDifficultLevel<Common.scoreToUnlock.Length){
			if(Score > Common.scoreToUnlock [GameManager.UnlockedDifficultLevel]){
				PlayerData.SetUnlockedDifficultLevel(GameManager.UnlockedDifficultLevel+1);
			}
		}
	}

	#endregion

	#region LearnNewTech

	/// <summary>
	/// Records the tech for the given side and the hero's current level, then removes the tech from
	/// the available pool and refreshes the research prompt. Since minimumLevelForTech is keyed by
	/// tech alone and uses Add, each tech can be learned only once across both sides.
	/// </summary>
	public static void LearnNewTech(TechEnum _tech, int side){
		staticScript.learnedTechs [side].Add (_tech);
		staticScript.minimumLevelForTech.Add (_tech, CurrentUnit.Level);

		if (side == 0) {
				staticScript.lastPlayerLearnedTech = _tech;
				// The old requirement is paid before it is raised. For example, 1 point against a
				// requirement of 1 leaves 0, and the next requirement becomes 6.
				GameModel.ResearchPoint -= GameModel.RequireResearchPoint;
				CalculateRequirePoint ();			
		} else {	
			GameManager.ShowDialog("Enemy has discovered " + _tech.ToString(),4,DialogPosEnum.CENTER);
		}

			bool isBasicStatUnlocked = false;
			// Only the player's basic-stat techs add an unlocked stat slot.
			if (side == 0 && System.Array.IndexOf(staticScript.basicStatTech,_tech)>=0) {
				CurrentUnit.UnlockedStats++;
				isBasicStatUnlocked=true;
			}	
			AvaiableTechs.Remove(_tech);
			GamePresentation.OnLearnedNewTech(isBasicStatUnlocked);
			CheckCanResearchAnyTech ();	
	}

	public static bool HasTechLearned(TechEnum _tech, int side){
		return staticScript.learnedTechs [side].Contains (_tech);
	}

	/// <summary>
	/// Enemies below the hero's level at the time the tech was learned gain nothing. For example, a
	/// tech learned at level 4 gives an enemy at level 3 false. Other cases fall through to the
	/// side and number check.
	/// </summary>
	public static bool CanGainStatByTech(TechEnum _tech, CharacterScript character){

		if (character.OwnerSide == 1) {
			int outTechLevel=0;
			if(staticScript.minimumLevelForTech.TryGetValue(_tech, out outTechLevel)){
				if(character.Level<outTechLevel){
					return false;
				}
			}
		}
		return CanGainStatByTech (_tech, character.OwnerSide, character.characterNumber);
	}

	/// <summary>
	/// Requires that the side has learned the tech and that the unit is listed for it; the hero
	/// passes the listing check for any tech. The check returns false outright while
	/// GameManager.IsBalancingUnit is set.
	/// </summary>
	public static bool CanGainStatByTech(TechEnum _tech, int ownerSide, int unitNumber){
        if (GameManager.IsBalancingUnit)
            return false;
		if (!HasTechLearned (_tech, ownerSide))
			return false;
		if (System.Array.IndexOf (GetMinionsByTech(_tech), unitNumber) < 0 && unitNumber != staticScript.mainChar) {
			return false;
		}
		// A passing enemy check also records the tech as in use, so this query has a side effect.
		if (ownerSide == 1) { //enemy side
			TechsInUse.Add (_tech);
		}
		return true;
	}

	public static TechEnum[] GetTechsBySide(int side){
		return staticScript.learnedTechs [side].ToArray ();
	}

	/// <summary>
	/// Unit numbers without an entry are never restricted.
	/// </summary>
	public static bool IsTechRestricted(TechEnum _tech, int unitNumber){
		TechEnum[] techArray;
		bool isTechResEntryExist= staticScript.restrictedTechs.TryGetValue (unitNumber, out techArray);
		if (!isTechResEntryExist)
						return false;
		return System.Array.IndexOf (techArray, _tech) >= 0;
	}

	public static int LearnedTechCount(int side){
		return staticScript.learnedTechs [side].Count;
	}

	/// <summary>
	/// The requirement is 1 plus 5 per player tech: 1, 6, 11 and so on.
	/// </summary>
	static void CalculateRequirePoint(){
		staticScript._requirePoint = 1 + 5 * staticScript.learnedTechs [(int)Side.PLAYER].Count;
	}

	/// <summary>
	/// Stops at the first researchable tech among values 1 to 9, so the prompt is raised at most
	/// once per call.
	/// </summary>
	public static void CheckCanResearchAnyTech(){
		for(int i=0;i<9;i++){
			TechEnum tech = (TechEnum)i+1;
			if(CanResearchNewTech(tech)){
				GamePresentation.OnCanResearchNewTech();
				break;
			}
		}
	}
	/// <summary>
	/// A tech is researchable only if neither side has it, it is not restricted for the hero's unit
	/// number, and the player has enough points.
	/// </summary>
	public static bool CanResearchNewTech(TechEnum tech){
		bool learnedByEnemy = HasTechLearned (tech, (int)Side.ENEMY);
		bool learnedByPlayer = HasTechLearned (tech, (int)Side.PLAYER);
		bool restricted = IsTechRestricted(tech, CurrentUnit.characterNumber);
		bool notEnoughRP = ResearchPoint < RequireResearchPoint;
		return !learnedByEnemy && !learnedByPlayer && !restricted && !notEnoughRP;
	}

	#endregion

	/// <summary>
	/// The hero and boss may learn any skill; other units only those in allowedMinionSkills.
	/// </summary>
	public static bool CanUnitLearnSkill(int unitNumber, int skillNumber){
        return unitNumber == staticScript.mainChar || unitNumber == staticScript.mainVillain || System.Array.IndexOf (staticScript.allowedMinionSkills, skillNumber) >= 0;
	}

	/// <summary>
	/// Tiers 0, 1 and 2 add a normal, rare or legend chip. Any other value adds nothing, but the
	/// dialog is still shown.
	/// </summary>
	public static void GainChip(int rareTier){
		switch (rareTier) {
		case 0:
			staticScript.currentGameLoot.normalChipCount++;
			break;
		case 1:
			staticScript.currentGameLoot.rareChipCount++;
			break;
		case 2:
			staticScript.currentGameLoot.legendChipCount++;			
			break;
		}
		GameManager.ShowDialog ("You have gained a new chip", 2, DialogPosEnum.CENTER);
	}
}
