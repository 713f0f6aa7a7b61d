// Stand-in for the TK touch library: TKSwipeRecognizer, a quick straight stroke of one finger.
using System;
using UnityEngine;

/// <summary>
/// Fires gestureRecognizedEvent once per stroke that covers minimumDistance pixels along one axis
/// within timeToSwipe seconds, never straying more than allowedVariance pixels across it.
/// </summary>
public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
	public event Action<TKSwipeRecognizer> gestureRecognizedEvent;

	public float timeToSwipe = 0.5f;

	public TKSwipeDirection completedSwipeDirection { get; private set; }

	readonly float minimumDistance;
	readonly float allowedVariance;
	Vector2 startPoint;
	float startTime;

	public TKSwipeRecognizer(float minimumDistance, float allowedVariance)
	{
		this.minimumDistance = minimumDistance;
		this.allowedVariance = allowedVariance;
	}

	internal override void recognizeTouches(Touch[] touches)
	{
		int before = trackedTouches.Count;
		updateTrackedTouches(touches, 1);
		if (trackedTouches.Count == 0)
		{
			state = TKGestureRecognizerState.Possible;
			return;
		}
		if (before == 0)
		{
			startPoint = trackedTouches[0].position;
			startTime = Time.time;
			state = TKGestureRecognizerState.Began;
			return;
		}
		// Once recognized or failed, the finger has to lift before the next swipe.
		if (state != TKGestureRecognizerState.Began)
			return;

		Vector2 delta = trackedTouches[0].position - startPoint;
		bool horizontal = Mathf.Abs(delta.x) >= Mathf.Abs(delta.y);
		float along = horizontal ? Mathf.Abs(delta.x) : Mathf.Abs(delta.y);
		float across = horizontal ? Mathf.Abs(delta.y) : Mathf.Abs(delta.x);
		if (Time.time - startTime > timeToSwipe || across > allowedVariance)
		{
			state = TKGestureRecognizerState.FailedOrEnded;
			return;
		}
		if (along >= minimumDistance)
		{
			if (horizontal)
				completedSwipeDirection = delta.x < 0 ? TKSwipeDirection.Left : TKSwipeDirection.Right;
			else
				completedSwipeDirection = delta.y > 0 ? TKSwipeDirection.Up : TKSwipeDirection.Down;
			state = TKGestureRecognizerState.Recognized;
			if (gestureRecognizedEvent != null)
				gestureRecognizedEvent(this);
		}
	}
}
