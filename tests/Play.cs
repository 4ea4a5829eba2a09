using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, in a fresh save folder, and plays it through the host's own steps.
public static class Play
{
	public static string dataPath;

	public static GamePlay NewGame(bool keepSave = false)
	{
		if (!keepSave || dataPath == null)
		{
			dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		}
		GamePlay game = Host.Start();
		Host.Wait(6f);
		return game;
	}

	public static List<string> Texts() { return Host.Labels().Select(l => l.Key).ToList(); }

	public static bool Shows(string text) { return Texts().Any(t => t.Contains(text)); }

	public static void Tap(string text, float wait = 1.5f)
	{
		KeyValuePair<string, Vector2> label = Host.Labels().First(l => l.Key.Contains(text));
		Host.Tap(label.Value.x, label.Value.y);
		Host.Wait(wait);
	}
}
