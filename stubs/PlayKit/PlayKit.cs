// Stand-in for PlayKit, the Google Play Games wrapper: no sign-in service here. Init signs in and reports it on a later
// frame by a message to the game's behaviour (signInToGPSucceeded), as the native plug-in does. Scores and achievements
// are kept in memory while signed in and ignored otherwise; the leaderboard and achievement screens print a line.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayKit
{
	public static bool Authenticated { get; private set; }
	public static readonly HashSet<string> achievements = new HashSet<string>();
	public static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

	static PlayKit()
	{
		EngineLoop.onReset += () => { Authenticated = false; achievements.Clear(); bestScores.Clear(); };
	}

	public static void Init(bool silent)
	{
		Later.Run(0.5f, () =>
		{
			Authenticated = true;
			EngineLoop.SendMessage("signInToGPSucceeded");
		});
	}

	public static void SignOut() { Authenticated = false; }

	public static void SubmitAchievement(string id)
	{
		if (Authenticated) achievements.Add(id);
	}

	public static void PostScore(int score, Enum mode, bool finishedRun)
	{
		if (!Authenticated) return;
		string board = mode + (finishedRun ? "/finished" : "/all");
		int best;
		if (!bestScores.TryGetValue(board, out best) || score > best) bestScores[board] = score;
	}

	public static void ShowLeaderboard() { Console.WriteLine("PlayKit: leaderboards (" + bestScores.Count + " boards)"); }

	public static void ShowAchievements() { Console.WriteLine("PlayKit: achievements (" + achievements.Count + " unlocked)"); }
}
