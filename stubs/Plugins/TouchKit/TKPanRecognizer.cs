// Stand-in for the TK touch library: TKPanRecognizer, fingers dragged across the screen.
using System;
using UnityEngine;

/// <summary>
/// Fires gestureRecognizedEvent on each frame the followed fingers (up to maximumNumberOfTouches)
/// move, with the centre's movement since the last event, and gestureCompleteEvent when they lift.
/// </summary>
public class TKPanRecognizer : TKAbstractGestureRecognizer
{
	public event Action<TKPanRecognizer> gestureRecognizedEvent;
	public event Action<TKPanRecognizer> gestureCompleteEvent;

	public int maximumNumberOfTouches = 2;

	public Vector2 deltaTranslation { get; private set; }

	Vector2 location;

	public Vector2 touchLocation()
	{
		return location;
	}

	internal override void recognizeTouches(Touch[] touches)
	{
		int before = trackedTouches.Count;
		int lifted = updateTrackedTouches(touches, maximumNumberOfTouches);
		if (trackedTouches.Count == 0)
		{
			bool wasRecognized = state == TKGestureRecognizerState.RecognizedAndStillRecognizing;
			reset();
			if (wasRecognized && gestureCompleteEvent != null)
				gestureCompleteEvent(this);
			return;
		}

		Vector2 current = trackedCentroid();
		// When fingers join or leave, the centre jumps: start measuring again from there.
		if (lifted > 0 || trackedTouches.Count != before)
		{
			location = current;
			return;
		}
		deltaTranslation = current - location;
		location = current;
		if (deltaTranslation != Vector2.zero)
		{
			state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
			if (gestureRecognizedEvent != null)
				gestureRecognizedEvent(this);
		}
	}
}
