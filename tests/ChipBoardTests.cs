/*
 * Drives the chip board scene (scene 3) through the menu's CHIPS button, as a player would. Owning
 * saves an owned chip list and the tutorial flags, then each test calls Start, opens the board
 * with OpenBoard and gives taps and clicks. Row taps a row of the chip list, and Cells reads each
 * of the 36 cell boxes' material to tell highlighted cells from used ones. The tests check the
 * list's paging, where a selected chip is placed and how it moves, confirm and remove, what is
 * saved under "chiplist0" and reloaded after a restart, the first-visit tutorial, and the return
 * to the menu's music.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Scene 3, the chip board, driven from the menu's CHIPS button as a player would.</summary>
	public class ChipBoardTests
	{
		/// <summary>
		/// Two seconds for the menu, the CHIPS click, then one second for the board scene. Every
		/// test runs this before its own steps.
		/// </summary>
		static readonly string[] OpenBoard = { "wait 2", "click CHIPS", "wait 1" };

		/// <summary>Owned chips with uniqueID and chip number i + 1 and the given shapes; levels 1, 8, 15 in turn (1, 2, 3 stars).</summary>
		static TestGame Owning(bool tutorialDone, params int[] shapes)
		{
			// The chips are unplaced (empty positions), so they all start in the list and none
			// starts on the board. For example, Owning(true, 0, 1, 2) gives chips 1 to 3 with
			// shapes 0, 1 and 2 and levels 1, 8 and 15.
			return new TestGame().Saved(() =>
			{
				var chips = new List<BoostChipInfo>();
				for (int i = 0; i < shapes.Length; i++)
					chips.Add(new BoostChipInfo { uniqueID = i + 1, chipNumber = i + 1, chipName = Common.chipNames[i + 1], shapeType = shapes[i], level = 1 + 7 * (i % 3), positions = new Vector2[0] });
				PlayerData.SaveOwnedChipList(chips);
				// The menu's one-time "Chip!" notice would hold the dialog queue.
				PlayerPrefs.SetInt("InformChipFunction", 1);
				// With tutorialDone false, the three tutorial_ keys stay unset, and
				// FirstVisitTutorialLeadsFromChoosingToMovingToConfirming relies on that to get
				// the tutorial.
				if (tutorialDone)
					foreach (TutorialStep step in new[] { TutorialStep.ChooseChip, TutorialStep.MoveChip, TutorialStep.ConfirmChip })
						PlayerPrefs.SetInt("tutorial_" + step, 1);
			});
		}

		/// <summary>A tap on the i-th chip row of the list.</summary>
		static string Row(int i) { return "tap 200 " + (65 + 130 * i); }

		/// <summary>
		/// sharedMaterial is read, not material, because Unity's material getter makes an instance
		/// copy and sharedMaterial does not.
		/// </summary>
		static string BoxMaterial(string cell) { return GameObject.Find(cell).transform.FindChild("Box001").renderer.sharedMaterial.name; }

		/// <summary>The cells ("row x column") whose box shows the named material, in index order.</summary>
		static string[] Cells(string material)
		{
			var cells = new List<string>();
			// Goes row by row, then column by column, so the expected arrays in the tests list
			// cells in that order, for example 1x3 before 2x3.
			for (int row = 1; row <= 6; row++)
				for (int col = 1; col <= 6; col++)
					if (BoxMaterial(row + "x" + col) == material) cells.Add(row + "x" + col);
			return cells.ToArray();
		}

		static bool Labelled(TestGame game, string text, bool grey)
		{
			// Grey marks a chip that is already on the board (see the Confirm and PickedUp tests).
			// Passing false matches only the normal, not-grey label.
			return Engine.GuiItems.Any(item => item.Kind == GuiItemKind.Label && item.Text == text && (item.Color == Color.gray) == grey);
		}

		[Fact]
		public void ListShowsFiveChipsAPageWithShapeNameStarsAndDescription()
		{
			using (var game = Owning(true, 0, 1, 2, 3, 4, 5, 6).Start().Do(OpenBoard))
			{
				// The shape icons are the textures whose text is one character, so five chips with
				// shapes 0 to 4 fill the first page.
				Assert.Equal(new[] { "0", "1", "2", "3", "4" }, Engine.GuiItems.Where(i => i.Kind == GuiItemKind.Texture && i.Text.Length == 1).Select(i => i.Text));
				Assert.True(Labelled(game, "Water Recycle", false) && Labelled(game, "Electrika", false));
				Assert.False(Labelled(game, "Force Shield", false));
				// Levels 1, 8, 15, 1 and 8 on the first page give 1, 2, 3, 1 and 2 stars.
				Assert.Equal(1 + 2 + 3 + 1 + 2, Engine.GuiItems.Count(i => i.Text == "star"));
				Assert.Contains(Engine.GuiItems, i => i.Kind == GuiItemKind.Label && i.Text.StartsWith(" Each hit heals"));
				// Seven chips at five a page make two pages. The first page has no PREV button,
				// and the last page (checked below) has no NEXT.
				Assert.True(game.Shows(GuiItemKind.Box, "1/2") && !game.Shows(GuiItemKind.Button, "PREV"));

				game.Do("click NEXT", "wait 0.2");
				Assert.True(Labelled(game, "Force Shield", false) && Labelled(game, "Crazy Board", false));
				Assert.True(game.Shows(GuiItemKind.Box, "2/2") && !game.Shows(GuiItemKind.Button, "NEXT"));
				game.Do("click PREV", "wait 0.2");
				Assert.True(game.Shows(GuiItemKind.Box, "1/2") && Labelled(game, "Water Recycle", false));
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void SelectPlacesTheChipAtTheFirstFittingCellsOrSaysItCannotFit()
		{
			// Row(1) selects chip 2, whose shape 2 takes three cells in a line. It lands on the
			// first free cells, 1x1 to 1x3.
			using (var game = Owning(true, 1, 2).Start().Do(OpenBoard).Do(Row(1), "wait 0.3"))
			{
				Assert.Equal(new[] { "1x1", "1x2", "1x3" }, Cells("HighlightCell"));
				Assert.NotNull(GameObject.Find("UpArrow"));
				Assert.True(game.Shows(GuiItemKind.Button, "CONFIRM") && game.Shows(GuiItemKind.Texture, "selected_hl"));
				Renderer inner = GameObject.Find("1x1").GetComponent<ClickChipCell>().innerRenderer;
				float alpha = inner.material.color.a;
				game.Do("wait 0.5");
				// The inner alpha read 0.5 s apart must differ, so the highlight pulses and does
				// not stay fixed.
				Assert.NotEqual(alpha, inner.material.color.a);
			}
			// A board full but for two diagonal cells has no room for a two-cell chip.
			string[] squares = { "1x1|1x2|2x1|2x2|", "1x3|1x4|2x3|2x4|", "1x5|1x6|2x5|2x6|", "3x1|3x2|4x1|4x2|", "3x3|3x4|4x3|4x4|",
				"3x5|3x6|4x5|4x6|", "5x1|5x2|6x1|6x2|", "5x3|5x4|6x3|6x4|", "5x5|", "6x6|" };
			// Shape 5 covers a 2×2 square, and the save string places eight such squares plus two
			// single cells, 5x5 and 6x6. That leaves only 5x6 and 6x5 free. The eleventh chip
			// (shape 1, two cells) is the only one on page 3, so NEXT, NEXT, Row(0) selects it.
			using (var game = Owning(true, 5, 5, 5, 5, 5, 5, 5, 5, 0, 0, 1).Saved(() => EncryptedPlayerPrefs.SetString("chiplist0",
				"0," + string.Concat(squares.Select((cells, i) => (i + 1) + ":" + Common.chipNames[i + 1] + ":0:0:" + (i < 8 ? 5 : 0) + ":1:" + cells + ":0:" + (i + 1) + ":,"))))
				.Start().Do(OpenBoard).Do("click NEXT", "click NEXT", Row(0), "wait 0.3"))
			{
				Assert.True(game.Shows(GuiItemKind.Box, "Can't add more chip to the board, please remove some to make space"));
				Assert.False(game.Shows(GuiItemKind.Button, "CONFIRM"));
				// With no room, no position is shown, so the arrows and the CONFIRM button never
				// appear.
				Assert.Null(GameObject.Find("UpArrow"));
			}
		}

		[Fact]
		public void ArrowsAndRotateMoveTheSelectedChipAroundInstalledOnes()
		{
			// Chip 1 (one cell) is confirmed first and takes 1x1. Then Row(1) selects chip 2,
			// which has two cells.
			using (var game = Owning(true, 0, 1).Start().Do(OpenBoard).Do(Row(0), "click CONFIRM", Row(1), "wait 0.3"))
			{
				// Chip 1 holds 1x1; the two-cell chip starts below it.
				Assert.Equal(new[] { "1x2", "1x3" }, Cells("HighlightCell"));
				game.Do("tapobj DownArrow");
				Assert.Equal(new[] { "1x3", "1x4" }, Cells("HighlightCell"));
				game.Do("tapobj RotateButton");
				Assert.Equal(new[] { "1x3", "2x3" }, Cells("HighlightCell"));
				game.Do("tapobj UpArrow", "tapobj UpArrow");
				// Up from 1x2 would cover 1x1, so the chip goes on to the next free spot, wrapping to the next row.
				Assert.Equal(new[] { "2x6", "3x6" }, Cells("HighlightCell"));
				// The installed chip stays on 1x1 and is drawn as used while the other chip moves
				// past it.
				Assert.Equal(new[] { "1x1" }, Cells("CellUsed1"));
				Assert.True(game.Shows(GuiItemKind.Button, "CONFIRM"));
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void ConfirmInstallsOnBoardZeroAndTheBoardComesBackAfterARestart()
		{
			// Chip 1 has shape 1 and two cells. Its confirmed cells appear twice: as Vector2
			// positions in BoostPack[0], and in the saved entry as "6x2|6x3|".
			using (var game = Owning(true, 1, 0).Start().Do(OpenBoard).Do(Row(0), "tapobj RightArrow", "click CONFIRM", "wait 0.3"))
			{
				BoostChipInfo chip = Assert.Single(GameManager.BoostPack[0]);
				Assert.Equal(new[] { new Vector2(6, 2), new Vector2(6, 3) }, chip.positions);
				Assert.Contains("1:Water Recycle:0:0:1:1:6x2|6x3|:0:1:", EncryptedPlayerPrefs.GetString("chiplist0"));
				// The first install shows the CONGRAT message with a GREAT button, and the chip's
				// row turns grey.
				Assert.True(game.Shows(GuiItemKind.Button, "GREAT") && Engine.GuiItems.Any(i => i.Text.StartsWith("CONGRAT!")));
				Assert.True(Labelled(game, "Water Recycle", true) && !game.Shows(GuiItemKind.Button, "CONFIRM"));

				// Start again reloads from the saved prefs, so the board rebuilds from
				// "chiplist0". After that, a second confirm adds a chip with no CONGRAT message.
				game.Start().Do(OpenBoard);
				Assert.Equal(new[] { "6x2", "6x3" }, Cells("CellUsed1"));
				Assert.True(Labelled(game, "Water Recycle", true) && Labelled(game, "Flammable Oil", false));
				game.Do(Row(1), "click CONFIRM", "wait 0.3");
				Assert.Equal(2, GameManager.BoostPack[0].Count);
				Assert.DoesNotContain(Engine.GuiItems, i => i.Text.StartsWith("CONGRAT!"));
			}
		}

		[Fact]
		public void TappingAnInstalledChipPicksItUpAndRemoveTakesItOff()
		{
			// Tapping 1x2, one of the installed chip's cells, lifts the whole chip. Its two cells
			// turn from used to highlighted, and the REMOVE button appears.
			using (var game = Owning(true, 1, 0).Start().Do(OpenBoard).Do(Row(0), "click CONFIRM", "wait 0.3", "tapobj 1x2"))
			{
				Assert.True(game.Shows(GuiItemKind.Texture, "selected_hl") && game.Shows(GuiItemKind.Button, "REMOVE"));
				Assert.Equal(new[] { "1x1", "1x2" }, Cells("HighlightCell"));
				Assert.Empty(Cells("CellUsed1"));

				game.Do("click REMOVE", "wait 0.3");
				Assert.Empty(GameManager.BoostPack[0]);
				// With the chip removed, the saved board shrinks to its leading "0," and no chip
				// entries.
				Assert.Equal("0,", EncryptedPlayerPrefs.GetString("chiplist0"));
				Assert.Empty(Cells("HighlightCell"));
				Assert.True(Labelled(game, "Water Recycle", false) && game.Shows(GuiItemKind.Button, "BACK"));
			}
		}

		[Fact]
		public void APickedUpChipLeftForAnotherGoesBackOntoItsCells()
		{
			// Chip 1 is picked up from 1x1 and 1x2, then chip 2 is chosen in its place, so chip 1
			// returns to its cells still installed. Chip 2 then confirms at 1x3, the first cell
			// still free.
			using (var game = Owning(true, 1, 0).Start().Do(OpenBoard).Do(Row(0), "click CONFIRM", "wait 0.3", "tapobj 1x2", Row(1), "wait 0.3"))
			{
				Assert.Equal(new[] { "1x1", "1x2" }, Cells("CellUsed1"));
				Assert.True(Labelled(game, "Water Recycle", true));
				game.Do("click CONFIRM", "wait 0.3");
				Assert.Equal(new[] { new Vector2(1, 1), new Vector2(1, 2) }, GameManager.BoostPack[0][0].positions);
				Assert.Equal(new[] { new Vector2(1, 3) }, GameManager.BoostPack[0][1].positions);
			}
		}

		[Fact]
		public void FirstVisitTutorialLeadsFromChoosingToMovingToConfirming()
		{
			// With tutorialDone false, the board opens on the tutorial's first step.
			using (var game = Owning(false, 0, 0).Start().Do(OpenBoard))
			{
				Assert.True(game.Shows(GuiItemKind.Label, "Click on a chip to process"));
				game.Do("click BACK");
				// While the tutorial runs, no BACK button takes the click, and TestGame records
				// this as its last answer.
				Assert.EndsWith("no button \"BACK\" took the click", game.Answers.ToString().Trim());

				game.Do(Row(3), "wait 0.3");
				Assert.True(game.Shows(GuiItemKind.Label, "Click on one of the arrow to move chip"));
				Assert.Equal(new[] { "1x1" }, Cells("HighlightCell"));
				game.Do("tapobj DownArrow", "wait 0.3");
				Assert.True(game.Shows(GuiItemKind.Label, "Click \"CONFIRM\" to install your chip. It's will boost your robot strength in battle"));

				Rect confirm = ChipsManager.ConfirmButtonRect;
				// The tap goes to the centre of ChipsManager.ConfirmButtonRect, converted to whole
				// pixels.
				game.Do("tap " + (int)confirm.center.x + " " + (int)confirm.center.y, "wait 0.3");
				Assert.Equal(new Vector2(1, 2), Assert.Single(Assert.Single(GameManager.BoostPack[0]).positions));
				Assert.False(TutorialManager.IsShowingTutorial);
				// After the tutorial, all three steps are saved as 1, the same keys Owning(true,
				// ...) sets.
				Assert.All(new[] { "ChooseChip", "MoveChip", "ConfirmChip" }, step => Assert.Equal(1, PlayerPrefs.GetInt("tutorial_" + step)));
			}
			// On an 800 x 600 screen the confirm text has no room at any size: the shrinking stops at 2.
			using (var game = Owning(false, 0, 0).Start(1, 800, 600).Do(OpenBoard).Do(Row(3), "wait 0.3", "tapobj DownArrow", "wait 0.3"))
			{
				Assert.True(game.Shows(GuiItemKind.Label, "Click \"CONFIRM\" to install your chip. It's will boost your robot strength in battle"));
				Assert.Equal(2, GameManager.Skin.GetStyle("TutorialLabel").fontSize);
			}
		}

		[Fact]
		public void BackReturnsToTheMenuWithItsTheme()
		{
			using (var game = Owning(true, 0, 0).Start().Do(OpenBoard).Do("click BACK", "wait 2"))
			{
				Assert.Equal(1, GameManager.CurrentSceneIndex);
				// CHIPS stopped the menu's theme; BACK plays it again.
				Assert.True(SoundManager.IsClipPlaying(SoundClipEnum.AdvancingtheTroops));
				Assert.True(game.Shows(GuiItemKind.Button, "CHIPS"));

				// Mute (the battle's MUTE) passes over a loop whose unit is gone; CHIPS fades the theme and a
				// second loop at once; unmuted, BACK's theme plays at full volume on a player stopped while muted.
				GameObject unit = new GameObject("Unit");
				SoundManager.PlayClipLoop(SoundClipEnum.move_wheel, 0f, "movesound", unit.transform, false);
				Object.Destroy(unit);
				game.Do("wait 0.1");
				SoundManager.IsMuted = true;
				SoundManager.PlayClipLoop(SoundClipEnum.ReadyfortheFight, 0f, "ReadyfortheFight", true);
				game.Do("click CHIPS", "wait 2.2");
				Assert.False(SoundManager.IsClipPlaying(SoundClipEnum.AdvancingtheTroops) || SoundManager.IsClipPlaying(SoundClipEnum.ReadyfortheFight));
				SoundManager.IsMuted = false;
				game.Do("click BACK", "wait 2");
				Assert.Equal(1f, GameObject.Find("AdvancingtheTroops").audio.volume);
			}
		}

		[Fact]
		public void TurningToAPageWithNoFreeChipDropsTheSelection()
		{
			// Seven chips, the last two installed, chip 1 selected, then NEXT.
			using (var game = Owning(true, 0, 0, 0, 0, 0, 0, 0).Start().Do(OpenBoard)
				.Do("click NEXT", Row(0), "click CONFIRM", Row(1), "click CONFIRM", "click PREV", Row(0), "click NEXT", "wait 0.3"))
			{
				// This page holds only chips 6 and 7, both installed, so chip 1's selection from
				// the previous page is dropped. No CONFIRM, REMOVE or rotate control remains, and
				// no cell stays highlighted.
				Assert.Equal(0, Engine.ExceptionCount);
				Assert.False(game.Shows(GuiItemKind.Button, "CONFIRM") || game.Shows(GuiItemKind.Button, "REMOVE"));
				Assert.True(game.Shows(GuiItemKind.Button, "BACK"));
				Assert.Null(GameObject.Find("RotateButton"));
				Assert.Empty(Cells("HighlightCell"));
			}
		}
	}
}
