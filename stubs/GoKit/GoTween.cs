// Stand-in for GoKit's GoTween: moves the named properties of one target from their values at the start to the
// config's values over `duration` seconds, along the ease curve, after the delay, for the given iterations
// (each iteration takes `duration`; PingPong runs every second iteration backwards, RestartFromBeginning
// starts each one again from the start values). onBegin runs when the delay is over, the completion handler
// after the last iteration. A tween made with `new` does nothing until it is played, added to Go or reached in a chain.
using System;
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	// May be changed after the tween is made.
	public GoEaseType easeType;

	private readonly object _target;
	private readonly float _duration;
	private readonly List<GoTweenProperty> _properties = new List<GoTweenProperty>();
	private readonly float _delay;
	private readonly int _iterations;
	private readonly GoLoopType _loopType;
	private readonly Action<AbstractGoTween> _onBegin;

	private bool _hasBegun = false;
	private float _delayElapsed = 0f;
	// Time since the start (delay excluded), over all iterations.
	private float _elapsed = 0f;

	// Copies everything from the config now: the game changes its configs after use.
	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		_target = target;
		_duration = duration;
		foreach (GoTweenProperty p in config.properties)
		{
			_properties.Add(p.Clone());
		}
		_delay = config.delay;
		_iterations = config.iterations;
		_loopType = config.loopType;
		_onBegin = config.onBeginHandler;
		easeType = config.easeType;
		id = config.id;
		updateType = config.updateType;
		onCompleteHandler = onComplete != null ? onComplete : config.onCompleteHandler;
	}

	internal override bool Advance(ref float dt)
	{
		if (!_hasBegun)
		{
			_delayElapsed += dt;
			if (_delayElapsed < _delay)
			{
				dt = 0f;
				return false;
			}
			dt = _delayElapsed - _delay;
			Begin();
			if (isDestroyed)
			{
				dt = 0f;
				return false;
			}
		}

		_elapsed += dt;
		if (_iterations >= 0 || _duration <= 0f)
		{
			float total = _duration <= 0f ? 0f : _duration * _iterations;
			if (_elapsed >= total)
			{
				dt = _elapsed - total;
				_elapsed = total;
				ApplyEnd();
				return true;
			}
		}
		else if (_elapsed >= 2f * _duration)
		{
			// Endless: keep the clock small (an even number of iterations is dropped, so PingPong keeps its direction).
			_elapsed %= 2f * _duration;
		}
		dt = 0f;

		int iteration = (int)(_elapsed / _duration);
		float t = (_elapsed - iteration * _duration) / _duration;
		if (_loopType == GoLoopType.PingPong && iteration % 2 == 1) t = 1f - t;
		ApplyAt(t);
		return false;
	}

	internal override void Reset()
	{
		base.Reset();
		_hasBegun = false;
		_delayElapsed = 0f;
		_elapsed = 0f;
	}

	internal override bool HasTarget(object target)
	{
		return _target != null && ReferenceEquals(_target, target);
	}

	// Reads the start values (relative ones add to them) and runs onBegin.
	private void Begin()
	{
		_hasBegun = true;
		if (_target != null)
		{
			foreach (GoTweenProperty p in _properties)
			{
				p.Begin(_target);
			}
		}
		if (_onBegin != null) _onBegin(this);
	}

	// Where the last iteration leaves the properties: at the end values, or back at the start after an even number
	// of PingPong iterations (or none at all).
	private void ApplyEnd()
	{
		bool endsForward = _iterations != 0 && (_loopType != GoLoopType.PingPong || _iterations < 0 || (_iterations - 1) % 2 == 0);
		ApplyAt(endsForward ? 1f : 0f);
	}

	private void ApplyAt(float t)
	{
		if (_target == null) return;
		float eased = GoEasing.Ease(easeType, t);
		foreach (GoTweenProperty p in _properties)
		{
			p.Apply(_target, eased);
		}
	}
}
