using System;
using System.Collections;
using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// A trick the player asks the cat for with a one-stroke gesture. Activate arms it for a cat;
	/// OnGesture tells whether a drawn stroke is this trick's gesture; PerformTrick / PerformFail run
	/// the subclass's animation routine and then report the result.
	/// </summary>
	[Serializable]
	public abstract class AbstractTrick : ITrick
	{
		[field: NonSerialized]
		public event Action<ITrick> OnSucceeded;

		[field: NonSerialized]
		public event Action<ITrick> OnFailed;

		[field: NonSerialized]
		public event Action<ITrick> OnActivated;

		[SerializeField]
		private SerializedSprite trickImage;

		/// <summary>
		/// Name of the stroke template that asks for this trick.
		/// </summary>
		[SerializeField]
		private string gestureName;

		/// <summary>
		/// The recognizer's score a stroke needs to count (1 = drawn exactly like the template).
		/// </summary>
		[SerializeField]
		private float minimumScore = 0.8f;

		/// <summary>
		/// The finger path shown in the tutorial, in UI space.
		/// </summary>
		[SerializeField]
		private Vector3[] tutorialPath = new Vector3[0];

		[NonSerialized]
		private Coroutine routine;

		public bool Enabled { get; private set; }

		public CatAgent Target { get; private set; }

		public SerializedSprite TrickImage
		{
			get { return trickImage; }
		}

		public bool IsTutorialEnabled { get; set; }

		public bool IsPaused { get; private set; }

		public void Activate(CatAgent catAgent)
		{
			Target = catAgent;
			Enabled = true;

			if (OnActivated != null)
				OnActivated(this);

			if (IsTutorialEnabled)
				ShowTutorial();
		}

		public void Deactivate()
		{
			Enabled = false;
			StopRoutine();
		}

		public void ShowTutorial()
		{
			if (tutorialPath.Length > 1)
				TutorialManager.ShowTutorialSwipe(tutorialPath, true);
		}

		public void PerformTrick(Action<ITrick> onCompleted)
		{
			Run(PerformTrickInternal(), onCompleted, OnSucceeded);
		}

		public void PerformFail(Action<ITrick> onCompleted)
		{
			Run(PerformFailInternal(), onCompleted, OnFailed);
		}

		public bool OnGesture(OneDollar.NBestList result)
		{
			if (!Enabled || IsPaused || result == null || result.Count == 0)
				return false;

			return result.Name == gestureName && result.Score >= minimumScore;
		}

		protected virtual IEnumerator PerformTrickInternal()
		{
			yield break;
		}

		protected virtual IEnumerator PerformFailInternal()
		{
			yield break;
		}

		private void Run(IEnumerator internalRoutine, Action<ITrick> onCompleted, Action<ITrick> resultEvent)
		{
			StopRoutine();
			TutorialManager.CancelTutorialAnimations();

			routine = Coroutine.Create(internalRoutine, true);
			routine.OnJobComplete += (bool wasKilled) => {
				if (wasKilled)
					return;

				routine = null;
				if (resultEvent != null)
					resultEvent(this);
				if (onCompleted != null)
					onCompleted(this);
			};
		}

		private void StopRoutine()
		{
			if (routine != null)
			{
				routine.KillCoroutine();
				routine = null;
			}
		}

		public bool Pause()
		{
			if (IsPaused)
				return false;

			IsPaused = true;
			if (routine != null)
				routine.Pause();
			return true;
		}

		public bool Continue()
		{
			if (!IsPaused)
				return false;

			IsPaused = false;
			if (routine != null)
				routine.Continue();
			return true;
		}

		public void DoReset()
		{
			Deactivate();
			Target = null;
			IsTutorialEnabled = false;
			IsPaused = false;
		}
	}
}
