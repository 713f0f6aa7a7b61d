/*
 * Moves a transform between its recorded start position and that position plus offset, in local or
 * world space, using Go tweens. Without invert, tween-in starts at start+offset and ends at start,
 * and tween-out heads to start+offset. With invert, tween-in runs from start to start+offset and
 * tween-out returns to start. Awake and OnEnable snap non-inverted In transitions to their offset
 * start.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/UI/Transition/Transition: Move")]
public class UIMenuTweenTransitionMoveIn : AbstractMenuTransition
{
	public bool invert = false;
	public Vector3 offset = Vector3.zero;
	public bool islocal = true;

	protected override void Awake()
	{
		base.Awake();

		// type is a flag set, so this test holds for any value that includes In.
		if ((this.type & AbstractTransition.TransitionType.In) == AbstractTransition.TransitionType.In && !invert)
		{
			this.MoveToStartPositionAndRetrieveEndPosition();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if ((this.type & AbstractTransition.TransitionType.In) == AbstractTransition.TransitionType.In && !invert)
		{
			this.MoveToStartPositionAndRetrieveEndPosition();
		}
	}

	Vector3 MoveToStartPositionAndRetrieveEndPosition()
	{
		// The world-space end, replaced below when islocal. Example with offset (0,-200,0) and
		// invert false: the object is placed 200 below its start, and the end is the start.
		Vector3 endPosition = StartPosition + (invert ? offset : Vector3.zero);

		if (islocal)
		{
			transform.localPosition = StartLocalPosition + (!invert ? offset : Vector3.zero);
			endPosition = StartLocalPosition + (invert ? offset : Vector3.zero);
		}
		else
		{
			transform.position = StartPosition + (!invert ? offset : Vector3.zero);
		}

		return endPosition;
	}
	
	protected override void TweenInInternal(System.Action<AbstractTransition> onStart = null, System.Action<AbstractTransition> onComplete = null)
	{
		// Deferred through WaitForAwake. The position is snapped to the tween start each time, so
		// a tween-in always replays from its start.
		Coroutine.Create(WaitForAwake(delegate { 
			Vector3 endPosition = this.MoveToStartPositionAndRetrieveEndPosition();

			// create a config
			GoTweenConfig config = CreateConfig(AbstractTransition.TransitionType.In, onStart, onComplete);

			if (islocal)
			{
				config.localPosition(endPosition);
			}
			else
			{
				config.position(endPosition);
			}



			// An existing tween is destroyed first, so two tweens never drive the transform at
			// once.
			if (this.currentTween != null)
			{
				this.currentTween.destroy();
				this.currentTween = null;
			}

			// Measured after the snap above, so the duration reflects the full travel distance.
			float time = GetTime(Vector3.Distance(islocal ? transform.localPosition : transform.position, endPosition));

			// create the tween and store it so we can start/stop it later
			this.currentTween = Go.to(this.transform, time, config);

			// start a Coroutine that will wait for the tween to finish
			Coroutine.Create(WaitForTweenCompletionOrDestruction(this.currentTween, onComplete), true);
		}), true);
	}


	protected override void TweenOutInternal(System.Action<AbstractTransition> onStart = null, System.Action<AbstractTransition> onComplete = null)
	{
		Coroutine.Create(WaitForAwake(delegate { 
			// Unlike tween-in, nothing snaps the transform here. The move starts wherever it
			// currently is.
			Vector3 endPosition = StartPosition + (!invert ? offset : Vector3.zero);

			if (islocal)
			{
				endPosition = StartLocalPosition + (!invert ? offset : Vector3.zero);
			}
			
			// create a config
			GoTweenConfig config = CreateConfig(AbstractTransition.TransitionType.Out, onStart, onComplete);

			if (islocal)
			{
				config.localPosition(endPosition);
			}
			else
			{
				config.position(endPosition);
			}


			if (this.currentTween != null)
			{
				this.currentTween.destroy();
				this.currentTween = null;
			}

			// After an interrupted tween-in, this distance is shorter, and GetTime receives that
			// shorter value.
			float time = GetTime(Vector3.Distance(islocal ? transform.localPosition : transform.position, endPosition));

			// create the tween and store it so we can start/stop it later
			this.currentTween = Go.to(this.transform, time, config);

			// start a Coroutine that will wait for the tween to finish
			Coroutine.Create(WaitForTweenCompletionOrDestruction(this.currentTween, onComplete), true);
		}), true);
	}
}
