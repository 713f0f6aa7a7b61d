// Stand-in for the TK touch library: the common base of the gesture recognizers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TouchKit hands every enabled recognizer the frame's touches. A recognizer follows the fingers
/// that began while it had room for them (and inside boundaryFrame when one is set).
/// </summary>
public abstract class TKAbstractGestureRecognizer
{
	public bool enabled = true;

	public TKRect? boundaryFrame;

	public TKGestureRecognizerState state { get; protected set; }

	protected List<Touch> trackedTouches = new List<Touch>();

	internal abstract void recognizeTouches(Touch[] touches);

	/// <summary>
	/// Forgets the followed fingers; only fingers that touch down afterwards are followed.
	/// </summary>
	public virtual void reset()
	{
		state = TKGestureRecognizerState.Possible;
		trackedTouches.Clear();
	}

	/// <summary>
	/// Brings the followed fingers up to date and starts following new ones up to maximum.
	/// Returns how many followed fingers lifted this frame.
	/// </summary>
	protected int updateTrackedTouches(Touch[] touches, int maximum)
	{
		int lifted = 0;
		for (int i = trackedTouches.Count - 1; i >= 0; i--)
		{
			int index = System.Array.FindIndex(touches, t => t.fingerId == trackedTouches[i].fingerId);
			if (index < 0 || touches[index].phase == TouchPhase.Ended || touches[index].phase == TouchPhase.Canceled)
			{
				trackedTouches.RemoveAt(i);
				lifted++;
			}
			else
			{
				trackedTouches[i] = touches[index];
			}
		}
		foreach (var touch in touches)
		{
			if (touch.phase == TouchPhase.Began && trackedTouches.Count < maximum && !isTracked(touch.fingerId)
				&& (!boundaryFrame.HasValue || boundaryFrame.Value.contains(touch.position)))
			{
				trackedTouches.Add(touch);
			}
		}
		return lifted;
	}

	bool isTracked(int fingerId)
	{
		return trackedTouches.Exists(t => t.fingerId == fingerId);
	}

	protected Vector2 trackedCentroid()
	{
		Vector2 sum = Vector2.zero;
		foreach (var touch in trackedTouches)
			sum += touch.position;
		return sum / trackedTouches.Count;
	}
}
