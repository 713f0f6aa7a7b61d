// Stand-in for the Go tween library: AbstractGoTween and GoTween.
using UnityEngine;

public abstract class AbstractGoTween
{
	public GoTweenState state { get; protected set; }

	public float duration { get; protected set; }

	/// <summary>
	/// Stops the tween where it is; it leaves the running set and never completes.
	/// </summary>
	public virtual void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}
}

/// <summary>
/// Animates its properties on one target: waits for the delay, reads the start values, calls
/// onStart, then moves the values with the ease each frame and calls onComplete once at the end.
/// </summary>
public class GoTween : AbstractGoTween
{
	public object target { get; private set; }

	readonly GoTweenConfig config;
	readonly bool isFrom;
	float elapsed;
	bool started;

	internal GoTween(object target, float duration, GoTweenConfig config, bool isFrom)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		this.isFrom = isFrom;
		state = GoTweenState.Running;
	}

	internal void update(float deltaTime)
	{
		if (state != GoTweenState.Running)
			return;
		// An engine object that was destroyed takes its tweens with it.
		var engineObject = target as Object;
		if (!ReferenceEquals(engineObject, null) && engineObject == null)
		{
			destroy();
			return;
		}

		elapsed += deltaTime;
		if (elapsed < config.delay)
			return;
		if (!started)
		{
			started = true;
			foreach (var property in config.tweenProperties)
				property.Prepare(target, isFrom);
			if (config.onStartHandler != null)
				config.onStartHandler(this);
			if (state != GoTweenState.Running)
				return;
		}

		float t = duration > 0f ? Mathf.Clamp01((elapsed - config.delay) / duration) : 1f;
		bool finished = t >= 1f;
		float eased = GoEase.Evaluate(config.easeType, t);
		foreach (var property in config.tweenProperties)
			property.Apply(target, eased, finished);

		if (finished)
		{
			state = GoTweenState.Complete;
			Go.removeTween(this);
			if (config.onCompleteHandler != null)
				config.onCompleteHandler(this);
		}
	}
}
