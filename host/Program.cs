// The start: plays the Unity player's part. Builds the scene, runs the frame loop and reads
// typed lines (from a person or a pipe) as the touch screen. The first argument, if any, is the
// app link the game was opened with.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Facebook.Unity.FB.StandInAppLink = args.Length > 0 ? args[0] : string.Empty;
		Application.productName = "ScratchCards";
		Application.version = "1.0";
		Scene.Build();
		Runner.Frames(1);
		Console.WriteLine(Runner.Help);
		string line;
		while ((line = Console.ReadLine()) != null && Runner.Run(line, Console.Out))
			;
	}
}
