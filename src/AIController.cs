/*
 * Chooses and grants techs for side 1, the AI. Each OnUnitDie call lowers a shared countdown. When
 * it runs out while techs remain available, LearnTech takes GetCounterTech's answer to the
 * player's last tech, may swap it for a random available tech, and stores it in GameModel.
 */
using UnityEngine;

public class AIController
{
	private TechEnum GetCounterTech(TechEnum playerTech)
	{
		int randomValue = 0;
		// Integer Random.Range excludes its maximum, so a roll of 0..99 below 50 gives the counter
		// mapping a 50% chance; otherwise a tech is drawn from 1..9.
		if (Random.Range(0, 100) < 50)
		{
			switch (playerTech)
			{
			case TechEnum.ARMOR:
				randomValue = Random.Range(1, 10);
				return (TechEnum)randomValue;
			case TechEnum.ATTACKSPEED:
				return TechEnum.ARMOR; 
			case TechEnum.HIGHTJUMP:
				return TechEnum.MOVEMENT;
			case TechEnum.KNOCKBACK:
				return TechEnum.REGEN;
			case TechEnum.LIFESTEAL:
				return TechEnum.PARALYZE;
			case TechEnum.MOVEMENT:
				return TechEnum.PARALYZE;
			case TechEnum.PARALYZE:
				return TechEnum.ARMOR;
			case TechEnum.RANGE:
				return TechEnum.REGEN;
			case TechEnum.REGEN:
				return TechEnum.ATTACKSPEED;
			}
		}

		randomValue = Random.Range(1, 10);
		// Unlike the ARMOR case above, this draw rerolls HIGHTJUMP.
		while (randomValue == (int)TechEnum.HIGHTJUMP)
		{
			Debug.LogError("Remove later");
			randomValue = Random.Range(1, 10);
		}
		return (TechEnum)randomValue;
	}

	public void OnUnitDie(out bool hasLearnedNewTech)
	{
		hasLearnedNewTech = false;
		//learn new tech
		GameModel.AILearnNewTechCountdown--;
		if (GameModel.AILearnNewTechCountdown <= 0 && GameModel.AvaiableTechs.Count > 0)
		{
			LearnTech(GameModel.LastPlayerLearnedTech);

			GamePresentation.aiTempTechCountdown = 0;
			// LearnedTechCount runs after LearnTech, so the new tech counts. Starting from 0 with
			// 3 techs learned, the next tech comes after 30 more calls.
			GameModel.AILearnNewTechCountdown += 10 * GameModel.LearnedTechCount(1);

			hasLearnedNewTech = true;
		}
	}

	public void LearnTech(TechEnum playerTech)
	{
		TechEnum tech = GetCounterTech(playerTech);
		// The counter is replaced by a random available tech if either side already has it, or on
		// a 20% roll.
		if (GameModel.HasTechLearned(tech, 0) || GameModel.HasTechLearned(tech, 1)
			|| Random.Range(0,100) < 20)
		{
			int randomIndex = Random.Range(0, GameModel.AvaiableTechs.Count);

			// HIGHTJUMP is rerolled while side 1 knows 3 or fewer techs, unless it is the only tech left.
			while ((GameModel.AvaiableTechs[randomIndex] == TechEnum.HIGHTJUMP && GameModel.LearnedTechCount(1) <= 3 && GameModel.AvaiableTechs.Count > 1))
			{
				Debug.LogError("Remove later");
				randomIndex = Random.Range(0, GameModel.AvaiableTechs.Count);
			}
			tech = GameModel.AvaiableTechs[randomIndex];
		}

		GameModel.LearnNewTech(tech, 1);
	}
}
