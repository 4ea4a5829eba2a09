// Stand-in for GoKit's AbstractGoTween: what a single tween and a chain have in common (id, auto-removal, play,
// destroy, completion handler). Go steps the ones it holds each frame; a chain steps its own elements.
using System;

public abstract class AbstractGoTween
{
	// Found again by Go.tweensWithId.
	public int id = 0;
	// Go drops the tween from its list when it completes (otherwise it stays there, finished, until played again).
	public bool autoRemoveOnComplete = true;

	internal GoUpdateType updateType = GoUpdateType.Update;
	internal Action<AbstractGoTween> onCompleteHandler = null;
	internal bool isInGo = false;
	internal bool isComplete = false;
	internal bool isDestroyed = false;
	// Time to skip on the next step (goToAndPlay).
	internal float pendingSeek = 0f;

	// Starts (or resumes) the tween under Go; a finished one starts again from the beginning.
	public void play()
	{
		Go.addTween(this);
	}

	// Starts from the given time (0 = the beginning).
	public void goToAndPlay(float time)
	{
		Reset();
		pendingSeek = time > 0f ? time : 0f;
		Go.addTween(this);
	}

	// Stops the tween for good: it is taken out of Go and no handler runs.
	public void destroy()
	{
		isDestroyed = true;
		Go.removeTween(this);
	}

	// Replaces the completion handler (for a GoTween, also the one its config gave it).
	public void setOnCompleteHandler(Action<AbstractGoTween> handler)
	{
		onCompleteHandler = handler;
	}

	// Moves the tween on by dt seconds. Returns true once it has finished; dt is then the time left over after the
	// end (for the next element of a chain), otherwise 0.
	internal abstract bool Advance(ref float dt);

	// Back to before the start: the next step waits out the delay again and reads fresh start values.
	internal virtual void Reset()
	{
		isComplete = false;
		pendingSeek = 0f;
	}

	// True when this tween, or an element of this chain, animates the given object.
	internal abstract bool HasTarget(object target);

	internal void FireComplete()
	{
		if (onCompleteHandler != null) onCompleteHandler(this);
	}
}
