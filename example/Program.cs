// The start: plays the game from typed commands, one a line, from a file named on the command
// line or from standard input.
using System;
using System.IO;

var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
Host.Start(Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.json");
string line;
while (!UnityEngine.Engine.Quitting && (line = input.ReadLine()) != null)
	Host.Do(line);
UnityEngine.Engine.Quit();
