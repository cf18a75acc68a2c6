using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The example's phone, booted once for all tests (the engine is static); the log is kept to read back.</summary>
static class Game
{
	public static string Data, LaunchLog;
	static readonly StringBuilder log = new StringBuilder();

	static Game()
	{
		Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Console.SetOut(new StringWriter(log));
		Example.Phone.Setup(Data);
		Example.Scenes.Register();
		Application.LoadLevel("launch");
		Host.Wait(1);
		LaunchLog = log.ToString();
	}

	public static void Boot() { }

	/// <summary>Typed commands as a player gives them; returns what was logged meanwhile.</summary>
	public static string Run(params string[] lines)
	{
		int mark = log.Length;
		foreach (string line in lines) Example.Commands.Run(line);
		return log.ToString(mark, log.Length - mark);
	}

	public static int Mark() => log.Length;

	public static string Since(int mark) => log.ToString(mark, log.Length - mark);

	/// <summary>Runs the example program itself on a data folder with the typed lines; returns what it printed.</summary>
	public static string RunExample(string data, params string[] lines)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["GAME_DATA"] = data;
		using Process p = Process.Start(start);
		p.StandardInput.Write(string.Join("\n", lines) + "\n");
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output;
	}

	public static GameObject Find(string name) => GameObject.Find(name);

	public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	public static T Field<T>(object target, string name) => (T)FieldOf(target, name).GetValue(target);

	public static void Set(object target, string name, object value) => FieldOf(target, name).SetValue(target, value);

	static FieldInfo FieldOf(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f;
		}
		throw new MissingFieldException(name);
	}
}
