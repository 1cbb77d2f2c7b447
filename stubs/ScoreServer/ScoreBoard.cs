// Stands in for the game's score server `user.php`: the actions update, get_scoreboard and get_info
// (as src/PHPHandler.cs posts them and src/Ranking.cs reads the table), answered from the scores it was sent.
// Scores live in memory, and in a JSON file when one is given.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public sealed class ScoreBoard
{
	// The game's constant (src/PHPHandler.cs:8), a placeholder that the real server shares.
	const string SecretKey = "YOUR_SECRET_KEY";
	const int TopCount = 10;
	const int Neighbours = 2;

	public sealed class User
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public int Score { get; set; }
	}

	readonly Dictionary<string, User> users = new Dictionary<string, User>();
	readonly string file;
	readonly object gate = new object();

	public ScoreBoard(string file)
	{
		this.file = file;
		if (file != null && File.Exists(file))
			foreach (User u in JsonSerializer.Deserialize<List<User>>(File.ReadAllText(file)))
				users[u.Id] = u;
	}

	/// <summary>The reply body for one posted form: "ok..." on success, "error: ..." otherwise.</summary>
	public string Answer(NameValueCollection form)
	{
		string action = form["action"] ?? "";
		string userid = form["userid"] ?? "";
		if (action != "update" && action != "get_scoreboard" && action != "get_info")
			return "error: unknown action '" + action + "'";
		if (!string.Equals(form["verifier"], Verifier(userid, form["token"] ?? ""), StringComparison.OrdinalIgnoreCase))
			return "error: verifier does not match";
		lock (gate)
		{
			if (action == "get_info")
			{
				User known;
				return "ok" + (users.TryGetValue(userid, out known) ? known.Score : 0);
			}
			int score;
			if (!int.TryParse(form["score"], out score))
				return "error: score is not a number";
			if (action == "update")
				return Update(userid, form["username"], score);
			return "ok" + Scoreboard(userid, score);
		}
	}

	/// <summary>hex(MD5(ASCII(userid + token + secretKey))), as the game computes it.</summary>
	static string Verifier(string userid, string token)
	{
		byte[] hash = MD5.HashData(Encoding.ASCII.GetBytes(userid + token + SecretKey));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	string Update(string userid, string name, int score)
	{
		if (userid == "")
			return "error: no userid";
		User user;
		if (!users.TryGetValue(userid, out user))
		{
			user = new User { Id = userid, Score = score };
			users[userid] = user;
		}
		user.Name = Clean(name, "Player");
		bool best = score >= user.Score;
		user.Score = Math.Max(user.Score, score);
		if (file != null)
			File.WriteAllText(file, JsonSerializer.Serialize(users.Values.ToList()));
		return "ok " + (best ? "best score " : "best score stays ") + user.Score + " for " + user.Name;
	}

	// <N>[part]<top users>[part]<users around the caller>; users joined by ",,,", fields by "---".
	string Scoreboard(string userid, int postedScore)
	{
		List<User> ranked = users.Values.OrderByDescending(u => u.Score).ThenBy(u => u.Id, StringComparer.Ordinal).ToList();
		User known;
		users.TryGetValue(userid, out known);
		User caller = new User
		{
			Id = userid,
			Name = known != null ? known.Name : "You",
			Score = known != null ? Math.Max(known.Score, postedScore) : postedScore,
		};

		List<User> others = ranked.Where(u => u.Id != userid).ToList();
		List<User> above = others.Where(u => u.Score > caller.Score).ToList();
		// An unknown caller's row is found by position, so the rows around it start at the caller.
		List<User> around = known != null ? above.Skip(Math.Max(0, above.Count - Neighbours)).ToList() : new List<User>();
		around.Add(caller);
		around.AddRange(others.Where(u => u.Score <= caller.Score).Take(Neighbours));

		List<User> top = ranked.Take(TopCount).ToList();
		if (top.Count == 0)
			top.Add(caller);
		return above.Count + "[part]" + Row(top) + "[part]" + Row(around);
	}

	static string Row(List<User> list)
	{
		return string.Join(",,,", list.Select(u => Clean(u.Id, "0") + "---" + Clean(u.Name, "Player") + "---" + u.Score));
	}

	// Keeps a field from breaking the split on "[part]", ",,," and "---" (empty entries removed).
	static string Clean(string text, string fallback)
	{
		string s = (text ?? "").Replace("[part]", "part");
		while (s.Contains("---"))
			s = s.Replace("---", "-");
		while (s.Contains(",,,"))
			s = s.Replace(",,,", ",");
		s = s.Trim('-', ',', ' ');
		return s == "" ? fallback : s;
	}
}
