// Runs the start and the score-server stand-in as their own processes, as the README starts them.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace Tests
{
	static class Processes
	{
		static ProcessStartInfo Dotnet(string dll, string arguments)
		{
			var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + arguments)
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			return info;
		}

		/// <summary>Runs `host` with the commands on its input and the proxy setting; returns what it printed.</summary>
		public static string Host(string proxy, string prefs, params string[] commands)
		{
			ProcessStartInfo info = Dotnet("host.dll", "--prefs " + prefs);
			info.Environment["http_proxy"] = proxy;
			using (Process host = Process.Start(info))
			{
				host.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
				host.StandardInput.Close();
				string output = host.StandardOutput.ReadToEnd();
				host.WaitForExit();
				return output;
			}
		}

		public sealed class ScoreServer : IDisposable
		{
			readonly Process process;
			public readonly string Url;

			public ScoreServer()
			{
				process = Process.Start(Dotnet("ScoreServer.dll", "0"));
				string ready = process.StandardOutput.ReadLine();
				Url = "http://" + ready.Substring(ready.LastIndexOf(' ') + 1);
			}

			/// <summary>A score sent the way the game's PHPHandler sends it.</summary>
			public void Update(string userid, string name, int score)
			{
				string verifier = Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(userid + "t" + "YOUR_SECRET_KEY"))).ToLowerInvariant();
				var form = new FormUrlEncodedContent(new[] {
					new System.Collections.Generic.KeyValuePair<string, string>("action", "update"),
					new System.Collections.Generic.KeyValuePair<string, string>("userid", userid),
					new System.Collections.Generic.KeyValuePair<string, string>("username", name),
					new System.Collections.Generic.KeyValuePair<string, string>("score", score.ToString()),
					new System.Collections.Generic.KeyValuePair<string, string>("verifier", verifier),
					new System.Collections.Generic.KeyValuePair<string, string>("token", "t") });
				using (var client = new HttpClient())
					client.PostAsync(Url + "/user.php", form).Result.EnsureSuccessStatusCode();
			}

			/// <summary>Stops the server and returns what it printed after its first line.</summary>
			public string Printed() { process.Kill(); return process.StandardOutput.ReadToEnd(); }

			public void Dispose() { process.Kill(); process.Dispose(); }
		}
	}
}
