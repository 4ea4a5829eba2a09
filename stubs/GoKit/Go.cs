// Stand-in for GoKit's Go: holds the running tweens and chains and steps them every frame. It is a MonoBehaviour
// (one instance, made when the first tween is added) that the engine loop updates: tweens of the default update
// type advance by Time.deltaTime (so they stop while Time.timeScale is 0), TimeScaleIndependentUpdate ones by
// Time.unscaledDeltaTime. Everything is forgotten on EngineLoop.Reset.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	private static Go _instance = null;
	private static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	static Go()
	{
		EngineLoop.onReset += ClearAll;
	}

	// Makes a tween and starts it at once (it reads its start values on its first step).
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	// Starts stepping the tween, or resumes it where it was after removeTween or a kill; a finished one starts over.
	public static void addTween(AbstractGoTween tween)
	{
		if (_instance == null) _instance = new Go();
		if (tween.isComplete) tween.Reset();
		tween.isDestroyed = false;
		if (!tween.isInGo)
		{
			tween.isInGo = true;
			_tweens.Add(tween);
		}
	}

	// Stops stepping the tween without finishing it (no handler runs); addTween resumes it.
	public static void removeTween(AbstractGoTween tween)
	{
		if (!tween.isInGo) return;
		tween.isInGo = false;
		_tweens.Remove(tween);
	}

	// The tweens and chains Go holds whose id (set on the chain or by the config's setId) matches.
	public static List<AbstractGoTween> tweensWithId(int id)
	{
		return _tweens.FindAll(t => t.id == id);
	}

	// Destroys every tween of that target, and every chain with an element of that target; no handler runs.
	public static void killAllTweensWithTarget(object target)
	{
		foreach (AbstractGoTween tween in _tweens.ToArray())
		{
			if (tween.HasTarget(target)) tween.destroy();
		}
	}

	public static void killAllTweens()
	{
		foreach (AbstractGoTween tween in _tweens.ToArray())
		{
			tween.destroy();
		}
	}

	private static void ClearAll()
	{
		foreach (AbstractGoTween tween in _tweens)
		{
			tween.isInGo = false;
		}
		_tweens.Clear();
		_instance = null;
	}

	// Called by the engine loop each frame. Tweens added during this step start on the next one.
	private void Update()
	{
		if (this != _instance) return;
		foreach (AbstractGoTween tween in _tweens.ToArray())
		{
			if (!tween.isInGo || tween.isComplete) continue;
			float dt = tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
			dt += tween.pendingSeek;
			if (dt <= 0f) continue;
			tween.pendingSeek = 0f;
			if (tween.Advance(ref dt))
			{
				tween.isComplete = true;
				if (tween.autoRemoveOnComplete) removeTween(tween);
				tween.FireComplete();
			}
		}
	}
}
