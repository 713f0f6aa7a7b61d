namespace CatHotel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using CatHotel.MiniGames;
	using CatHotel.UI;
	using UnityEngine;

	/// <summary>
	/// The scripted first-run tutorial. Holds the current step (the screens and mini games set the
	/// next one when the player has done what a step asks), saves it, and raises
	/// onTutorialStepChanged. Shows the highlight indicators on UI objects and drives the
	/// tutorial finger (taps and swipes at world objects projected into UI space).
	/// </summary>
	public class TutorialManager : MonoBehaviourSingleton<TutorialManager>
	{
		const string StepKey = "Tutorial.Step";

		/// <summary>
		/// The step a new game starts the tutorial with.
		/// </summary>
		[SerializeField]
		private TutorialStep firstStep = TutorialStep.Welcome;

		/// <summary>
		/// Credits the mentor gives in the care shop step to buy the first care set.
		/// </summary>
		[SerializeField]
		private int tutorialMoney = 500;

		/// <summary>
		/// The teaser the teaser shop step points at.
		/// </summary>
		[SerializeField]
		private TeaserItem tutorialTeaser;

		/// <summary>
		/// The carpet the decoration shop step points at.
		/// </summary>
		[SerializeField]
		private SerializableItem tutorialCarpet;

		[SerializeField]
		private GameObject smallIndicator;

		[SerializeField]
		private GameObject mediumIndicator;

		[SerializeField]
		private GameObject bigIndicator;

		private TutorialStep currentTutorialStep = TutorialStep.None;

		/// <summary>
		/// Indicator shown per highlighted object.
		/// </summary>
		private Dictionary<GameObject, GameObject> indicators = new Dictionary<GameObject, GameObject>();

		/// <summary>
		/// The running tap or swipe hint (it repeats the finger animation).
		/// </summary>
		private static Coroutine fingerRoutine;

		public event Action<TutorialStep> onTutorialStepChanged;

		public TutorialStep FirstStep
		{
			get { return firstStep; }
		}

		public int TutorialMoney
		{
			get { return tutorialMoney; }
		}

		public TeaserItem TutorialTeaser
		{
			get { return tutorialTeaser; }
		}

		public SerializableItem TutorialCarpet
		{
			get { return tutorialCarpet; }
		}

		/// <summary>
		/// Setting a step saves it and tells every listener, which then shows that step's hints.
		/// </summary>
		public TutorialStep CurrentTutorialStep
		{
			get { return currentTutorialStep; }
			set
			{
				currentTutorialStep = value;
				PlayerPrefsManager.SetInt(StepKey, (int)value);
				if (onTutorialStepChanged != null)
				{
					onTutorialStepChanged(value);
				}
			}
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			currentTutorialStep = (TutorialStep)PlayerPrefsManager.GetInt(StepKey, (int)TutorialStep.None);

			// The indicators are templates that are copied onto the highlighted objects.
			GameObject[] templates = { smallIndicator, mediumIndicator, bigIndicator };
			for (int i = 0; i < templates.Length; i++)
			{
				if (templates[i])
				{
					templates[i].SetActive(false);
				}
			}
		}

		/// <summary>
		/// Ends the tutorial at once: hints go away, the step becomes Finished, and the tutorial
		/// cat leaves the tutorial check-in for the normal game, checked in as a normal guest.
		/// </summary>
		public void SkipTutorial()
		{
			CancelTutorialAnimations();
			HideAllIndicators();
			CurrentTutorialStep = TutorialStep.Finished;

			MiniGameManager miniGameManager = MonoBehaviourSingleton<MiniGameManager>.Instance;
			if (miniGameManager != null && miniGameManager.CurrentMiniGame != null)
			{
				CatAgent cat = miniGameManager.CurrentMiniGame.GetTarget<CatAgent>();
				cat.CatBox.UpdateBlackBoard();
				cat.CatBox.UpdateAutomatics();
				cat.Record.CheckInComplete = true;
				miniGameManager.StartMiniGame(null, miniGameManager.CurrentMiniGame.Target);
			}
		}

		#region Indicators

		public void ShowIndicator(HighlightType type, bool highlightBackgroundObject, params GameObject[] targets)
		{
			for (int i = 0; i < targets.Length; i++)
			{
				GameObject target = targets[i];
				if (!target || indicators.ContainsKey(target))
				{
					continue;
				}
				GameObject prefab = GetIndicatorPrefab(type);
				if (!prefab)
				{
					continue;
				}
				// A background highlight sits on the object's parent, behind the object; otherwise
				// it is a child of the object and follows it.
				Transform parent = highlightBackgroundObject && target.transform.parent ? target.transform.parent : target.transform;
				GameObject indicator = GameObjectPool.Instantiate(prefab, parent, target.transform.position);
				indicator.SetActive(true);
				indicators[target] = indicator;
			}
		}

		/// <summary>
		/// Shows the indicators for duration seconds, then hides them and calls onComplete.
		/// </summary>
		public void ShowTimedIndicator(HighlightType type, bool highlightBackgroundObject, float duration, Action onComplete, params GameObject[] targets)
		{
			ShowIndicator(type, highlightBackgroundObject, targets);
			WaitAndExecute(duration, delegate
			{
				HideIndicators(targets);
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}

		public void HideIndicator(GameObject target)
		{
			GameObject indicator;
			if (target && indicators.TryGetValue(target, out indicator))
			{
				indicators.Remove(target);
				if (indicator)
				{
					GameObjectPool.ReturnToPool(indicator);
				}
			}
		}

		public void HideIndicators(params GameObject[] targets)
		{
			for (int i = 0; i < targets.Length; i++)
			{
				HideIndicator(targets[i]);
			}
		}

		/// <summary>
		/// Hides the indicators of objects that are no longer shown (inactive or destroyed).
		/// </summary>
		public void HideInactiveIndicators()
		{
			List<GameObject> targets = new List<GameObject>(indicators.Keys);
			for (int i = 0; i < targets.Count; i++)
			{
				GameObject target = targets[i];
				if (!target || !target.activeInHierarchy)
				{
					GameObject indicator = indicators[target];
					indicators.Remove(target);
					if (indicator)
					{
						GameObjectPool.ReturnToPool(indicator);
					}
				}
			}
		}

		private void HideAllIndicators()
		{
			foreach (GameObject indicator in indicators.Values)
			{
				if (indicator)
				{
					GameObjectPool.ReturnToPool(indicator);
				}
			}
			indicators.Clear();
		}

		private GameObject GetIndicatorPrefab(HighlightType type)
		{
			switch (type)
			{
				case HighlightType.Small:
					return smallIndicator;
				case HighlightType.Medium:
					return mediumIndicator;
				default:
					return bigIndicator;
			}
		}

		#endregion

		public void WaitAndExecute(float seconds, Action action)
		{
			Coroutine.Create(WaitAndExecuteRoutine(seconds, action), true);
		}

		private IEnumerator WaitAndExecuteRoutine(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			if (action != null)
			{
				action();
			}
		}

		#region Finger

		/// <summary>
		/// Clears the tutorial's hints from the screen: finger animations and indicators.
		/// </summary>
		public static void Reset()
		{
			CancelTutorialAnimations();
			if (instance != null)
			{
				instance.HideAllIndicators();
			}
		}

		/// <summary>
		/// Stops the tap or swipe hint and hides the finger.
		/// </summary>
		public static void CancelTutorialAnimations()
		{
			if (fingerRoutine != null)
			{
				fingerRoutine.KillCoroutine();
				fingerRoutine = null;
			}
			if (TutorialFinger.Instance != null)
			{
				TutorialFinger.Instance.KillAnimations();
			}
		}

		/// <summary>
		/// Taps the finger at a UI-space position, repeat times (-1: until cancelled), after delay
		/// seconds. Replaces a running hint.
		/// </summary>
		public static void ShowTutorialTap(Vector3 worldPosition, int repeat = -1, float delay = 0f)
		{
			CancelTutorialAnimations();
			if (TutorialFinger.Instance == null)
			{
				return;
			}
			fingerRoutine = Coroutine.Create(RepeatFinger(delay, repeat, onDone => TutorialFinger.Instance.ShowTap(worldPosition, false, onDone)), true);
		}

		/// <summary>
		/// Moves the finger along path (pressed when tapped) in time seconds, repeat times (-1:
		/// until cancelled), after delay seconds. Returns false while the finger is still busy
		/// with another animation, so callers retry.
		/// </summary>
		public static bool ShowTutorialSwipe(Vector3[] path, bool tapped, float time = 1f, int repeat = -1, float delay = 0f)
		{
			TutorialFinger finger = TutorialFinger.Instance;
			if (finger == null || finger.IsAnimating)
			{
				return false;
			}
			if (fingerRoutine != null)
			{
				fingerRoutine.KillCoroutine();
			}
			fingerRoutine = Coroutine.Create(RepeatFinger(delay, repeat, onDone => TutorialFinger.Instance.ShowSwipe(time, tapped, false, onDone, path)), true);
			return true;
		}

		private static IEnumerator RepeatFinger(float delay, int repeat, Func<Action, bool> show)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			for (int count = 0; repeat < 0 || count < repeat; count++)
			{
				bool done = false;
				if (TutorialFinger.Instance == null || !show(delegate { done = true; }))
				{
					break;
				}
				while (!done)
				{
					yield return null;
				}
			}
			fingerRoutine = null;
		}

		/// <summary>
		/// Maps a world object seen by worldCamera (default: the main camera) to the position in
		/// the UI camera's world space (default: the camera drawing the tutorial finger) at which
		/// it appears on screen.
		/// </summary>
		public static Vector3 TransformWorldObjectPosition(Transform node, Camera worldCamera = null, Camera uiCamera = null)
		{
			if (worldCamera == null)
			{
				worldCamera = Camera.main;
			}
			if (uiCamera == null)
			{
				int layer = TutorialFinger.Instance != null ? TutorialFinger.Instance.gameObject.layer : 0;
				uiCamera = NGUITools.FindCameraForLayer(layer);
			}
			Vector3 screenPosition = worldCamera.WorldToScreenPoint(node.position);
			screenPosition.z = 0f;
			Vector3 uiPosition = uiCamera.ScreenToWorldPoint(screenPosition);
			uiPosition.z = 0f;
			return uiPosition;
		}

		#endregion
	}
}
