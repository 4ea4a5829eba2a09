// Stand-in for GoKit's GoTweenConfig: the recipe for a tween (which properties go where, delay, ease, iterations and
// loop type, id, update type, begin/complete handlers). Every method returns the config so calls chain.
// Configs are kept and changed after use by the game, so a tween copies what it needs when it is made.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal float delay = 0f;
	// -1 repeats forever.
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
	internal int id = 0;
	internal GoUpdateType updateType = GoUpdateType.Update;
	internal Action<AbstractGoTween> onBeginHandler = null;
	internal Action<AbstractGoTween> onCompleteHandler = null;

	public GoEaseType easeType = GoEaseType.Linear;

	public GoTweenConfig()
	{
	}

	// A property named again replaces the earlier entry.
	private GoTweenConfig AddProperty(string propertyName, object endValue, bool isRelative)
	{
		properties.RemoveAll(p => p.name == propertyName);
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return AddProperty(propertyName, endValue, isRelative);
	}

	public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue)
	{
		return AddProperty(propertyName, endValue, false);
	}

	public GoTweenConfig fPositionX(float endValue, bool isRelative = false)
	{
		return AddProperty("x", endValue, isRelative);
	}

	public GoTweenConfig fPositionY(float endValue, bool isRelative = false)
	{
		return AddProperty("y", endValue, isRelative);
	}

	public GoTweenConfig fScale(float endValue, bool isRelative = false)
	{
		return AddProperty("scale", endValue, isRelative);
	}

	public GoTweenConfig fScaleX(float endValue, bool isRelative = false)
	{
		return AddProperty("scaleX", endValue, isRelative);
	}

	public GoTweenConfig fScaleY(float endValue, bool isRelative = false)
	{
		return AddProperty("scaleY", endValue, isRelative);
	}

	public GoTweenConfig fRotation(float endValue, bool isRelative = false)
	{
		return AddProperty("rotation", endValue, isRelative);
	}

	public GoTweenConfig fAlpha(float endValue, bool isRelative = false)
	{
		return AddProperty("alpha", endValue, isRelative);
	}

	// FSprite's horizontal skew.
	public GoTweenConfig fSimpleSkewX(float endValue, bool isRelative = false)
	{
		return AddProperty("simpleSkewX", endValue, isRelative);
	}

	// FLabel.color.
	public GoTweenConfig fLabelColor(Color endValue, bool isRelative = false)
	{
		return AddProperty("color", endValue, isRelative);
	}

	// FSprite.color.
	public GoTweenConfig fSpriteColor(Color endValue, bool isRelative = false)
	{
		return AddProperty("color", endValue, isRelative);
	}

	// Seconds to wait before the tween starts (once, not before each iteration).
	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType type)
	{
		easeType = type;
		return this;
	}

	// Each iteration lasts the tween's duration; -1 (any negative count) repeats forever.
	public GoTweenConfig setIterations(int count)
	{
		iterations = count;
		return this;
	}

	public GoTweenConfig setIterations(int count, GoLoopType type)
	{
		iterations = count;
		loopType = type;
		return this;
	}

	// Replaces any earlier handler, so a config reused with a new handler does not run the old one too.
	public GoTweenConfig onComplete(Action<AbstractGoTween> handler)
	{
		onCompleteHandler = handler;
		return this;
	}

	public GoTweenConfig onBegin(Action<AbstractGoTween> handler)
	{
		onBeginHandler = handler;
		return this;
	}

	public GoTweenConfig setId(int tweenId)
	{
		id = tweenId;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType type)
	{
		updateType = type;
		return this;
	}
}
