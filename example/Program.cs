using System;
using System.IO;
using UnityEngine;

namespace Example
{
	// Does Unity's part on the phone: starts the launch scene, then runs the typed commands.
	public static class Program
	{
		public static void Main()
		{
			string data = Environment.GetEnvironmentVariable("GAME_DATA");
			Phone.Setup(string.IsNullOrEmpty(data) ? Path.Combine(Path.GetTempPath(), "game-data") : data);
			Scenes.Register();
			Application.LoadLevel("launch");
			Host.Wait(1);
			string line;
			while ((line = Console.ReadLine()) != null) Commands.Run(line);
		}
	}
}
