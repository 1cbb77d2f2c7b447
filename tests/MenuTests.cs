/*
 * Drives the menu through TestGame's text commands ("wait", "click", "tapobj") and checks the GUI
 * items, the scene objects' texts and what PlayerData saved. Each test writes its save data
 * through Saved before Start, so the menu reads that state when it loads. The tests cover how the
 * difficulty button steps and wraps, how analysing a loot card adds and saves a chip, and how
 * notices queue and the tutorial shows only once.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuTests
	{
		/// <summary>
		/// Short names for the GuiItemKind values that the Shows checks use.
		/// </summary>
		const GuiItemKind Button = GuiItemKind.Button, Box = GuiItemKind.Box;

		/// <summary>
		/// Searches scene-object texts rather than GUI items; each entry reads like `Text "..." on
		/// ObjectName`.
		/// </summary>
		static bool WorldShows(string text) { return Scenes.WorldTexts().Contains(text); }

		[Fact]
		public void DifficultySwitchStepsToTheUnlockedLevelAndWraps()
		{
			// With level 2 saved as unlocked, clicking EASY moves the button on to NORMAL.
			using (var game = new TestGame().Saved(() => PlayerData.SetUnlockedDifficultLevel(2)).Start().Do("wait 2", "click EASY", "wait 0.1"))
			{
				Assert.True(game.Shows(Button, "NORMAL"));
				// Clicking NORMAL wraps back to EASY and shows the unlock hint with
				// scoreToUnlock[2].
				game.Do("click NORMAL", "wait 0.1");
				Assert.True(game.Shows(Button, "EASY"));
				Assert.True(game.Shows(Box, "Reach " + Common.scoreToUnlock[2] + " score at NORMAL to unlock new difficulty"));
				// The hint is timed: after 3 s the box no longer shows it.
				game.Do("wait 3");
				Assert.False(game.Shows(Box, "Reach " + Common.scoreToUnlock[2] + " score at NORMAL to unlock new difficulty"));
			}
		}

		[Fact]
		public void AnalysingALootCardAddsAChipAndSavesBoth()
		{
			// The saved loot holds two normal cards and one rare card. GREAT closes the start
			// notice, and MINES DATA opens the analysis view.
			using (var game = new TestGame().Saved(() => PlayerData.SaveUnrefinedLoot(new EndGameLoot { normalChipCount = 2, rareChipCount = 1 }))
				.Start().Do("wait 2", "click GREAT", "click MINES DATA", "wait 2", "tapobj CommonChipCard", "wait 0.5"))
			{
				Assert.True(game.Shows(Box, "Analyzing Chip"));
				game.Do("wait 3");
				// The chip list starts empty, so the single entry is the chip the analysis made.
				BoostChipInfo chip = Assert.Single(GameManager.AllChipsInfoList);
				Assert.True(WorldShows("Text \"" + chip.chipName + "\" on ChipName"));
				// Each star is a separate "*" text, so their count must equal Common.ChipStar of
				// the chip's level.
				Assert.Equal(Common.ChipStar(chip.level), Scenes.WorldTexts().Count(t => t.StartsWith("Text \"*\" on Star")));
				// One of the two saved normal cards was used up, and the new count was saved.
				Assert.Equal(1, PlayerData.LoadUnrefinedLoot().normalChipCount);
				Assert.Equal(chip.uniqueID, Assert.Single(PlayerData.LoadOwnedChipList()).uniqueID);
				// After the analysed card is taken, the rare card from the saved loot is on show.
				game.Do("click GREAT", "tapobj AnalyzedChipCard", "wait 1", "tapobj NextChipButton", "wait 1");
				Assert.True(WorldShows("Text \"Rare chip card\" on RareChipCard"));
			}
		}

		[Fact]
		public void NoticesQueueAndTheTutorialShowsOnce()
		{
			var chip = new BoostChipInfo { chipNumber = 1, chipName = Common.chipNames[1], level = 1, uniqueID = 1, positions = new Vector2[0] };
			using (var game = new TestGame().Saved(() =>
			{
				PlayerData.SaveUnrefinedLoot(new EndGameLoot { normalChipCount = 1 });
				PlayerData.SaveOwnedChipList(new System.Collections.Generic.List<BoostChipInfo> { chip });
			}).Start().Do("wait 2"))
			{
				// The first non-empty Box is the front notice; GREAT removes it and the next
				// queued one appears.
				Assert.StartsWith("Congratulation!", Engine.GuiItems.First(i => i.Kind == Box && i.Text != "").Text);
				game.Do("click GREAT", "wait 0.1");
				Assert.StartsWith("Chip!", Engine.GuiItems.First(i => i.Kind == Box && i.Text != "").Text);
				game.Do("click GREAT");
				game.Do("click MINES DATA", "wait 2");
				// The first visit to MINES DATA shows the analysis tutorial label.
				Assert.True(game.Shows(GuiItemKind.Label, "Click on the chip card to analyze it"));
				// After one analysis the saved flag is 1, and the label stays hidden on the next
				// visit.
				game.Do("tapobj CommonChipCard", "wait 4", "click DONE", "wait 2", "click MINES DATA", "wait 2");
				Assert.Equal(1, PlayerPrefs.GetInt("tutorial_AnalyzeChip"));
				Assert.False(game.Shows(GuiItemKind.Label, "Click on the chip card to analyze it"));
			}
		}
	}
}
