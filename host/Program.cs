// The start: builds the scenes the way the Unity editor would have, loads scene 0 and reads commands from
// standard input, one a line (see README).
using System;
using System.Globalization;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = "playerprefs.txt";
			int? seed = null;
			int width = 1280, height = 720;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--prefs": prefs = args[i + 1]; break;
					case "--seed": seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
					case "--screen":
						string[] size = args[i + 1].Split('x');
						width = int.Parse(size[0], CultureInfo.InvariantCulture);
						height = int.Parse(size[1], CultureInfo.InvariantCulture);
						break;
					default:
						Console.Error.WriteLine("usage: host [--prefs FILE] [--seed N] [--screen WxH]");
						return 2;
				}
			}
			var game = new GameHost(prefs, seed, width, height);
			game.Start();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!game.Execute(line)) break;
			}
			return 0;
		}
	}
}
