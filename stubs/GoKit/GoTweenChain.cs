// Stand-in for GoKit's GoTweenChain: plays its elements (tweens, delays, chains) one after another. Each element
// starts when the one before ends (reading its start values then), its own completion handler runs when it ends,
// and the chain's handler runs after the last. Appending a tween hands it to the chain (Go stops stepping it).
using System;
using System.Collections.Generic;

public class GoTweenChain : AbstractGoTween
{
	private readonly List<AbstractGoTween> _elements = new List<AbstractGoTween>();
	private int _current = 0;

	public GoTweenChain()
	{
	}

	public GoTweenChain append(AbstractGoTween tween)
	{
		Go.removeTween(tween);
		_elements.Add(tween);
		return this;
	}

	// A pause: an empty tween with no target.
	public GoTweenChain appendDelay(float seconds)
	{
		_elements.Add(new GoTween(null, seconds, new GoTweenConfig()));
		return this;
	}

	internal override bool Advance(ref float dt)
	{
		while (_current < _elements.Count)
		{
			AbstractGoTween element = _elements[_current];
			if (!element.Advance(ref dt)) return false;
			element.isComplete = true;
			_current++;
			element.FireComplete();
			// The handler may have killed this chain.
			if (isDestroyed)
			{
				dt = 0f;
				return false;
			}
		}
		return true;
	}

	internal override void Reset()
	{
		base.Reset();
		_current = 0;
		foreach (AbstractGoTween element in _elements)
		{
			element.Reset();
		}
	}

	internal override bool HasTarget(object target)
	{
		foreach (AbstractGoTween element in _elements)
		{
			if (element.HasTarget(target)) return true;
		}
		return false;
	}
}
