// The start: does the engine's part for the game in src/ and no more. It creates the GamePlay behaviour as Unity's scene
// would, steps frames at 60 per second through the engine stand-in (UnityEngine.EngineLoop), feeds taps, drags, the back
// key and app pause/focus from its arguments, and prints what is on screen: drawing is a stand-in, so each visible
// label's text and position is the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1f / 60f;

	// Starts the game as the engine does: the behaviour is created, then its Start runs on the first frame.
	public static GamePlay Start()
	{
		EngineLoop.Reset();
		GamePlay game = new GamePlay();
		EngineLoop.Step(FrameTime);
		return game;
	}

	public static void Wait(float seconds)
	{
		int frames = (int)Math.Round(seconds / FrameTime);
		for (int i = 0; i < frames && !EngineLoop.quitRequested; i++) EngineLoop.Step(FrameTime);
	}

	// Screen points (centred, y up, as `screen` prints them) to the pixels a touch carries.
	static Vector2 ToPixels(float x, float y)
	{
		return new Vector2(x * Futile.displayScale + Screen.width * 0.5f, y * Futile.displayScale + Screen.height * 0.5f);
	}

	static void Touch(float x, float y, TouchPhase phase)
	{
		EngineLoop.QueueTouch(0, ToPixels(x, y), phase);
		EngineLoop.Step(FrameTime);
	}

	public static void Tap(float x, float y)
	{
		Touch(x, y, TouchPhase.Began);
		Touch(x, y, TouchPhase.Ended);
	}

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		const int moves = 10;
		Touch(x1, y1, TouchPhase.Began);
		for (int i = 1; i <= moves; i++) Touch(x1 + (x2 - x1) * i / moves, y1 + (y2 - y1) * i / moves, TouchPhase.Moved);
		Touch(x2, y2, TouchPhase.Ended);
	}

	// The Android back key, down for one frame.
	public static void Back()
	{
		EngineLoop.QueueKey(KeyCode.Escape);
		EngineLoop.Step(FrameTime);
	}

	// The messages Android's Unity player sends when the app leaves and comes back.
	public static void Background()
	{
		EngineLoop.SendMessage("OnApplicationFocus", false);
		EngineLoop.SendMessage("OnApplicationPause", true);
	}

	public static void Foreground()
	{
		EngineLoop.SendMessage("OnApplicationPause", false);
		EngineLoop.SendMessage("OnApplicationFocus", true);
	}

	// Every visible label on screen, stage by stage in draw order: text and position in screen points.
	public static List<KeyValuePair<string, Vector2>> Labels()
	{
		List<KeyValuePair<string, Vector2>> labels = new List<KeyValuePair<string, Vector2>>();
		foreach (FStage stage in Futile.stages) AddLabels(stage, labels);
		return labels;
	}

	static void AddLabels(FNode node, List<KeyValuePair<string, Vector2>> labels)
	{
		if (!node.isVisible || node.alpha <= 0f || node.scaleX == 0f || node.scaleY == 0f) return;
		FLabel label = node as FLabel;
		if (label != null)
		{
			Vector2 pos = node.LocalToGlobal(Vector2.zero);
			if (label.text.Trim().Length > 0 && Math.Abs(pos.x) <= Futile.screen.halfWidth && Math.Abs(pos.y) <= Futile.screen.halfHeight)
				labels.Add(new KeyValuePair<string, Vector2>(label.text, pos));
		}
		FContainer container = node as FContainer;
		if (container != null)
			foreach (FNode child in container.GetAllChildren()) AddLabels(child, labels);
	}

	public static void PrintScreen()
	{
		Console.WriteLine("--- screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s ---");
		foreach (KeyValuePair<string, Vector2> l in Labels())
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,7:0} {1,7:0}  {2}", l.Value.x, l.Value.y, l.Key.Replace("\n", " / ")));
	}

	static float Arg(string[] args, int i) { return float.Parse(args[i], CultureInfo.InvariantCulture); }

	// Steps: wait S | tap X Y | drag X1 Y1 X2 Y2 | back | background | foreground | screen
	static int Main(string[] args)
	{
		try
		{
			Start();
			for (int i = 0; i < args.Length && !EngineLoop.quitRequested; i++)
			{
				switch (args[i])
				{
					case "wait": Wait(Arg(args, ++i)); break;
					case "tap": Tap(Arg(args, i + 1), Arg(args, i + 2)); i += 2; break;
					case "drag": Drag(Arg(args, i + 1), Arg(args, i + 2), Arg(args, i + 3), Arg(args, i + 4)); i += 4; break;
					case "back": Back(); break;
					case "background": Background(); break;
					case "foreground": Foreground(); break;
					case "screen": PrintScreen(); break;
					default: Console.Error.WriteLine("unknown step: " + args[i]); return 2;
				}
			}
			if (EngineLoop.quitRequested) Console.WriteLine("The game quit.");
			return 0;
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e);
			return 1;
		}
	}
}
