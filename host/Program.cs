// The start: plays the Unity player's part. Opens HomeScreen (or the screen named as the first argument), runs frames at 60 per second and reads one command a line from standard input.
using System;

static class Program
{
	static void Main(string[] args)
	{
		Player.Log = Console.WriteLine;
		Player.Start(args.Length > 0 ? args[0] : "HomeScreen");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit")
				break;
			Player.Run(line);
		}
	}
}
