using System;
using UnityEngine;

/// <summary>
/// The host's part of the player: registers the scenes and assets, loads the first scene and runs
/// the loop, reading the run loop's commands from standard input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Run(Console.In);
	}
}
