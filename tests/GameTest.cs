using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from the engine's reset, with its own save folder, and runs scenes through the example's builders.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		Host.Output = null;
		Host.Scenes = Scenes.Builder;
		Host.PersistentDataPath = saveFolder;
		UnityEngine.Random.seed = 1;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
	}

	protected static GameController Game => GameController.Instance;

	/// <summary>Runs the example's commands.</summary>
	protected static void Run(params string[] commands)
	{
		foreach (var command in commands) Program.Run(command);
	}

	protected static void Load(string scene, params string[] commands)
	{
		Host.Load(scene);
		Run(commands);
	}

	protected static GameObject Find(string name) => Program.Find(name);
	protected static T Find<T>(string name) => Program.Find(name).GetComponent<T>();
	protected static bool Printed(string text) => Host.Lines.Any(l => l != null && l.Contains(text));
	protected static int Count(string text) => Host.Lines.Count(l => l != null && l.Contains(text));

	/// <summary>Starts the game anew on the same save folder, as a new run of the program would.</summary>
	protected static void Restart()
	{
		Host.Reset();
		Host.Output = null;
	}
}
