using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Chips installed on board 0 and the player's unit in the battle (scene 2).</summary>
	public class BattleChipTests
	{
		static readonly string[] Play = { "wait 2", "click PLAY", "wait 5" };

		/// <summary>Owned chips given as (number, level) pairs, each on its own cell of board 0, saved the way the chip board saves them.</summary>
		static TestGame Installed(params int[] numberAndLevel)
		{
			var chips = new List<BoostChipInfo>();
			for (int i = 0; i < numberAndLevel.Length / 2; i++)
			{
				int number = numberAndLevel[2 * i];
				chips.Add(new BoostChipInfo { uniqueID = i + 1, chipNumber = number, chipName = Common.chipNames[number], level = numberAndLevel[2 * i + 1], positions = new[] { new Vector2(1, 1 + i) } });
			}
			// SaveBoostPacks matches the board against the owned list the game has loaded, so that list is saved and loaded first.
			TestGame game = new TestGame().Saved(() => PlayerData.SaveOwnedChipList(chips)).Start();
			return game.Saved(() => PlayerData.SaveBoostPacks(new[] { chips })).Start();
		}

		static int Lines(TestGame game, string line)
		{
			return game.Log.ToString().Split('\n').Count(l => l.TrimEnd() == line);
		}

		static int[] ChipNumbers(CharacterScript unit)
		{
			return unit.ChipList.Select(chip => chip.ChipNumber).ToArray();
		}

		[Fact]
		public void PlayAppliesBoardZerosChipsToThePlayersUnit()
		{
			// Rerepair level 1 (+1 durability), Crazy Board level 5 (+5% crit), Water Replan level 3 (+6 HP/s out of battle).
			using (var game = Installed(4, 1, 7, 5, 10, 3).Do(Play))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				Assert.Equal(3, Lines(game, "ADD CHIP"));
				Assert.Equal(new[] { 4, 7, 10 }, ChipNumbers(unit));
				Assert.Equal(2, unit.FinalDurability);
				Assert.Equal(5f, unit.ModifierItemCritChance);
				Assert.Equal(6f, unit.ModifierItemHealthRegenOutside);
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void BackFromTheChipBoardThenPlayFightsWithTheInstalledChip()
		{
			var chips = new List<BoostChipInfo> { new BoostChipInfo { uniqueID = 1, chipNumber = 7, chipName = Common.chipNames[7], level = 8, positions = new Vector2[0] } };
			using (var game = new TestGame().Saved(() =>
			{
				PlayerData.SaveOwnedChipList(chips);
				PlayerPrefs.SetInt("InformChipFunction", 1);
				foreach (TutorialStep step in new[] { TutorialStep.ChooseChip, TutorialStep.MoveChip, TutorialStep.ConfirmChip })
					PlayerPrefs.SetInt("tutorial_" + step, 1);
			}).Start().Do("wait 2", "click CHIPS", "wait 1", "tap 200 65", "click CONFIRM", "click BACK").Do(Play))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				Assert.Equal(1, Lines(game, "ADD CHIP"));
				Assert.Equal(new[] { 7 }, ChipNumbers(unit));
				Assert.Equal(8f, unit.ModifierItemCritChance);
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void ChipsThatReachTheirUnitAtSetUpStartWithIt()
		{
			// Resource Toolkit's Init reaches the unit, so AddChip sets it first; Cooldown Module and Speed Cooling
			// show their start effect, and Speed Cooling's heat reduction (level 5: 2 a time point) is read.
			using (var game = Installed(3, 16, 14, 10, 18, 5).Do(Play))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				Assert.Equal(0, Engine.ExceptionCount);
				Assert.Equal(new[] { 3, 14, 18 }, ChipNumbers(unit));
				Assert.Contains(ChipNameEnum.CoolDown_Module, unit.EffectActiveList);
				Assert.Contains(ChipNameEnum.Speed_Cooling, unit.EffectActiveList);
				Assert.Equal(2f, unit.ModifierItemHeatReduction);
			}
		}

		[Fact]
		public void SkillRushAndCooldownModuleActOnASkillCastUntilTheTimePointEnds()
		{
			// Skill Rush level 18 (+2 movement after a skill), Cooldown Module level 10 (-10% heat cost).
			using (var game = Installed(21, 18, 14, 10).Do(Play))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				float movement = unit.FinalMovement;
				// Overdrive learned as on a level-up, then cast as the AI casts it (CharacterScript.CheckUseSkill).
				// Skill Rush's OnActiveEffect(null) must not throw before the skill runs.
				unit.LevelUpSkill(0);
				GameModel.Invoke(unit.LearnedSkills[0], Vector3.zero);
				Assert.Equal(0, Engine.ExceptionCount);
				Assert.True(unit.ModifierSpeed > 0);
				// The heat cost reduction and the movement are read, and OnTurnEnd is called.
				Assert.Equal(18f, unit.CurrentHeat, 3);
				Assert.Equal(movement + 2, unit.FinalMovement);
				Assert.Equal(movement + 2, unit.characterObject.MoveSpeed);
				Assert.Contains(ChipNameEnum.Skill_Rush, unit.EffectActiveList);
				game.Do("wait 1");
				Assert.Equal(movement, unit.FinalMovement);
				Assert.Equal(movement, unit.characterObject.MoveSpeed);
				Assert.DoesNotContain(ChipNameEnum.Skill_Rush, unit.EffectActiveList);
			}
		}

		[Fact]
		public void ElectricRodSplashesARoundedUpShareOfTheHit()
		{
			// Electric Rod level 7: 4% of the hit on each enemy within 2 of the victim, rounded up; 20 x 4% = 0.8 gave 0.
			using (var game = Installed(9, 7).Do(Play))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				CharacterScript villain = GameModel.Units[1][0];
				CharacterScript next = CombatTests.Spawn(game, 4);
				next.characterObject.myTransform.position = villain.characterObject.myTransform.position + Vector3.right;
				int health = next.CurrentHealth;
				// A cannon hit on the villain as CharacterScript._Attack reports it to the chips, then the attack's end.
				unit.ChipList[0].OnPerformAttackProjectile(villain, true, false, unit.FinalAttackDamage);
				unit.ChipList[0].OnFinishAttack();
				Assert.Equal(20, unit.FinalAttackDamage);
				Assert.Equal(health - 1, next.CurrentHealth);
			}
		}

		[Fact]
		public void WaterCoolingTakesHeatOffEveryKill()
		{
			// Kills are passed on to the chips. Water Cooling level 5 takes 15 heat a kill.
			using (var game = Installed(15, 5).Do(Play).Do("wait 20"))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				Assert.True(unit.DefeatedEnemiesCount > 0);
				Assert.Equal(unit.DefeatedEnemiesCount, Lines(game, "Water Cooling: 15"));
			}
		}

		[Fact]
		public void RiskyRepairAndSturdyBodyActOnAFatalHit()
		{
			// A repair (revive) costs Rerepair's durability point unless it is free; Risky Repair Method level 40 makes it always free.
			using (var game = Installed(4, 1, 11, 40).Do(Play))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				unit.InflictDamage(unit.CurrentHealth);
				Assert.Equal(1, Lines(game, "WARNING: Start reviving"));
				Assert.Equal(2, unit.FinalDurability);
			}
			// Chips hear of a fall to 0 HP; Sturdy Body level 90 always keeps 1 HP.
			using (var game = Installed(23, 90).Do(Play))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				unit.InflictDamage(unit.CurrentHealth);
				Assert.Equal(1, unit.CurrentHealth);
				Assert.False(unit.IsDying || unit.IsDied);
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}
	}
}
