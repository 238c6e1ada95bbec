// The start: plays the Unity player's part. Builds the scene, runs the frame loop and reads
// typed lines (from a person or a pipe) as the touch screen. The first argument, if any, is the
// app link the game was opened with; "--menu NAME" opens the Facebook example menu NAME instead of the game.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Application.productName = "ScratchCards";
		Application.version = "1.0";
		if (args.Length > 1 && args[0] == "--menu")
			new GameObject("Menu", typeof(Main).Assembly.GetType("Facebook.Unity.Example." + args[1], true));
		else
		{
			Facebook.Unity.FB.StandInAppLink = args.Length > 0 ? args[0] : string.Empty;
			Scene.Build();
		}
		Runner.Frames(1);
		Console.WriteLine(Runner.Help);
		string line;
		while ((line = Console.ReadLine()) != null && Runner.Run(line, Console.Out))
			;
	}
}
