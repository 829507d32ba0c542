// The start: reads the saved preferences and loads "Splash", then plays the commands read from standard input, one a line.
using System;
using System.Globalization;

internal static class Program
{
	const string Help = "commands: wait S | click NAME | tap X Y | key NAME S | scroll D | drag X1 Y1 X2 Y2 | touch X1 Y1 X2 Y2 | pinch D | load NAME | screen | quit";

	static int Main(string[] args)
	{
		Player.Boot(prefsFile: Player.PrefsFile);
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.Out.WriteLine("> " + line);
			if (line == "quit")
				break;
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.Out.WriteLine("Error: " + e.GetType().Name + ": " + e.Message + Where(e));
			}
		}
		// The engine saves the preferences when the game quits.
		UnityEngine.PlayerPrefs.Save();
		return 0;
	}

	static void Run(string line)
	{
		// Splitting on a null separator splits on whitespace, and RemoveEmptyEntries drops runs of
		// it, so w[0] always exists because Main skips empty lines; rest is everything after the
		// first word, so click and load names may hold spaces.
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(w[0].Length).Trim();
		// The key is the command and its argument count, so "tap 3 4" becomes "tap/2"; a wrong
		// count falls to default and prints Help.
		switch (w[0] + "/" + (w.Length - 1))
		{
			case "wait/1": Player.Wait(F(w[1])); break;
			case "tap/2": Player.Tap(F(w[1]), F(w[2])); break;
			case "key/2": Player.Key(w[1], F(w[2])); break;
			case "scroll/1": Player.Scroll(F(w[1])); break;
			case "drag/4": Player.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
			case "touch/4": Player.Touch(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
			case "pinch/1": Player.Pinch(F(w[1])); break;
			case "screen/0": Console.Out.WriteLine(Player.Screen()); break;
			default:
				if (w[0] == "click" && rest.Length > 0)
					Player.Click(rest);
				else if (w[0] == "load" && rest.Length > 0)
					Player.Load(rest);
				else
					Console.Out.WriteLine(Help);
				break;
		}
	}

	static float F(string text)
	{
		// The invariant culture makes "0.5" parse whatever the machine's locale; bad text throws,
		// and Main's catch reports it.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// The first frame of the game's own code, if any.
	static string Where(Exception e)
	{
		// A null stack trace becomes an empty string, giving no frame; engine and System frames
		// are skipped.
		foreach (string frame in (e.StackTrace ?? "").Split('\n'))
			if (!frame.Contains(" UnityEngine.") && !frame.Contains(" System.") && frame.Trim().Length > 0)
				return " (" + frame.Trim() + ")";
		return "";
	}
}
