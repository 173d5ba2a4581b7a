// Drives the game through the player in process, each test on a fresh data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {
	public static readonly List<string> Log = new List<string>();

	/// <summary>A new data folder (optionally with a save file's text) and a boot that reaches the main menu.</summary>
	public static string Boot(string save = null) {
		var dir = Path.Combine(Path.GetTempPath(), "maze-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (save != null) File.WriteAllText(Path.Combine(dir, Database.SAVE_FILE), save);
		Environment.SetEnvironmentVariable("MAZE_DATA", dir);
		Reboot();
		return dir;
	}

	/// <summary>A new boot on the same data folder, as the game started again.</summary>
	public static void Reboot() {
		Log.Clear();
		Console.SetOut(new LogWriter());
		Runner.Out = Log.Add;
		Runner.Boot();
		Assert.True(Runner.Until(() => Immortal.CurrScreen == GameScreens.MainMenu && !Immortal.Main.IsLoadingLevel(), 10f));
		Runner.Frames(1f);
	}

	/// <summary>Typed actions, one a line, as the user gives them.</summary>
	public static void Do(params string[] lines) { foreach (var l in lines) Runner.Do(l); }

	public static string Look() => string.Join("\n", Runner.Look());

	sealed class LogWriter : StringWriter { public override void WriteLine(string value) => Log.Add(value); }
}
