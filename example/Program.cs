using System;
using System.Globalization;
using UnityEngine;

// Plays a demo scene as the editor would: dotnet run --project example -- SCENE, then commands on
// standard input, one a line: frames N, hold KEY N, click X Y, rclick X Y, screen.
if (args.Length != 1 || Array.IndexOf(Scenes.Names, args[0]) < 0) {
	Console.Error.WriteLine("usage: dotnet run --project example -- SCENE   (SCENE: " + string.Join(", ", Scenes.Names) + ")");
	return 2;
}
Scenes.Load(args[0]);
string line;
while ((line = Console.ReadLine()) != null) {
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	try {
		switch (w[0]) {
			case "frames": Host.RunFrames(int.Parse(w[1])); break;
			case "hold": Host.HoldKey(Enum.Parse<KeyCode>(w[1]), int.Parse(w[2])); break;
			case "click": Host.Click(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0); break;
			case "rclick": Host.Click(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 1); break;
			case "screen": foreach (string s in Scenes.Screen()) Console.WriteLine(s); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
		Console.WriteLine("bad command: " + line + " (frames N, hold KEY N, click X Y, rclick X Y, screen)");
	}
	if (Host.LevelToLoad != null) {
		Console.WriteLine("LoadLevel(\"" + Host.LevelToLoad + "\"): the project has no such scene, so the run ends.");
		return 0;
	}
}
return 0;
