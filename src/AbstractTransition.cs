using System;
using UnityEngine;

/// <summary>
/// A component that animates its object in or out. TweenIn and TweenOut run the subclass's
/// animation when the transition is meant for that direction; otherwise they complete at once.
/// The animation calls onStart(this) when it starts and onComplete(this) when it ends.
/// </summary>
public abstract class AbstractTransition : CachedMonoBehaviour, IReset
{
	[Flags]
	public enum TransitionType
	{
		In = 1 << 0,
		Out = 1 << 1,
	}

	/// <summary>
	/// The directions this transition plays in.
	/// </summary>
	public TransitionType type = TransitionType.In | TransitionType.Out;

	public bool shouldTweenIn
	{
		get { return (type & TransitionType.In) == TransitionType.In; }
	}

	public bool shouldTweenOut
	{
		get { return (type & TransitionType.Out) == TransitionType.Out; }
	}

	public void TweenIn(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null)
	{
		if (!shouldTweenIn)
		{
			if (onComplete != null)
			{
				onComplete(this);
			}
			return;
		}
		TweenInInternal(onStart, onComplete);
	}

	public void TweenOut(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null)
	{
		if (!shouldTweenOut)
		{
			if (onComplete != null)
			{
				onComplete(this);
			}
			return;
		}
		TweenOutInternal(onStart, onComplete);
	}

	protected abstract void TweenInInternal(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null);

	protected abstract void TweenOutInternal(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null);

	public virtual void DoReset()
	{
	}
}
