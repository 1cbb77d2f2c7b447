using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void SavedProgressIsReadBackThroughPlayerData()
		{
			var chip = new BoostChipInfo { chipNumber = 5, chipName = "Electrika", shapeType = 2, level = 3, uniqueID = 7, positions = new Vector2[0] };
			using (var game = new TestGame().Saved(() =>
			{
				PlayerData.SaveHighScore(42);
				PlayerData.SetUnlockedDifficultLevel(2);
				PlayerData.SaveUnrefinedLoot(new EndGameLoot { normalChipCount = 2, rareChipCount = 1 });
				PlayerData.SaveOwnedChipList(new List<BoostChipInfo> { chip });
			}).Start().Do("wait 2"))
			{
				Assert.True(game.Shows(GuiItemKind.Label, "High Score 42"));
				Assert.Equal(2, GameManager.UnlockedDifficultLevel);
				Assert.Equal(2, GameManager.UnrefinedLoot.normalChipCount);
				Assert.Equal(1, GameManager.UnrefinedLoot.rareChipCount);
				Assert.Equal(7, Assert.Single(GameManager.AllChipsInfoList).uniqueID);
				Assert.True(game.Shows(GuiItemKind.Button, "CHIPS"));
			}
		}
	}
}
