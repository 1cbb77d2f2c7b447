// The start's engine part: registers the scenes and prefabs, loads scene 0 and carries out the typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Holds the run settings given to the constructor. Program calls Start once and then Execute
	/// once per input line.
	/// </summary>
	public class GameHost
	{
		readonly string prefsPath;
		readonly int? seed;
		readonly int width, height;

		/// <summary>Where the command answers go (the console, or a test's writer).</summary>
		public TextWriter Out = Console.Out;

		public GameHost(string prefsPath, int? seed, int width, int height)
		{
			this.prefsPath = prefsPath;
			this.seed = seed;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Resets the engine first. It then applies the screen size, the optional seed and the
		/// prefs path before the scenes are registered and scene 0 loads. Without a seed, the
		/// random generator is left as it is.
		/// </summary>
		public void Start()
		{
			Engine.Reset();
			Screen.width = width;
			Screen.height = height;
			if (seed.HasValue) UnityEngine.Random.seed = seed.Value;
			PlayerPrefs.FilePath = prefsPath;
			Scenes.Register();
			Engine.LoadLevel(0);
		}

		/// <summary>Carries out one command line; false on quit.</summary>
		public bool Execute(string line)
		{
			// Empty and blank lines give no words and are ignored.
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			// Everything after the command word, with its inner spaces kept: "click  Start Game"
			// gives "Start Game".
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "wait":
					Engine.Run(Number(words, 1));
					break;
				case "screen":
					Out.Write(Engine.ScreenText());
					foreach (string text in Scenes.WorldTexts()) Out.WriteLine(text);
					break;
				case "click":
					Engine.ClickButton(rest);
					// One engine step runs after the click and before LastClickHit is read.
					Engine.Step();
					Out.WriteLine(Engine.LastClickHit ? "clicked " + rest : "no button \"" + rest + "\" took the click");
					break;
				case "tap":
					Engine.Tap(Number(words, 1), Number(words, 2));
					Engine.Run(0.1f);
					break;
				case "tapobj":
					Vector2? point = Scenes.ScreenPointOf(rest);
					if (point.HasValue)
					{
						// Coordinates are printed rounded to whole numbers, using invariant
						// culture.
						Out.WriteLine("tap at " + point.Value.x.ToString("0", CultureInfo.InvariantCulture) + " " + point.Value.y.ToString("0", CultureInfo.InvariantCulture));
						Engine.Tap(point.Value.x, point.Value.y);
						Engine.Run(0.1f);
					}
					else Out.WriteLine("no object \"" + rest + "\" on screen");
					break;
				case "drag":
					Engine.Drag(Number(words, 1), Number(words, 2), Number(words, 3), Number(words, 4));
					Engine.Run(0.3f);
					break;
				case "quit":
					return false;
				default:
					Out.WriteLine("commands: wait S | screen | click TEXT | tap X Y | tapobj NAME | drag X1 Y1 X2 Y2 | quit");
					break;
			}
			return true;
		}

		static float Number(string[] words, int index)
		{
			// A missing argument reads as 0, so "wait" alone runs for 0 seconds. Text that is not
			// a number makes float.Parse throw.
			return index < words.Length ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
		}
	}
}
