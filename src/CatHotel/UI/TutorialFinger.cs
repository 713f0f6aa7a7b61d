namespace CatHotel.UI
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Simple animation handler for easier animation set-up and transition.
	/// </summary>
	public class TutorialFinger : MonoBehaviourSingleton<TutorialFinger>
	{
		/// <summary>
		/// This object will be animated.
		/// </summary>
		[SerializeField]
		private GameObject finger;

		Coroutine animationRoutine;

		/// <summary>
		/// Cleared only when a routine ends normally; KillAnimations clears it when a routine is
		/// killed.
		/// </summary>
		public bool IsAnimating { get { return animationRoutine != null; } }

		[SerializeField]
		float tapTime = .5f;

		protected override void OnAwake()
		{
			base.OnAwake();
			NGUITools.SetActive(finger, false);
		}

		public void KillAnimations()
		{
			if (animationRoutine != null)
			{
				animationRoutine.KillCoroutine();
				animationRoutine = null;
			}
			// A swipe's tween runs on its own; it is stopped so it cannot move the next animation's finger.
			Go.killAllTweensWithTarget(finger.transform);
			NGUITools.SetActive(finger, false);
		}

		/// <summary>
		/// Animate the finger along the given path.
		/// Will show the finger by calling SetActive.
		/// </summary>
		/// <param name="time">Animation time.</param>
		/// <param name="tapped">Show the finger pressed while moving.</param>
		/// <param name="stayOnScreen">Keep the finger visible after the animation.</param>
		/// <param name="onComplete">Called when the animation has finished.</param>
		/// <param name="path">Points of the path.</param>
		public bool ShowSwipe(float time = 1f, bool tapped = false, bool stayOnScreen = false, Action onComplete = null, params Vector3[] path)
		{
			if (!IsAnimating)
			{
				// The spline is built from the given points; the nodes are used below for the
				// start and end positions.
				var spline = new GoSpline(path, true);
				animationRoutine = Coroutine.Create(AnimateSwipe(time, tapped, stayOnScreen, spline, onComplete), true);
				animationRoutine.OnJobComplete += (wasKilled) =>
				{
					if (!wasKilled)
						animationRoutine = null;
				};
				return true;
			}
			// A new animation is refused while one runs; callers get false and must kill the
			// current one first.
			return false;
		}

		IEnumerator AnimateSwipe(float time, bool tapped, bool stayOnScreen, GoSpline spline, Action onComplete = null)
		{
			finger.transform.position = spline.nodes[0];
			NGUITools.SetActive(finger, true);
			var fingerSpriteSheet = finger.GetComponentInChildren<UIAnimatedSpriteSheet>();
			fingerSpriteSheet.SetFrame(0);

			yield return new WaitForSeconds(tapTime);
			fingerSpriteSheet.SetFrame(tapped ? 1 : 0);
			// Without a tap the extra wait is one frame instead of tapTime.
			yield return tapped ? new WaitForSeconds(tapTime) : null;

			bool tweening = true;
			Go.to(finger.transform, time,
				new GoTweenConfig().positionPath(spline, false).onComplete(t => tweening = false)
			);
			while (tweening)
				yield return null;
			// Snaps to the last node so the finger ends exactly on the end of the path when the
			// tween completes.
			finger.transform.position = spline.nodes[spline.nodes.Count - 1];

			yield return tapped ? new WaitForSeconds(tapTime) : null;
			fingerSpriteSheet.SetFrame(0);
			yield return new WaitForSeconds(tapTime);

			// Hidden again unless stayOnScreen was set.
			NGUITools.SetActive(finger, stayOnScreen);
			if (onComplete != null)
				onComplete();
		}

		/// <summary>
		/// Show the finger object at the specified target position.
		/// </summary>
		/// <param name="stayOnScreen">Keep the finger visible after the animation.</param>
		/// <param name="onComplete">Called when the animation has finished.</param>
		public bool ShowTap(Vector3 worldPosition, bool stayOnScreen = false, Action onComplete = null)
		{
			if (!IsAnimating)
			{
				animationRoutine = Coroutine.Create(AnimateTap(worldPosition, stayOnScreen, onComplete), true);
				animationRoutine.OnJobComplete += (wasKilled) =>
				{
					if (!wasKilled)
						animationRoutine = null;
				};
				return true;
			}
			return false;
		}

		IEnumerator AnimateTap(Vector3 worldPosition, bool stayOnScreen, Action onComplete)
		{
			finger.transform.position = worldPosition;
			NGUITools.SetActive(finger, true);
			var fingerSpriteSheet = finger.GetComponentInChildren<UIAnimatedSpriteSheet>();
			fingerSpriteSheet.SetFrame(0);

			// One tap lasts three tapTime steps, e.g. 1.5 s at the default of 0.5 s: up, pressed,
			// up.
			yield return new WaitForSeconds(tapTime);
			fingerSpriteSheet.SetFrame(1);
			yield return new WaitForSeconds(tapTime);
			fingerSpriteSheet.SetFrame(0);
			yield return new WaitForSeconds(tapTime);

			NGUITools.SetActive(finger, stayOnScreen);
			if (onComplete != null)
				onComplete();
		}
	}
}
