// The battle (scene 2) run from the start: map, enemy waves, combat and skills.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CombatTests
	{
		static IEnumerable<Vector2> Cells()
		{
			for (int x = 1; x <= Map.Width; x++)
				for (int y = 1; y <= Map.Height; y++)
					yield return new Vector2(x, y);
		}

		/// <summary>The cells under the box colliders of the obstacles (room walls and furniture).</summary>
		static HashSet<Vector2> ObstacleCells()
		{
			var cells = new HashSet<Vector2>();
			foreach (ObstacleModel obstacle in Object.FindObjectsOfType(typeof(ObstacleModel)))
				foreach (BoxCollider box in obstacle.GetComponentsInChildren<BoxCollider>())
					cells.Add(Map.GetApproximateCoordinate(box.transform.position));
			return cells;
		}

		static void AssertDoorsConnected()
		{
			foreach (GameObject roomObj in Map.staticScript.roomObj.Where(room => room.activeSelf))
			{
				Vector2[] doors = roomObj.GetComponent<Room>().doorPoints.Select(door => Map.GetApproximateCoordinate(door.position)).ToArray();
				for (int i = 1; i < doors.Length; i++)
					AssertWalkablePath(doors[0], AStar.MovePath(doors[0], doors[i]));
			}
		}

		/// <summary>An A* path: steps to a side neighbour, on walkable cells only.</summary>
		static void AssertWalkablePath(Vector2 from, List<Vector2> path)
		{
			Assert.NotNull(path);
			foreach (Vector2 cell in path)
			{
				Assert.True(Map.IsWalkable(cell.x, cell.y), "path through blocked cell " + cell);
				Assert.Equal(1, Map.DistanceBetweenCells(from, cell));
				from = cell;
			}
		}

		/// <summary>Steps of the shortest walk between two cells, found breadth first.</summary>
		static int Steps(Vector2 from, Vector2 to)
		{
			var steps = new Dictionary<Vector2, int> { { from, 0 } };
			var queue = new Queue<Vector2>(steps.Keys);
			while (!steps.ContainsKey(to))
			{
				Vector2 cell = queue.Dequeue();
				foreach (Vector2 next in Cells().Where(c => Map.DistanceBetweenCells(c, cell) == 1 && Map.IsWalkable(c.x, c.y) && !steps.ContainsKey(c)))
				{
					steps[next] = steps[cell] + 1;
					queue.Enqueue(next);
				}
			}
			return steps[to];
		}

		/// <summary>The straight legs of a smoothed path, looked at every 64th of a leg, stay on walkable cells.</summary>
		static void AssertWalkableLegs(Vector2 from, List<Vector2> points)
		{
			foreach (Vector2 point in points)
			{
				for (int i = 0; i <= 64; i++)
				{
					Vector2 at = Vector2.Lerp(from, point, i / 64f);
					Assert.True(Map.IsWalkable(Mathf.Round(at.x), Mathf.Round(at.y)), "leg " + from + " to " + point + " crosses a blocked cell");
				}
				from = point;
			}
		}

		internal static CharacterScript Spawn(TestGame game, int unitNumber)
		{
			float angle = 0;
			GameModel.RespawnUnitRandomly(ref angle, false, false, new MinionInfo { unitNumber = unitNumber });
			game.Do("wait 0.1");
			return GameModel.Units[1].Last(unit => unit.characterNumber == unitNumber);
		}

		// ---- Map ----

		[Fact]
		public void TheRoomsAppearByChanceTheirObstaclesBlockTheirCellsAndPathsGoAround()
		{
			var shown = new List<bool[]>();
			foreach (int seed in new[] { 1, 2, 3, 4 })
			{
				using (TestGame.Battle(seed))
				{
					Assert.Equal(31, Map.Width);
					Assert.Equal(31, Map.Height);
					Assert.Equal(Map.shouldRoomExist, Map.staticScript.roomObj.Select(room => room.activeSelf));
					shown.Add(Map.shouldRoomExist);

					// What is blocked is exactly what the walls and the furniture stand on.
					Assert.Equal(ObstacleCells().OrderBy(c => c.x).ThenBy(c => c.y), Cells().Where(c => !Map.IsWalkable(c.x, c.y)));
					AssertDoorsConnected();

					// From the centre to every corner and edge middle of the map A* takes a shortest way around
					// what is blocked, and the straightened path units walk cuts through nothing; a blocked cell has no path.
					Vector2 centre = new Vector2(16, 16);
					foreach (Vector2 edge in new[] { new Vector2(1, 1), new Vector2(31, 1), new Vector2(1, 31), new Vector2(31, 31),
						new Vector2(16, 1), new Vector2(1, 16), new Vector2(31, 16), new Vector2(16, 31) })
					{
						List<Vector2> path = AStar.MovePath(centre, edge);
						AssertWalkablePath(centre, path);
						Assert.Equal(Steps(centre, edge), path.Count);
						AssertWalkableLegs(centre, Map.RealisticPath(path));
					}
					foreach (Vector2 blocked in Cells().Where(c => !Map.IsWalkable(c.x, c.y)).Take(3))
						Assert.Null(AStar.MovePath(centre, blocked));
					Assert.Equal(0, Engine.ExceptionCount);
				}
			}
			// Each room is there in some battles and not in others.
			for (int i = 0; i < 3; i++)
				Assert.Equal(2, shown.Select(rooms => rooms[i]).Distinct().Count());
		}

		[Fact]
		public void AnObstacleTheDoorTestRejectsLeavesNoBlockedCellBehind()
		{
			// A shelf as deep as a room cuts its doors apart in some places; the room tries it four
			// times and takes it back where the door-to-door path breaks (with seed 25, in room 1).
			using (TestGame game = new TestGame().Start(25).Do("wait 2"))
			{
				string shelf = "Prefabs/Obstacles/Shelf";
				GameManager.IndoorObstacleDict.Add(shelf, new Vector2(1, 7));
				GameManager.RepeatableObstacle.Add(shelf);
				game.Do("click PLAY", "wait 3");

				Assert.Equal(ObstacleCells().OrderBy(c => c.x).ThenBy(c => c.y), Cells().Where(c => !Map.IsWalkable(c.x, c.y)));
				AssertDoorsConnected();
			}
		}

		[Fact]
		public void AUnitThatGetsNoPathStaysWhereItIs()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				// Lose Control walks the unit to a random cell (CharacterScript._PerformLostControl). A*
				// gives up on some: a far cell across the map after 300 steps, or, as here, a wall cell.
				CharacterScript unit = GameModel.CurrentUnit;
				Vector2 unreachable = Cells().First(c => !Map.IsWalkable(c.x, c.y));
				Assert.Null(AStar.MovePath(unit.CurrentCoor, unreachable));
				unit.characterObject.SetMovePlan(unreachable);
				Assert.Equal(new[] { unit.CurrentCoor }, unit.characterObject.MovePlan);
				game.Do("wait 1");
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		// ---- Enemy waves ----

		[Fact]
		public void EnemiesSpawnOnTheRingAndWavesAndTechsAreAnnounced()
		{
			var modes = new List<EnemySpawnManager.SpawnModeEnum>();
			System.Action<EnemySpawnManager.SpawnModeEnum> onSwitch = mode => modes.Add(mode);
			EnemySpawnManager.OnSwitchMode += onSwitch;
			try
			{
				using (TestGame game = TestGame.Battle(1))
				{
					var texts = new HashSet<string>();
					var spawned = new List<CharacterScript>();
					game.Play(150, () =>
					{
						foreach (GuiItem item in Engine.GuiItems) texts.Add(item.Text);
						foreach (CharacterScript unit in GameModel.Units[1].Where(unit => !spawned.Contains(unit)))
						{
							spawned.Add(unit);
							// The ring: 15 cells from the player's unit, cut to whole cells.
							float distance = Vector2.Distance(unit.CurrentCoor, GameModel.CurrentUnit.CurrentCoor);
							Assert.InRange(distance, 13f, 16.5f);
						}
						return false;
					});

					Assert.Equal(GameModel.MainVillain, spawned[0].characterNumber);
					Assert.True(spawned.Select(unit => unit.characterNumber).Distinct().Count() >= 3);
					Assert.Contains("Brace yourself! 1st wave is coming", texts);
					Assert.Contains("Brace yourself! 2nd wave is coming", texts);
					Assert.Contains(texts, text => text.StartsWith("new enemy spotted\n"));
					Assert.Contains(texts, text => text.StartsWith("Enemy has discovered "));
					// After 25 enemies the spawner switches to another of its four modes.
					Assert.NotEmpty(modes);
					Assert.Equal(0, Engine.ExceptionCount);
				}
			}
			finally
			{
				EnemySpawnManager.OnSwitchMode -= onSwitch;
			}
		}

		[Fact]
		public void TheEnemyLearnsHighJumpWhenItIsTheOnlyTechLeft()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				// The player holds five techs, the enemy three; the next enemy death is the enemy's turn.
				foreach (TechEnum tech in new[] { TechEnum.RANGE, TechEnum.ATTACKSPEED, TechEnum.KNOCKBACK, TechEnum.REGEN, TechEnum.LIFESTEAL })
					GameModel.LearnNewTech(tech, 0);
				foreach (TechEnum tech in new[] { TechEnum.PARALYZE, TechEnum.ARMOR, TechEnum.MOVEMENT })
					GameModel.LearnNewTech(tech, 1);
				GameModel.AILearnNewTechCountdown = 1;
				CharacterScript enemy = GameModel.Units[1][0];

				Task kill = Task.Run(() => enemy.InflictDamage(enemy.CurrentHealth));
				bool done = kill.Wait(5000);
				if (!done)
				{
					// Let the reroll loop end (it stops once the enemy knows four techs), then fail.
					GameModel.LearnedTechs[1].Add(TechEnum.RANGE);
					kill.Wait();
				}
				Assert.True(done, "the enemy's tech pick never ended");
				Assert.Contains(TechEnum.HIGHTJUMP, GameModel.LearnedTechs[1]);
				Assert.Empty(GameModel.AvaiableTechs);
			}
		}

		// ---- Combat ----

		[Fact]
		public void TheCannoneerShootsItsTargetKillsItGainsExpAndLevelsUp()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				CharacterScript villain = GameModel.Units[1][0];
				Assert.Equal(GameModel.MainVillain, villain.characterNumber);
				int villainHealth = villain.CurrentHealth;
				Vector2 start = unit.CurrentCoor;

				// The unit walks to the villain and fires; a cannon ball flies at it and hits for the full damage (no armour).
				CannonBall ball = null;
				float ballDistance = float.MaxValue;
				bool ballCloses = false;
				game.Play(30, () =>
				{
					if (ball == null)
						ball = Object.FindObjectsOfType(typeof(CannonBall)).OfType<CannonBall>().FirstOrDefault(b => b.StartedFlying);
					else if (ball.StartedFlying)
					{
						float distance = Vector3.Distance(ball.transform.position, villain.characterObject.transform.position);
						ballCloses = distance < ballDistance;
						ballDistance = distance;
					}
					return villain.CurrentHealth < villainHealth;
				});
				Assert.NotNull(ball);
				Assert.True(ballCloses);
				Assert.Same(villain, unit.characterObject.AimedTarget);
				Assert.NotEqual(start, unit.CurrentCoor);
				Assert.Equal(unit.FinalAttackDamage, villainHealth - villain.CurrentHealth);

				// The villain dies and leaves; the unit gains its EXP, levels up with raised stats and shows them.
				int maxHealth = unit.FinalMaxHP;
				game.Play(30, () => villain.IsDying);
				Assert.DoesNotContain(villain, GameModel.Units[1]);
				Assert.Equal(1, unit.DefeatedEnemiesCount);
				Assert.Equal(2, unit.Level);
				Assert.True(unit.FinalMaxHP > maxHealth || unit.FinalAttackDamage > 20);
				game.Play(2, () => game.Shows(GuiItemKind.Window, "LEVEL UP"));
				Assert.True(villain.characterObject == null);
				Assert.True(game.Shows(GuiItemKind.Window, "LEVEL UP"));
				Assert.True(game.Shows(GuiItemKind.Label, "Max Health: " + maxHealth));
				Assert.True(game.Shows(GuiItemKind.Label, " Level 2"));
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void HitsFollowArmourCritBlockAndDodge()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				CharacterScript villain = GameModel.Units[1][0];

				// Armour 25 takes a fifth off; a sure crit multiplies by the crit rate first.
				villain.ModifierArmor = 25;
				unit.ModifierCritChance = 100;
				int health = villain.CurrentHealth;
				game.Play(30, () => villain.CurrentHealth < health);
				Assert.Equal((int)(unit.FinalAttackDamage * unit.FinalCritRate * 100 / 125), health - villain.CurrentHealth);

				// A sure dodge: the ball still flies, but it misses.
				villain.ModifierDodgeChance = 100;
				health = villain.CurrentHealth;
				game.Play(5);
				Assert.Equal(health, villain.CurrentHealth);

				// The villain's claw (an instant attack) on a unit that always blocks loses the block damage.
				unit.ModifierBlockChance = 100;
				unit.ModifierBlockDamage = 4;
				int unitHealth = unit.CurrentHealth;
				game.Play(30, () => unit.CurrentHealth < unitHealth);
				Assert.Equal((int)(villain.FinalAttackDamage * 100 / (100 + unit.FinalArmor)) - 4, unitHealth - unit.CurrentHealth);

				// An Angel01's twin bolts at a unit that always dodges: both miss.
				CharacterScript angel = Spawn(game, 15);
				unit.ModifierDodgeChance = 100;
				unitHealth = unit.CurrentHealth;
				angel.Attack(unit);
				game.Play(3);
				Assert.Equal(unitHealth, unit.CurrentHealth);
			}
		}

		[Fact]
		public void HitsStealLifeStunAndKnockBack()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				CharacterScript villain = GameModel.Units[1][0];
				unit.InflictDamage(100);
				unit.ModifierLifeSteal = 50;
				unit.ModifierBash = 100;
				unit.ModifierKnockBack = 100;

				int health = villain.CurrentHealth, unitHealth = unit.CurrentHealth;
				game.Play(30, () => villain.CurrentHealth < health);
				int damage = health - villain.CurrentHealth;
				Assert.Equal(unitHealth + damage / 2, unit.CurrentHealth);
				Assert.Contains(villain.ailmentList, ailment => ailment.ailmentNumber == 1);
				Assert.True(villain.characterObject.IsSliding);
			}
		}

		[Fact]
		public void AKnockedBackUnitStopsAtTheMapsEdge()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				CharacterObject unit = GameModel.CurrentUnit.characterObject;
				Vector2 edge = Cells().First(c => c.x == 1 && Map.IsWalkable(c.x, c.y));
				unit.myTransform.position = Map.GetRealWorldPosition(edge);
				unit.SlideTo(Map.GetRealWorldPosition(edge) * 3 - Map.GetRealWorldPosition(edge + new Vector2(1, 0)) * 2);
				game.Play(1, () =>
				{
					Vector2 cell = Map.GetApproximateCoordinate(unit.myTransform.position);
					Assert.True(Map.IsWalkable(cell.x, cell.y), "slid onto " + cell);
					return false;
				});
				Assert.False(unit.IsSliding);

				// Outward from a corner cell, diagonally: the unit stays on that corner.
				Vector2 corner = new[] { new Vector2(1, 1), new Vector2(1, 31), new Vector2(31, 1), new Vector2(31, 31) }.First(c => Map.IsWalkable(c.x, c.y));
				Vector2 outward = new Vector2(corner.x == 1 ? -1 : 1, corner.y == 1 ? -1 : 1);
				unit.myTransform.position = Map.GetRealWorldPosition(corner);
				unit.SlideTo(Map.GetRealWorldPosition(corner) * 3 - Map.GetRealWorldPosition(corner - outward) * 2);
				Assert.True(game.Play(1, () => !unit.IsSliding));
				Assert.Equal(corner, GameModel.CurrentUnit.CurrentCoor);
				Assert.Equal(corner, Map.GetApproximateCoordinate(unit.myTransform.position));
			}
		}

		[Fact]
		public void AHitShakesTheCamera()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				// The camera follows the unit at a fixed height; a projectile's hit (CameraControl.Shake) shakes it.
				var heights = new List<float>();
				game.Play(1, () => { heights.Add(Camera.main.transform.position.y); return false; });
				Assert.True(heights.Max() - heights.Min() < 0.001f);

				CameraControl.currentCamera.Shake();
				heights.Clear();
				game.Play(0.7f, () => { heights.Add(Camera.main.transform.position.y); return false; });
				Assert.True(heights.Max() - heights.Min() > 0.005f);
			}
		}

		// ---- Skills ----

		[Fact]
		public void ALearnedSkillIsCastWithHeatAndCooldownAndTheBarShowsIt()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				// Before it is learned the bar holds nothing: Overdrive needs ATTACKSPEED and a level-up.
				Assert.False(game.Shows(GuiItemKind.Texture, "s028"));
				GameModel.LearnNewTech(TechEnum.ATTACKSPEED, 0);
				unit.LevelUpSkill(0);
				Skill overdrive = unit.LearnedSkills[0];
				game.Do("wait 0.1");
				Assert.True(game.Shows(GuiItemKind.Texture, "s028"));
				Assert.True(game.Shows(GuiItemKind.Box, "1"));

				// The unit's AI casts it: heat goes up by its cost, the cooldown runs and the bar counts it down.
				game.Play(60, () => overdrive.IsCoolingDown());
				Assert.True(overdrive.IsCoolingDown());
				Assert.InRange(unit.CurrentHeat, 1, overdrive.FinalHeatCost);
				game.Do("wait 1");
				string cooldown = ((int)(overdrive.CurrentCoolDown * 10) / 10f).ToString();
				Assert.True(game.Shows(GuiItemKind.Label, cooldown));

				// A click on the icon shows the skill's description.
				GuiItem icon = Engine.GuiItems.First(item => item.Kind == GuiItemKind.Texture && item.Text == "s028");
				game.Do("tap " + (icon.Rect.x + 5) + " " + (icon.Rect.y + 5));
				Assert.True(game.Shows(GuiItemKind.Box, UnitDatabase.GetCharacterDataByNumber(10).skill1Description));
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void LoseControlPastLevelFourStillTakesControl()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				// An enemy Jammick whose Lose Control has reached level 5 (difficulty 2 enemies start at level 10 and up).
				CharacterScript jammick = Spawn(game, 4);
				Skill loseControl = jammick.GetSkillByNumber(10);
				while (loseControl.Level < 5)
					jammick.LevelUpSkill(jammick.LearnedSkills.IndexOf(loseControl));
				loseControl.OnHitEffect(GameModel.CurrentUnit);
				Assert.Contains(GameModel.CurrentUnit.ailmentList, ailment => ailment.ailmentNumber == 111);
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void RocketStrikeHitsItsTargetOnceAndNotAfterItDied()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				CharacterScript wingenal = Spawn(game, 3);
				Skill rocket = wingenal.GetSkillByNumber(9);
				while (rocket.Level < 1)
					wingenal.LevelUpSkill(wingenal.LearnedSkills.IndexOf(rocket));
				int expected = rocket.DamageAmount(unit);
				int health = unit.CurrentHealth;
				GameModel.Invoke(rocket, Vector3.zero);
				game.Do("wait 3");
				Assert.Equal(expected, health - unit.CurrentHealth);

				// The target dies during the half-second wind-up: no rocket is fired at it.
				GameModel.Invoke(rocket, Vector3.zero);
				game.Do("wait 0.2");
				unit.InflictDamage(unit.CurrentHealth);
				game.Do("wait 2");
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void AMeleeHitMakesTheVictimFlinchAndNotTheAttacker()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				// Dualklaw, CableNex, WP00, WhiteKnight, AntiBot, Rollur and Wrenchy, at a raised attack
				// speed so that the swing is over when the hit shows, each hit another enemy.
				foreach (int number in new[] { 1, 2, 5, 6, 7, 8, 9 })
				{
					CharacterScript attacker = Spawn(game, number), victim = Spawn(game, 13);
					attacker.ModifierSpeed = 1;
					attacker.Attack(victim);
					bool attackerFlinched = false, victimFlinched = false;
					game.Play(1.5f, () =>
					{
						attackerFlinched |= attacker.characterObject.modelTransfom.animation.IsPlaying("get_hit");
						victimFlinched |= victim.characterObject.modelTransfom.animation.IsPlaying("get_hit");
						return false;
					});
					Assert.True(victimFlinched);
					Assert.False(attackerFlinched, "unit " + number + " flinched at its own hit");
				}
			}
		}
	}
}
