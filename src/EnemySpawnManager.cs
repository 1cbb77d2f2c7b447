/*
 * Spawns enemies on a timer. Update scales elapsed time by spawnSpeed and calls SpawnNewUnit each
 * time spawnInterval is reached. Deaths of side-1 units count down to the next wave. When a wave
 * is due, spawning pauses until side 1 has no units left, and then NewWaveStart announces the
 * wave's minion types through the static events. minionIndexesByWave maps each wave to indexes
 * into minionByAppearTime, which gains one type per wave until it holds four.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawnManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake; the static properties read from whichever instance woke last, so one must
	/// exist before they are used.
	/// </summary>
	static EnemySpawnManager staticScript;

	public static List<MinionInfo> MinionByAppearTime
	{
		get{return staticScript.minionByAppearTime;}
	}

	public static int WaveNo
	{
		get { return staticScript.waveNo;}
	}

	public static System.Action<MinionInfo> OnNewMinionAddedToList;

	public static System.Action<List<int> > OnNewWave;

	public static System.Action<SpawnModeEnum> OnSwitchMode;
	
	/// <summary>
	/// Starts at 3 against an interval of 5, so at speed 1 the first spawn comes after 2 seconds.
	/// </summary>
	private float timeSinceLastSpawn = 3;
	
	private float spawnSpeed = 1;
	/// <summary>
	/// Shrinks by 0.05 per spawn while above 1, e.g. from 5 to 4.95 after the first spawn.
	/// </summary>
	private float spawnInterval = 5;
	float spawnAngle;
	
	int groupEnemiesNumber;
	int groupSpawnCountdown;
	
	int spawnMainVillainPercent = 20;
	int hasChipPercent = 20;
	
	int totalEnemiesSpawned;
	
	public enum SpawnModeEnum
	{
		NORMAL,
		KEEP_ANGLE,
		GROUP,
		GROUP_KEEP_ANGLE
	};
	
	
	
	SpawnModeEnum currentSpawnMode;

	List<MinionInfo> minionByAppearTime = new List<MinionInfo>();
	List<int[]> minionIndexesByWave = new List<int[]>();

	/// <summary>
	/// Unit numbers already registered by NewWaveStart, so each type is announced at most once.
	/// </summary>
	List<int> registeredMinionInfos = new List<int>();

	// Used for balancing in free role -> dont wait too long and spawn new wave !
	int newWaveCountdown = 2;

	/// <summary>
	/// Stays 0 until the first wave is triggered; code that reads minionIndexesByWave uses
	/// waveNo-1, so it needs waveNo of at least 1.
	/// </summary>
	int waveNo = 0;
	bool isWaitingNewWave = false;

	bool isGameEnded = false;

	void Awake()
	{
		staticScript = this;
	}

	// Use this for initialization
	void Start () {
		// Entry 0 is wave 1, and each entry lists indexes into minionByAppearTime. Outside unit
		// balancing, every early entry uses only indexes the list already holds by that wave.
		minionIndexesByWave.Add( new int[]{0});
		minionIndexesByWave.Add( new int[]{1});
		minionIndexesByWave.Add( new int[]{0, 1});
		minionIndexesByWave.Add( new int[]{0, 2});
		minionIndexesByWave.Add( new int[]{1, 2});
		minionIndexesByWave.Add( new int[]{0, 1, 2});
		minionIndexesByWave.Add( new int[]{1, 3});
		minionIndexesByWave.Add( new int[]{2, 3});
		minionIndexesByWave.Add( new int[]{1, 2, 3});

		// Every wave from the tenth on draws from all four types.
		for (int i=0; i<100; i++)
		{
			minionIndexesByWave.Add( new int[]{0, 1, 2, 3});
		}
	}

	void OnEnable()
	{
		GameModel.OnGameEndEvent += this.OnGameEnd;
		GameModel.OnEnemyLearnedNewTechEvent += this.OnLearnedNewTech;
		GameModel.OnUnitDieEvent += this.OnUnitDie;
	}

	void OnDisable()
	{
		GameModel.OnGameEndEvent -= this.OnGameEnd;
		GameModel.OnEnemyLearnedNewTechEvent -= this.OnLearnedNewTech;
		GameModel.OnUnitDieEvent -= this.OnUnitDie;
	}

	void SwitchMode()
	{
		SpawnModeEnum newMode;
		
		// Rerolls until the result differs, so each switch lands on one of the other three modes.
		do{
			newMode = (SpawnModeEnum) Random.Range(0, 4);
		}while(newMode == currentSpawnMode);
		currentSpawnMode= newMode;

		switch (currentSpawnMode)
		{
		case SpawnModeEnum.GROUP:
			// A group of 1 with a countdown of 1 places a single unit on the next spawn tick;
			// SpawnNewUnit resizes the groups after that.
			groupEnemiesNumber = 1;
			groupSpawnCountdown = groupEnemiesNumber;
			spawnSpeed = 1;
			break;
			
		case SpawnModeEnum.GROUP_KEEP_ANGLE:
			groupEnemiesNumber = 1;
			groupSpawnCountdown = groupEnemiesNumber;
			spawnSpeed = 1;
			break;
			
		default:
			spawnSpeed = 2;
			break;
		}
		
		if (OnSwitchMode != null)
		{
			OnSwitchMode( currentSpawnMode );
		}

		Debug.Log (currentSpawnMode);
	}
	
	/// <summary>
	/// Candidates must support the first tech and not be excepted, and each later tech filters them
	/// further. If any survive every tech, one is picked at random with all techs listed as
	/// supported. If the filtering empties the list, the last one removed is kept, and the techs it
	/// could not take become boosts: damage gets half, rounded down, and HP gets the rest.
	/// </summary>
	MinionInfo RandomMinionByTech(TechEnum[] techArray, List<int> exceptionUnitNumbers)
	{
		List<int> candidateList = new List<int>();
		
		candidateList.AddRange(GameModel.GetMinionsByTech(techArray[0]));
		
		candidateList.RemoveAll(delegate(int obj) {
			return exceptionUnitNumbers.Contains(obj);
		});

		if (candidateList.Count > 0)
		{	
			int unitNumber = candidateList[0];
			
			int unBoostedTechCount = 0;
			
			for (int i=1; i<techArray.Length; i++)
			{
				int[] secondaryTechList = GameModel.GetMinionsByTech(techArray[i]);
				
				for (int j=candidateList.Count-1; j>=0; j--)
				{
					if ( System.Array.IndexOf(secondaryTechList, candidateList[j]) < 0)
					{
						if (candidateList.Count == 1)
						{
							unitNumber = candidateList[0];
							// Counts the techs from i onward. For example, with 5 techs and the
							// last candidate dropped at i=2, 3 techs are unboosted, giving 1
							// damage boost and 2 HP boosts.
							unBoostedTechCount = techArray.Length - i;
						}
						
						candidateList.RemoveAt(j);
					}
				}
				
				if (candidateList.Count == 0)
				{
					break;
				}
			}
			
			if (unBoostedTechCount > 0)
			{
				MinionInfo minion = new MinionInfo();
				minion.unitNumber = unitNumber;
				minion.damageBoostedTimes = unBoostedTechCount/2;
				minion.hpBoostedTimes =  unBoostedTechCount -  minion.damageBoostedTimes;
				
				minion.supportedTechs = new List<TechEnum>();
				
				foreach (TechEnum tech in techArray)
				{
					if (GameModel.CanGainStatByTech(tech, 1, unitNumber))
					{
						minion.supportedTechs.Add(tech);
					}
				}
				
				return minion;
			}
			else
			{
				int randomInex = Random.Range(0, candidateList.Count);
				
				return new MinionInfo{unitNumber = candidateList[randomInex], supportedTechs = new List<TechEnum>(techArray)};
			}
		}
		else
		{
			// No unit supports the first tech, so any unit not excepted is picked and every tech
			// becomes a boost (e.g. 3 techs give 1 damage and 2 HP); supportedTechs is left unset.
			candidateList.AddRange(GameModel.MinionsNumber);			

			candidateList.RemoveAll(delegate(int obj) {
				return exceptionUnitNumbers.Contains(obj);
			});

			int boostedTechCount = techArray.Length;

			// Randomly  choose one 
			int randomIndex = Random.Range(0, candidateList.Count);

			MinionInfo minion = new MinionInfo();
			minion.unitNumber = candidateList[randomIndex];
			minion.damageBoostedTimes = boostedTechCount/2;
			minion.hpBoostedTimes =  boostedTechCount -  minion.damageBoostedTimes;
			
			return minion;
		}		
	}
	
	// Update is called once per frame
	void Update () {
		if ( !isGameEnded)
		{
			timeSinceLastSpawn += spawnSpeed*Time.deltaTime;
			
			if (timeSinceLastSpawn >= spawnInterval)
			{
				if (!isWaitingNewWave)
				{
					timeSinceLastSpawn -= spawnInterval;
					this.SpawnNewUnit();
				}
				else
				{
					// If there are no more enemies
					if (GameModel.Units[1].Count == 0)
					{
						isWaitingNewWave = false;

						this.NewWaveStart();

						timeSinceLastSpawn = 0;
					}
					else
					{
						// Holding the timer at the interval makes this branch run every frame
						// until side 1 is cleared.
						timeSinceLastSpawn = spawnInterval;
					}
				}

			}
			
		}
	}

	void NewWaveStart()
	{
		if (!GameManager.IsAutoPlay)
		{
			List<MinionInfo> minions = GetAllMinionsInfoInWave();

			for (int i=0; i<minions.Count; i++)
			{
				// Not register -> regis now
				if (!registeredMinionInfos.Contains( minions[i].unitNumber ))
				{
					// Registration happens even when no listener is attached, so a type that was
					// skipped is never announced later; the main villain is registered but never
					// announced.
					registeredMinionInfos.Add( minions[i].unitNumber );

					if (OnNewMinionAddedToList != null)
					{
						if (minions[i].unitNumber != GameModel.MainVillain)
						{
							OnNewMinionAddedToList( minions[i]);
						}
					}
				}
			}

			if (OnNewWave != null)
			{
				OnNewWave( GetAllMinionsNumberInWave() );
			}
		}
	}
	
	void SpawnNewUnit()
	{
		// A 20% roll for the main villain, blocked while balancing units or techs; it is forced
		// while side 1 has learned no tech.
		bool isMainVillain = Random.Range(0, 100) < spawnMainVillainPercent && 
								!GameManager.IsBalancingUnit && !GameManager.IsBalancingTech;
		if (GameModel.LearnedTechCount(1) == 0)
		{
			isMainVillain = true;
		}

		MinionInfo minion = new MinionInfo();

		if (!isMainVillain)
		{
			minion = GetRandomMinionToSpawn();
		}

		switch (currentSpawnMode)
		{
		case SpawnModeEnum.NORMAL:
			totalEnemiesSpawned ++;
			GameModel.RespawnUnitRandomly(ref spawnAngle, false, isMainVillain, minion);
			break;
			
		case SpawnModeEnum.KEEP_ANGLE:			
			totalEnemiesSpawned ++;
			GameModel.RespawnUnitRandomly(ref spawnAngle, true, isMainVillain, minion);
			
			break;
			
		case SpawnModeEnum.GROUP:
			groupSpawnCountdown --;
			
			if (groupSpawnCountdown == 0)
			{
				List<Vector2> list = new List<Vector2>();
				
				// Spawn
				for (int i=0; i<groupEnemiesNumber; i++)
				{
					GameModel.RespawnUnitRandomly(ref spawnAngle, false, isMainVillain, minion, list);
					// Only the first unit of a group can be the main villain; the rest are random
					// minions of the current wave.
					isMainVillain = false;
					minion = GetRandomMinionToSpawn();
					totalEnemiesSpawned ++;
				}
				
				
				// Prepare for the next group !
				List<int> randomLookupTable = new List<int>();
				
				randomLookupTable.Add(4);
				randomLookupTable.Add(3);
				randomLookupTable.Add(2);
				randomLookupTable.Add(1);
				
				groupEnemiesNumber = 2 + Utility.RandomedAction( randomLookupTable);
				
				// The countdown is one more than the group size, so a group of 3 appears on the
				// fourth spawn tick from now.
				groupSpawnCountdown = groupEnemiesNumber + 1;
			}
			
			break;
			
		case SpawnModeEnum.GROUP_KEEP_ANGLE:
			
			groupSpawnCountdown --;
			
			if (groupSpawnCountdown == 0)
			{
				List<Vector2> list = new List<Vector2>();
				
				// Spawn
				for (int i=0; i<groupEnemiesNumber; i++)
				{
					GameModel.RespawnUnitRandomly(ref spawnAngle, true, isMainVillain, minion, list);
					isMainVillain = false;
					minion = GetRandomMinionToSpawn();
					totalEnemiesSpawned ++;
				}
				
				
				// Prepare for the next group !
				List<int> randomLookupTable = new List<int>();
				
				randomLookupTable.Add(4);
				randomLookupTable.Add(3);
				randomLookupTable.Add(2);
				randomLookupTable.Add(1);
				
				groupEnemiesNumber = 2 + Utility.RandomedAction( randomLookupTable);
			groupSpawnCountdown = groupEnemiesNumber + 1;
			}
			
			break;
		}
		
		
		
		
		if (spawnInterval>1)
		{
			spawnInterval -= 0.05f;
		}
		
		if ( totalEnemiesSpawned %25 == 0)
		{
			// Mark
			LogManager.LogEvent("Reached " + totalEnemiesSpawned + " Enemies");
			
			SwitchMode();
		}	
	}

	/// <summary>
	/// Picks a random index from the current wave's list; unit balancing always uses the first
	/// type.
	/// </summary>
	MinionInfo GetRandomMinionToSpawn()
	{
		// Random a minion
		int randomIndex = Random.Range(0, minionIndexesByWave[waveNo-1].Length);

		int index= minionIndexesByWave[waveNo-1][randomIndex];

		if (GameManager.IsBalancingUnit)
		{
			index = 0;
		}

		return minionByAppearTime[index];
	}

	/// <summary>
	/// Puts the main villain first, then each distinct unit number of the wave; wave 3 ({0, 1})
	/// yields the villain followed by the first two types.
	/// </summary>
	List<int> GetAllMinionsNumberInWave()
	{
		List<int> results = new List<int>();

		results.Add (GameModel.MainVillain);

		List<MinionInfo> infoList = GetAllMinionsInfoInWave();

		for (int i=0; i<infoList.Count; i++)
		{
			if (!results.Contains( infoList[i].unitNumber))
			{
				results.Add(infoList[i].unitNumber);
			}
		}

		return results;
	}

	List<MinionInfo> GetAllMinionsInfoInWave()
	{
		int[] indexes = minionIndexesByWave[waveNo-1];
		
		List <MinionInfo> results = new List<MinionInfo>();

		for (int i=0; i<indexes.Length; i++)
		{
			int index= indexes[i];				
			results.Add( minionByAppearTime[index] );
		}
		
		
		return results;
	}

	// Delegate function
	void OnGameEnd()
	{
		isGameEnded = true;
	}
	
	void OnLearnedNewTech()
	{

	}

	void OnUnitDie(CharacterScript unit)
	{
		if (unit.OwnerSide == 1)
		{
			newWaveCountdown --;
			
			if (newWaveCountdown <= 0)
			{
				isWaitingNewWave = true;

				waveNo ++;
				
				// The first 4 enemies were already made with no tech
				int minionTypeCount = 4;

				if (GameManager.IsBalancingUnit)
				{
					minionTypeCount = 1;
				}

				// Adds one new type per wave until four exist, or one while balancing units.
				if ( minionByAppearTime.Count < minionTypeCount)
				{
					AddNewUnitTypeToWave();
				}
				
				// Equals (waveNo+1)^2, so after wave 1 starts it takes 4 more deaths to trigger
				// the next wave, then 9, then 16.
				newWaveCountdown = waveNo*waveNo + 2*waveNo + 1;
	
				GameManager.ShowDialog("Brace yourself! " + Utility.ToOrdinalString(waveNo) + " wave is coming", Mathf.Min (5, newWaveCountdown), DialogPosEnum.CENTER);
			}
		}
	}


	/// <summary>
	/// A pick whose unit number is already listed overwrites that entry and counts as a failed try.
	/// Up to 10 retries follow, each excluding only the previous pick. If all ten fail, a bare
	/// main-villain entry is appended, so the list still grows by one.
	/// </summary>
	void AddNewUnitTypeToWave()
	{
		MinionInfo minionInfo =  RandomMinionByTech( GameModel.GetTechsBySide( 1), new List<int>());

		// Not allowed minion for this technical set ! -> just try another
		bool isRegisteredNew = false;

		for (int i=0; i<minionByAppearTime.Count; i++)
		{
			if ( minionByAppearTime[i].unitNumber == minionInfo.unitNumber)
			{
				minionByAppearTime[i] = minionInfo;
				isRegisteredNew = true;
				break;
			}
		}

		if (isRegisteredNew == false)
		{
			minionByAppearTime.Add( minionInfo);
		}
		else
		{
			int tryCount = 10;

			while (isRegisteredNew && tryCount > 0)
			{
				List<int>  exceptList = new List<int>();
				exceptList.Add(minionInfo.unitNumber);
				minionInfo =  RandomMinionByTech( GameModel.GetTechsBySide( 1), exceptList);
				
				isRegisteredNew = false;
				
				for (int i=0; i<minionByAppearTime.Count; i++)
				{
					if ( minionByAppearTime[i].unitNumber == minionInfo.unitNumber)
					{
						minionByAppearTime[i] = minionInfo;
						isRegisteredNew = true;
						break;
					}
				}
				
				if (isRegisteredNew)
				{
					tryCount --;
				}
				else
				{
					minionByAppearTime.Add( minionInfo);
				}
			}

			if (tryCount == 0)
			{
				MinionInfo mainVillain = new MinionInfo();
				mainVillain.unitNumber = GameModel.MainVillain;

				minionByAppearTime.Add(mainVillain);
			}
		}
	}

}
