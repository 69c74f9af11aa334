// The start: loads the game's one level, then reads commands from standard input, one a line (blank lines
// and lines starting with # skipped), and prints the screen after each. Ends at the end of its input or
// when the game quits.
using System;
using UnityEngine;

Scene.Load ();
Console.Write (Scene.Show ());
string line;
while (!Application.quitRequested && (line = Console.ReadLine ()) != null) {
	line = line.Trim ();
	if (line == "" || line.StartsWith ("#")) {
		continue;
	}
	Console.WriteLine ("> " + line);
	try {
		Scene.Do (line);
	} catch (Exception e) {
		Console.WriteLine (e.Message);
		continue;
	}
	Console.Write (Scene.Show ());
}
