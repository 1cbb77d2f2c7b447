/*
 * Writes progress through PlayerData and EncryptedPlayerPrefs before the start, then checks what
 * GameManager and the menu read back. The tests cover a plain save, a board chip in an older
 * format, and unit stats parsed under a culture whose decimal separator is a comma.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void SavedProgressIsReadBackThroughPlayerData()
		{
			// A chip with an empty positions array, saved with the other progress.
			var chip = new BoostChipInfo { chipNumber = 5, chipName = "Electrika", shapeType = 2, level = 3, uniqueID = 7, positions = new Vector2[0] };
			using (var game = new TestGame().Saved(() =>
			{
				PlayerData.SaveHighScore(42);
				PlayerData.SetUnlockedDifficultLevel(2);
				PlayerData.SaveUnrefinedLoot(new EndGameLoot { normalChipCount = 2, rareChipCount = 1 });
				PlayerData.SaveOwnedChipList(new List<BoostChipInfo> { chip });
			}).Start().Do("wait 2"))
			{
				// The saved high score of 42 shows up in the menu label.
				Assert.True(game.Shows(GuiItemKind.Label, "High Score 42"));
				Assert.Equal(2, GameManager.UnlockedDifficultLevel);
				Assert.Equal(2, GameManager.UnrefinedLoot.normalChipCount);
				Assert.Equal(1, GameManager.UnrefinedLoot.rareChipCount);
				// The owned chip is restored with its uniqueID of 7.
				Assert.Equal(7, Assert.Single(GameManager.AllChipsInfoList).uniqueID);
				Assert.True(game.Shows(GuiItemKind.Button, "CHIPS"));
			}
		}

		[Fact]
		public void ABoardChipSavedWithoutAnIdLeavesTheOwnedChipsAsTheyAre()
		{
			var chip = new BoostChipInfo { chipNumber = 5, chipName = "Electrika", level = 3, uniqueID = 7, positions = new Vector2[0] };
			using (var game = new TestGame().Saved(() =>
			{
				PlayerData.SaveOwnedChipList(new List<BoostChipInfo> { chip });
				// An older save's board chip has no uniqueID field, so it reads as id 0.
				EncryptedPlayerPrefs.SetString("chiplist0", "0,4:Rerepair:0:0:0:1:1x1|:0:");
				// The board count of 1 makes the start read one board slot, chiplist0.
				EncryptedPlayerPrefs.SetInt("boostChipBoardCount", 1);
			}).Start().Do("wait 2"))
			{
				// The id-less board chip loads without exceptions, and the board holds chip number
				// 4.
				Assert.Equal(0, Engine.ExceptionCount);
				Assert.Equal(4, Assert.Single(GameManager.BoostPack[0]).chipNumber);
				BoostChipInfo owned = Assert.Single(GameManager.AllChipsInfoList);
				// The owned chip keeps id 7, number 5 and level 3, untouched by the board chip's
				// id of 0.
				Assert.Equal(new[] { 7, 5, 3 }, new[] { owned.uniqueID, owned.chipNumber, owned.level });
			}
		}

		[Fact]
		public void UnitStatsReadTheSameWhereACommaIsTheDecimalSeparator()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// In de-DE the comma is the decimal separator, so "1.2" parsed with the current
			// culture would not give 1.2.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				// The Cannoneer's data and config say Speed 1.2 and Movement 2.5.
				using (TestGame.Battle(1))
				{
					Assert.Equal(1.2f, UnitDatabase.GetCharacterDataByNumber(10).speed);
					Assert.Equal(2.5f, UnitDatabase.GetCharacterDataByNumber(10).movement);
					Assert.Equal(1.2f, GameModel.CurrentUnit.Speed);
					Assert.Equal(2.5f, GameModel.CurrentUnit.Movement);
				}
			}
			finally
			{
				// Restored in finally, so later tests run with the original culture even if an
				// assertion fails.
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
