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

		public TestGame Start(int seed = 1)
		{
			Debug.Out = Log;
			FB.Logout();
			var host = new GameHost(PrefsPath, seed, 1280, 720) { Out = Answers };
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
