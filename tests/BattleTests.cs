/*
 * Runs the game through TestGame and checks the battle at its start. The first test listens on the
 * static GameModel.OnDeploy event, goes from the menu through PLAY, and checks the scene, the
 * deployed unit, where it was placed, the camera target and the HUD. The second starts in a battle
 * with TestGame.Battle and checks a slide between two cells.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BattleTests
	{
		[Fact]
		public void PlayDeploysTheCannoneerAtTheMapCentre()
		{
			// Stays null unless the deploy event fires, so HasValue shows that deployment went
			// through the event.
			Vector3? deployedAt = null;
			GameModel.OnDeployHandler onDeploy = unit => deployedAt = unit.transform.position;
			GameModel.OnDeploy += onDeploy;
			try
			{
				using (var game = new TestGame().Start(3).Do("wait 2", "click PLAY", "wait 5"))
				{
					Assert.Equal(2, GameManager.CurrentSceneIndex);
					CharacterScript unit = GameModel.CurrentUnit;
					Assert.NotNull(unit);
					Assert.Equal(10, unit.characterNumber);
					Assert.Equal(0, unit.OwnerSide);
					Assert.True(deployedAt.HasValue);
					// Compared within 0.01 because both positions are floats.
					Assert.True(Vector3.Distance(Map.GetRealWorldPosition(new Vector2(15, 15)), deployedAt.Value) < 0.01f);
					Assert.Same(unit.characterObject.transform, Camera.main.GetComponent<SmoothFollowNonRotation>().target);

					// The HUD: level, score and EXP bar; the unit's three skills with their descriptions.
					Assert.True(game.Shows(GuiItemKind.Label, " Level 1"));
					Assert.True(game.Shows(GuiItemKind.Label, " Score 0"));
					Assert.True(game.Shows(GuiItemKind.Texture, "ExpBar"));
					Assert.Equal(new[] { 28, 29, 30 }, unit.LearnedSkills.Select(skill => skill.skillNumber));
					Assert.Contains("Overdrive", UnitDatabase.GetCharacterDataByNumber(10).skill1Description);
					Assert.Equal("1", unit.characterObject.healthBarScript.levelText.text);
					Assert.Equal(1000, unit.CurrentHealth);
					Assert.Equal(0, Engine.ExceptionCount);
				}
			}
			finally
			{
				// Removed in finally so that a failed assertion cannot leave this handler on the
				// static event during later tests.
				GameModel.OnDeploy -= onDeploy;
			}
		}

		[Fact]
		public void ASlowingSlideMovesTheUnitFromItsFirstFrames()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				// Speed mode 2 starts at 10 units a second and slows by 2 each second.
				CharacterObject unit = GameModel.CurrentUnit.characterObject;
				Vector2 cell = GameModel.CurrentUnit.CurrentCoor + new Vector2(2, 0);
				Vector3 start = unit.transform.position, target = Map.GetRealWorldPosition(cell);
				Assert.True(Map.IsWalkable(cell.x, cell.y));
				unit.SlideTo(target, false, 2);
				game.Do("wait 0.1");
				// At 10 units a second, slowing by 2, the unit covers about 0.99 units in 0.1 s,
				// so this range shows it moved from its first frames.
				Assert.InRange(Vector3.Distance(start, unit.transform.position), 0.5f, 1.5f);
				game.Do("wait 0.5");
				Assert.Equal(cell, GameModel.CurrentUnit.CurrentCoor);
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}
	}
}
