using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Scene 2 from PLAY: research, pickups, pause and ammo, the end of the match and its loot, analytics.</summary>
	public class MatchTests
	{
		const GuiItemKind Button = GuiItemKind.Button, Box = GuiItemKind.Box, Label = GuiItemKind.Label;

		/// <summary>A tap on the icon of the i-th row of a research page (rows as GamePresentation lays them out on 1280 x 720).</summary>
		static string TechIcon(int row)
		{
			float unit = 1280f / 1136f, y1 = 145 * unit, step = (490 - 145) * unit / 4, icon = 70 * unit;
			return "tap " + (200 * unit + icon * 0.45f) + " " + (y1 + row * step + icon * 0.5f);
		}

		static CharacterScript Villain() { return GameModel.Units[1].FirstOrDefault(unit => unit.characterNumber == GameModel.MainVillain && !unit.IsDying); }

		/// <summary>The player's unit hits the villain for more than its health: the game's own kill path.</summary>
		static void KillVillain(TestGame game)
		{
			CharacterScript villain = Villain();
			GameModel.CurrentUnit.OnTargetHit(villain, false, villain.CurrentHealth + 1000, null);
			Assert.True(villain.IsDying);
			game.Do("wait 0.1");
		}

		static void KillPlayer(TestGame game)
		{
			GameModel.CurrentUnit.InflictDamage(GameModel.CurrentUnit.CurrentHealth + 1000);
			game.Do("wait 0.1");
			Assert.Equal(TurnPhaseEnum.ENDGAME, GameModel.CurrentPhase);
		}

		/// <summary>Runs frames until a dialog with the text shows (other dialogs may come first); false after 5 s.</summary>
		static bool Appears(TestGame game, string text)
		{
			for (int i = 0; i < 50 && !game.Shows(Box, text); i++) game.Do("wait 0.1");
			return game.Shows(Box, text);
		}

		static int Count(TestGame game, string text) { return Regex.Matches(game.Log.ToString(), Regex.Escape(text)).Count; }

		[Fact]
		public void ResearchSpendsKillPointsOnATechAndRaisesTheNextCost()
		{
			using (var game = TestGame.Battle(3, PlayerData.SetUnlockWeaponSwitch))
			{
				Assert.True(game.Play(300, () => GameModel.ResearchPoint >= 2));
				TechEnum tech = Enumerable.Range(1, 5).Select(i => (TechEnum)i).First(t => GameModel.CanResearchNewTech(t) && t != TechEnum.HIGHTJUMP);
				int points = GameModel.ResearchPoint, stats = GameModel.CurrentUnit.UnlockedStats;
				game.Do("click RESEARCH", "wait 1");
				Assert.Equal(0f, Time.timeScale);
				Assert.True(game.Shows(Label, "RESEARCH (Points " + points + ")"));

				game.Do(TechIcon((int)tech - 1), "wait 0.5");
				Assert.True(GameModel.HasTechLearned(tech, 0));
				Assert.Equal(points - 1, GameModel.ResearchPoint);
				Assert.Equal(6, GameModel.RequireResearchPoint);
				Assert.Equal(stats + 1, GameModel.CurrentUnit.UnlockedStats);
				Assert.True(game.Shows(Label, "RESEARCH (Points " + (points - 1) + ")"));
				Assert.Contains(Engine.GuiItems, item => item.Text.StartsWith("<b><color='green'>Discovered.</color></b>"));
				Assert.Contains(Engine.GuiItems, item => item.Text.StartsWith("<b>6 points required.</b>"));

				// The arrow brings the second page in (the slide runs on real time while the game is paused).
				Func<bool> secondPage = () => Engine.GuiItems.Any(item => item.Text.EndsWith("Attacks may stun the target for a moment.") && item.Rect.x < 1280);
				Assert.False(secondPage());
				game.Do("tap 1200 420");
				for (int i = 0; i < 30 && !secondPage(); i++) { System.Threading.Thread.Sleep(50); game.Do("wait 0.04"); }
				Assert.True(secondPage());

				game.Do("click CLOSE", "wait 1");
				Assert.Equal(1f, Time.timeScale);
				Assert.True(game.Shows(Button, "RESEARCH"));
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void APickupTappedAddsItsHealthAndHealSpendsItOnTheUnit()
		{
			using (var game = TestGame.Battle(3, PlayerData.SetUnlockWeaponSwitch))
			{
				Assert.True(game.Play(300, () => GameObject.Find("HealthParticle(Clone)") != null));
				// The wreck of the unit that dropped it stands over it for 2 s.
				game.Play(3);
				GameObject pickup = GameObject.Find("HealthParticle(Clone)");
				int amount = pickup.GetComponent<HealthPickUp>().amount;
				game.Do("tapobj HealthParticle(Clone)");
				Assert.Equal(amount, GameModel.HealthPickUpAmount);
				Assert.False(pickup.activeSelf);
				Assert.True(Appears(game, "Picked up " + amount + " HP"));

				CharacterScript unit = GameModel.CurrentUnit;
				unit.InflictDamage(amount + 100);
				int hurt = unit.CurrentHealth;
				game.Do("click HEAL " + amount, "wait 0.1");
				Assert.Equal(hurt + amount, unit.CurrentHealth);
				Assert.Equal(0, GameModel.HealthPickUpAmount);
				Assert.True(game.Shows(Button, "HEAL 0"));
			}
		}

		[Fact]
		public void PauseStopsTheLogicAndItsOptionsMuteContinueAndQuit()
		{
			using (var game = TestGame.Battle(3, PlayerData.SetUnlockWeaponSwitch))
			{
				Assert.True(game.Play(300, () => GameModel.Units[1].Count > 0));
				game.Do("tap 1152 100");
				Assert.True(game.Shows(GuiItemKind.Window, "OPTIONS"));
				Vector3[] at = GameModel.Units[1].Select(unit => unit.characterObject.transform.position).ToArray();
				float time = Time.time;
				game.Do("wait 3");
				Assert.Equal(time, Time.time);
				Assert.Equal(at, GameModel.Units[1].Select(unit => unit.characterObject.transform.position));
				game.Do("click MUTE", "wait 0.1");
				Assert.True(SoundManager.IsMuted);
				Assert.True(game.Shows(Button, "UNMUTE"));
				game.Do("click UNMUTE", "click CONTINUE", "wait 1");
				Assert.False(SoundManager.IsMuted);
				Assert.True(Time.time > time);

				// The camera button turns the view a quarter round the unit.
				SmoothFollowNonRotation follow = Camera.main.GetComponent<SmoothFollowNonRotation>();
				game.Do("tap 1024 100", "wait 1");
				Assert.Equal(new Vector2(2, -4), new Vector2(follow.distance, follow.xDistance));

				// QUIT GAME: back to the menu, whose theme starts a second later.
				game.Do("tap 1152 100", "click QUIT GAME", "wait 0.5");
				Assert.Equal(1, GameManager.CurrentSceneIndex);
				Assert.Equal(1, Count(game, "[flurry] event Quit Game"));
				Assert.Equal(1, Count(game, "[audio] loop AdvancingtheTroops"));
				game.Do("wait 1");
				Assert.Equal(2, Count(game, "[audio] loop AdvancingtheTroops"));
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		/// <summary>
		/// A battle played until the spawner first groups its enemies at one angle, when the ammo switch is unlocked
		/// and its tutorial shows; seeds whose unit dies before that are passed over.
		/// </summary>
		static TestGame UntilAmmoSwitch()
		{
			foreach (int seed in new[] { 7, 5, 11, 6, 9 })
			{
				var game = TestGame.Battle(seed);
				Assert.True(game.Play(400, () => GameModel.CurrentPhase == TurnPhaseEnum.ENDGAME || game.Shows(Box, SwitchNotice)));
				if (game.Shows(Box, SwitchNotice)) return game;
				game.Dispose();
			}
			throw new Exception("no ammo switch");
		}
		const string SwitchNotice = "Congratulation! Your robot can now switch ammo type. Splash ammo also inflict damage to nearby enemies when it hit the victim"
			+ " but has 2x recharge time and only 75% Normal damage. You could always switch between NORMAL and SPLASH ammo from now on.";

		/// <summary>With a splash ball in flight: true when, as it lands, an enemy near its target loses health.</summary>
		static bool SplashHitsAround(TestGame game)
		{
			SplashBullet ball = UnityEngine.Object.FindObjectsOfType(typeof(SplashBullet)).Cast<SplashBullet>().FirstOrDefault(b => b.StartedFlying);
			if (ball == null) return false;
			CharacterScript[] near = ball.GetEnemyInSphere(ball.Target.position, ball.radius).ToArray();
			int[] health = near.Select(unit => unit.CurrentHealth).ToArray();
			for (int i = 0; i < 90 && ball.StartedFlying; i++) game.Do("wait 0.03");
			return near.Where((unit, i) => unit.CurrentHealth < health[i]).Any();
		}

		[Fact]
		public void TheAmmoSwitchTutorialTurnsOnSplashAndTheButtonSwitchesAmmo()
		{
			using (var game = UntilAmmoSwitch())
			{
				Assert.True(PlayerData.IsWeaponSwitchUnlocked());
				Assert.True(GamePresentation.IsPausedLogically);
				// GREAT shows the tutorial over the ammo button; a tap on it turns splash on and the button reads SPLASH.
				game.Do("click GREAT", "wait 0.5");
				Rect button = GamePresentation.AttackModeButtonRect;
				game.Do("tap " + button.center.x + " " + button.center.y, "wait 0.1");
				Assert.False(GamePresentation.IsPausedLogically);
				Assert.True(GameModel.CurrentUnit.IsSplashDamage);
				Assert.True(game.Shows(Button, "SPLASH"));

				Assert.True(game.Play(120, () => SplashHitsAround(game)));

				game.Do("click SPLASH", "wait 0.1");
				Assert.False(GameModel.CurrentUnit.IsSplashDamage);
				Assert.True(game.Shows(Button, "NORMAL"));
				game.Do("click NORMAL", "wait 0.1");
				Assert.True(GameModel.CurrentUnit.IsSplashDamage);
				Assert.True(game.Shows(Button, "SPLASH"));
			}
		}

		[Fact]
		public void TheVillainPastScoreFiveDropsAChipAndTheEndShowsTheScoreTheLootAndTheMenu()
		{
			using (var game = TestGame.Battle(3, () => { PlayerData.SetUnlockWeaponSwitch(); PlayerData.SaveHighScore(2); }))
			{
				Assert.Equal(1, Count(game, "[flurry] event Start game with Easy difficulty"));
				Assert.True(game.Play(300, () => GameModel.Score >= 5 && Villain() != null));
				KillVillain(game);
				Assert.Equal(1, GameModel.CurrentGameLoot.normalChipCount);
				Assert.True(Appears(game, "You have gained a new chip"));

				// The unit dies while the game is paused, so no other death comes between: no "+1 Research Point"
				// for it. An enemy skill cancelled for want of a target does not end the match again.
				game.Do("tap 1152 100", "wait 5");
				int score = GameModel.Score;
				KillPlayer(game);
				GameModel.CancelSkill();
				Assert.False(Appears(game, "+1 Research Point"));
				game.Do("click CONTINUE", "wait 4");
				Assert.Equal(1, Count(game, "[flurry] event Finish Game"));
				Assert.Equal(score, PlayerData.LoadHighScore());
				Assert.True(game.Shows(Label, "High Score: ") && game.Shows(Label, score.ToString()));

				int feeds = FB.Feeds.Count;
				game.Do("click SHARE");
				Assert.Equal(feeds + 1, FB.Feeds.Count);
				Assert.EndsWith(" Score " + score, FB.Feeds.Last().LinkName);

				game.Do("click NEXT", "wait 1");
				Assert.True(game.Shows(GuiItemKind.Texture, "LootNormal"));
				game.Do("click GREAT", "wait 2");
				Assert.Equal(1, GameManager.CurrentSceneIndex);
				Assert.Equal(1, PlayerData.LoadUnrefinedLoot().normalChipCount);
				Assert.Equal(1, PlayerData.GetUnlockedDifficultLevel());
				Assert.Equal(2, Count(game, "[audio] loop AdvancingtheTroops"));
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}

		[Fact]
		public void AtScore150TheVillainDropsALegendChipAndTheEndUnlocksTheNextDifficulty()
		{
			using (var game = TestGame.Battle(3, PlayerData.SetUnlockWeaponSwitch))
			{
				Assert.True(game.Play(300, () => Villain() != null));
				// As if 150 kills had gone by: Score / 50 is 3, past the legend tier.
				GameModel.Score = 150;
				KillVillain(game);
				Assert.Equal(1, GameModel.CurrentGameLoot.legendChipCount);
				KillPlayer(game);
				game.Do("wait 4");
				// The high score counts up to the new score, shown beside the score itself.
				Assert.Equal(2, Engine.GuiItems.Count(item => item.Kind == Label && item.Text == "151"));
				game.Do("click NEXT", "wait 1");
				Assert.True(game.Shows(GuiItemKind.Texture, "LootLegend"));
				game.Do("click GREAT", "wait 1");
				Assert.True(game.Shows(Box, "You have unlocked NORMAL difficulty by passing 151 Score"));
				Assert.Equal(2, PlayerData.GetUnlockedDifficultLevel());
				game.Do("click BRING IT ON", "wait 0.1");
				Assert.Equal(1, GameManager.CurrentSceneIndex);
				Assert.Equal(1, PlayerData.LoadUnrefinedLoot().legendChipCount);
			}
		}

		[Fact]
		public void ANewHighScoreIsPostedToTheScoreServerWhenSignedIn()
		{
			using (var server = new Processes.ScoreServer())
			using (var saved = new TestGame().Saved(() => { PlayerData.SetUnlockWeaponSwitch(); PlayerData.SetUnlockedDifficultLevel(2); }))
			{
				// The started host owns the file from here.
				PlayerPrefs.FilePath = null;
				// Signed in, at NORMAL (EASY steps to it), where the unit falls within a minute.
				var commands = new System.Collections.Generic.List<string> { "wait 2", "click Login", "wait 1", "click EASY", "click PLAY" };
				for (int i = 0; i < 16; i++) commands.AddRange(new[] { "wait 5", "click CONTINUE" });
				// Processes.Host puts its prefs argument on the start's command line, so the seed follows it. A seed
				// whose unit falls before its first kill sets no high score, and the next is tried.
				int score = 0;
				foreach (int seed in new[] { 2, 7, 11 })
				{
					string output = Processes.Host(server.Url, saved.PrefsPath + " --seed " + seed, commands.ToArray());
					score = int.Parse(Regex.Match(output, @"\[flurry\] event Finish Game \{Score=(\d+)").Groups[1].Value);
					if (score > 0) break;
				}
				Assert.True(score > 0);
				Assert.Contains("action=update userid=" + FB.LocalUserId + " -> ok best score " + score + " for " + FB.LocalUserName, server.Printed());
			}
		}

		[Fact]
		public void TheLevelUpWindowStepsThroughItsGainsAlsoAfterALongFrameInThePause()
		{
			using (var game = TestGame.Battle(3, PlayerData.SetUnlockWeaponSwitch))
			{
				// Half a second after a level-up its window pops the health gain, then the damage gain, each on a roll:
				// levels are gained until a window has both.
				for (int i = 0; i < 10 && Engine.GuiItems.Count(item => item.Kind == Label && item.Text.StartsWith("+")) < 2; i++)
				{
					GameModel.CurrentUnit.GainEXP(100);
					game.Do("wait 0.6");
				}
				Assert.True(game.Shows(GuiItemKind.Window, "LEVEL UP"));
				// While paused the window runs on real time: a frame longer than a step goes one step and keeps the rest.
				game.Do("tap 1152 100");
				System.Threading.Thread.Sleep(800);
				game.Do("wait 0.1");
				Assert.True(game.Shows(GuiItemKind.Window, "LEVEL UP"));
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}
	}
}
