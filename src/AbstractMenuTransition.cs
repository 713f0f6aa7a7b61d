using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the tween-driven menu transitions: remembers where the object started, builds the tween
/// config (ease and delay per direction) and waits for the tween before reporting completion.
/// </summary>
public abstract class AbstractMenuTransition : AbstractTransition
{
	/// <summary>
	/// Duration of the tween in seconds.
	/// </summary>
	public float time = 0.3f;

	/// <summary>
	/// Units per second; when above 0 the duration follows the distance to cover instead of time.
	/// </summary>
	[SerializeField]
	protected float speed;

	[SerializeField]
	protected GoEaseType easeTypeIn = GoEaseType.QuadOut;

	[SerializeField]
	protected GoEaseType easeTypeOut = GoEaseType.SineIn;

	[SerializeField]
	protected float delayIn;

	[SerializeField]
	protected float delayOut;

	protected GoTween currentTween;

	private bool awoken;

	protected Vector3 StartPosition { get; private set; }

	protected Vector3 StartLocalPosition { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		StartPosition = transform.position;
		StartLocalPosition = transform.localPosition;
		awoken = true;
	}

	/// <summary>
	/// The config for one direction; onStart(this) runs when the tween starts. Completion is
	/// reported by WaitForTweenCompletionOrDestruction.
	/// </summary>
	protected GoTweenConfig CreateConfig(TransitionType type, Action<AbstractTransition> onStart, Action<AbstractTransition> onComplete)
	{
		bool isIn = (type & TransitionType.In) == TransitionType.In;
		GoTweenConfig config = new GoTweenConfig()
			.setEaseType(isIn ? easeTypeIn : easeTypeOut)
			.setDelay(isIn ? delayIn : delayOut);
		if (onStart != null)
		{
			config.onStart(t => onStart(this));
		}
		return config;
	}

	/// <summary>
	/// Waits until the tween has completed or was destroyed, then calls onComplete(this).
	/// </summary>
	protected IEnumerator WaitForTweenCompletionOrDestruction(GoTween tween, Action<AbstractTransition> onComplete)
	{
		while (tween != null && tween.state != GoTweenState.Complete && tween.state != GoTweenState.Destroyed)
		{
			yield return null;
		}
		if (onComplete != null)
		{
			onComplete(this);
		}
	}

	/// <summary>
	/// Runs action once Awake has recorded the start positions.
	/// </summary>
	protected IEnumerator WaitForAwake(Action action)
	{
		while (!awoken)
		{
			yield return null;
		}
		action();
	}

	protected float GetTime(float distance)
	{
		if (speed > 0f)
		{
			return distance / speed;
		}
		return time;
	}
}
