// Starts the game the way `dotnet run --project host` does, with its own PlayerPrefs file and a captured log.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public sealed class TestGame : IDisposable
	{
		public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		public readonly StringWriter Log = new StringWriter();
		public readonly StringWriter Answers = new StringWriter();

		/// <summary>Values saved before the start, as an earlier run would have left them.</summary>
		public TestGame Saved(Action save)
		{
			PlayerPrefs.FilePath = PrefsPath;
			save();
			return this;
		}

		public TestGame Start(int seed = 1, int width = 1280, int height = 720)
		{
			Debug.Out = Log;
			FB.Logout();
			var host = new GameHost(PrefsPath, seed, width, height) { Out = Answers };
			host.Start();
			this.host = host;
			return this;
		}
		GameHost host;

		public TestGame Do(params string[] commands)
		{
			foreach (string command in commands) host.Execute(command);
			return this;
		}

		/// <summary>A battle started from the menu's PLAY, with what save leaves saved before the start.</summary>
		public static TestGame Battle(int seed, Action save = null)
		{
			return new TestGame().Saved(save ?? delegate { }).Start(seed).Do("wait 2", "click PLAY", "wait 3");
		}

		/// <summary>Runs frames for up to the given game seconds, clicking a new enemy's card away, until done says stop; true if it did.</summary>
		public bool Play(float seconds, Func<bool> done = null)
		{
			for (int frame = 0; frame < seconds * 30; frame++)
			{
				if (Shows(GuiItemKind.Button, "CONTINUE"))
					Do("click CONTINUE");
				else
					Engine.Step();
				if (done != null && done()) return true;
			}
			return false;
		}

		public bool Shows(GuiItemKind kind, string text)
		{
			return Engine.GuiItems.Any(item => item.Kind == kind && item.Text == text);
		}

		public void Dispose()
		{
			Debug.Out = Console.Out;
			PlayerPrefs.FilePath = null;
			File.Delete(PrefsPath);
		}
	}
}
