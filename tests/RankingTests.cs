/*
 * Runs the host as its own process against a separate score-server process, sends it commands on
 * its input and searches the screen dumps it prints. Each run gets a new prefs file, so the runs
 * share no saved state.
 */
using System.IO;
using Xunit;

namespace Tests
{
	public class RankingTests
	{
		/// <summary>
		/// A new GUID in the name keeps each run's prefs file apart from the others.
		/// </summary>
		static string Prefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid().ToString("N") + ".txt"); }

		/// <summary>The last menu panel the screen showed.</summary>
		static string LastMenu(string output) { return output.Substring(output.LastIndexOf("Box \"\" (x:992")); }

		[Fact]
		public void SignInTakesTheServerHighScoreAndTheRankingListsTheScores()
		{
			using (var server = new Processes.ScoreServer())
			{
				// The local player's 150 falls between Bob's 300 and Carol's 80, so it should rank
				// second.
				server.Update("1", "Bob", 300);
				server.Update(FB.LocalUserId, FB.LocalUserName, 150);
				server.Update("3", "Carol", 80);
				// Each "screen" prints the current GUI, so the output holds three dumps: after
				// login, in the ranking, and after logout.
				string output = Processes.Host(server.Url, Prefs(), "wait 2", "click Login", "wait 1", "screen", "click RANKING", "wait 1", "screen",
					"click CLOSE", "click Logout", "wait 1", "screen");
				Assert.Contains("Label \"Welcome Local Player\"", output);
				Assert.Contains("Label \"High Score 150\"", output);
				Assert.Contains("Box \"Top Players\"", output);
				Assert.Contains("Box \"Current Rank\"", output);
				// The ranking lists rank, name and score on consecutive lines, so the pattern
				// checks Bob at #1 with 300 and then the local player at #2.
				Assert.Matches("Label \"#1\"[^\\n]*\\n[^\\n]*\"Bob\"[^\\n]*\\n[^\\n]*\"300\"[^\\n]*\\nLabel \"#2\"[^\\n]*\\n[^\\n]*\"Local Player\"", output);
				// Taking only the last dump checks the menu as it is after logout.
				string menu = LastMenu(output);
				Assert.Contains("Button \"Login\"", menu);
				Assert.DoesNotContain("Welcome", menu);
			}
		}

		[Fact]
		public void WithoutAServerTheRankingShowsItsErrorAndTheMenuReturns()
		{
			string output = Processes.Host("http://127.0.0.1:9", Prefs(), "wait 2", "click RANKING", "wait 0.2", "screen", "wait 3", "screen");
			Assert.Contains("Box \"Can't get score board\"", output);
			Assert.DoesNotContain("Top Players", output);
			// After the 3 s wait the menu comes back with its RANKING button.
			Assert.Contains("Button \"RANKING\"", LastMenu(output));
		}
	}
}
