// The start: registers the game's scenes on the engine stand-in, starts scene 1 and runs typed
// commands (from standard input, or from a file given as the argument), one a line.
using System;
using System.IO;

public static class Program {
	public static int Main(string[] args) {
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		GameHost.Start();
		string line;
		while (!GameHost.Quit && (line = input.ReadLine()) != null) {
			GameHost.Run(line);
		}
		return 0;
	}
}
