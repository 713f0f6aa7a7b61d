// Stand-in for the TK touch library: TKPinchRecognizer, two fingers spreading or closing.
using System;
using UnityEngine;

/// <summary>
/// With two fingers down, fires gestureRecognizedEvent whenever their distance changes, with
/// deltaScale the change since the last event measured against the distance they started at,
/// and gestureCompleteEvent when one of them lifts.
/// </summary>
public class TKPinchRecognizer : TKAbstractGestureRecognizer
{
	public event Action<TKPinchRecognizer> gestureRecognizedEvent;
	public event Action<TKPinchRecognizer> gestureCompleteEvent;

	public float deltaScale { get; private set; }

	float initialDistance;
	float previousDistance;

	internal override void recognizeTouches(Touch[] touches)
	{
		int before = trackedTouches.Count;
		updateTrackedTouches(touches, 2);
		if (trackedTouches.Count < 2)
		{
			if (state == TKGestureRecognizerState.RecognizedAndStillRecognizing)
			{
				state = TKGestureRecognizerState.Possible;
				if (gestureCompleteEvent != null)
					gestureCompleteEvent(this);
			}
			return;
		}

		float distance = Vector2.Distance(trackedTouches[0].position, trackedTouches[1].position);
		if (before < 2)
		{
			initialDistance = previousDistance = distance;
			return;
		}
		if (distance != previousDistance)
		{
			deltaScale = (distance - previousDistance) / initialDistance;
			previousDistance = distance;
			state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
			if (gestureRecognizedEvent != null)
				gestureRecognizedEvent(this);
		}
	}
}
