using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CatHotel.UI;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// Teaser game of the play room: the chosen teaser is held in front of the cat, and for each of
	/// a few tricks the player draws a stroke; a stroke that matches the trick's gesture makes the
	/// cat perform the trick with the teaser, any other stroke makes it fail. The cat's animation
	/// reports the end of each trick (TrickAnimationDone). Fun grows with the share of tricks done.
	/// </summary>
	[Serializable]
	public class MiniGamePlayTeaser : AbstractSubMiniGame<CatAgent>
	{
		/// <summary>
		/// A named stroke the recognizer compares drawn strokes with.
		/// </summary>
		[Serializable]
		public class GestureTemplate
		{
			public string name;
			public Vector2[] points = new Vector2[0];
		}

		[SerializeField]
		private TeaserTrick[] tricks = new TeaserTrick[0];

		[SerializeField]
		private GestureTemplate[] gestureTemplates = new GestureTemplate[0];

		[SerializeField]
		private int numberOfTricks = 3;

		/// <summary>
		/// Where the teaser is held, in front of the cat.
		/// </summary>
		[SerializeField]
		private float teaserDistance = 0.6f;

		/// <summary>
		/// Strokes shorter than this (screen pixels) are taps, not gestures, and are ignored.
		/// </summary>
		[SerializeField]
		private float minimumStrokeLength = 30.0f;

		[NonSerialized]
		private OneDollar recognizer;

		[NonSerialized]
		private GameObject teaserInstance;

		[NonSerialized]
		private TeaserTrick currentTrick;

		[NonSerialized]
		private List<Vector2> stroke = new List<Vector2>();

		private bool waitingForAnimation;
		private int tricksDone;
		private int tricksSucceeded;

		public override MiniGameType MiniGameType { get { return MiniGameType.PlayTeaser; } }
		public override CatToyType ToyType { get { return CatToyType.Teaser; } }

		/// <summary>
		/// All tricks this game can show; a trick set to All stands for the five it picks from.
		/// </summary>
		public TrickType PossibleTricks
		{
			get
			{
				TrickType result = TrickType.None;
				for (int i = 0; i < tricks.Length; i++)
				{
					if (tricks[i].TrickType == TrickType.All)
						result |= TrickType.Floor01 | TrickType.Floor02 | TrickType.Floor03 | TrickType.Air01 | TrickType.Air02;
					else
						result |= tricks[i].TrickType;
				}
				return result;
			}
		}

		public override void OnEnter(object context = null, Action onCompleted = null)
		{
			base.OnEnter(context);

			recognizer = new OneDollar();
			for (int i = 0; i < gestureTemplates.Length; i++)
			{
				recognizer.AddTemplate(gestureTemplates[i].name, gestureTemplates[i].points);
			}

			SpawnTeaser();

			if (onCompleted != null)
				onCompleted();
		}

		public override void OnExit(IMiniGame target = null)
		{
			CleanUp();
			base.OnExit(target);
		}

		public override void Cancel(Action<IMiniGame> onCanceled = null)
		{
			CleanUp();
			base.Cancel(onCanceled);
		}

		protected override IEnumerator StartSequence(Action onCompleted)
		{
			yield return null;

			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MiniGamePlayTeaser", null, MenuDeactivationType.Deactivate);

			if (onCompleted != null)
				onCompleted();
		}

		protected override void OnStart()
		{
			base.OnStart();

			tricksDone = 0;
			tricksSucceeded = 0;
			NextTrick();
		}

		/// <summary>
		/// Collects the stroke of the first finger; when it is lifted the stroke is recognized and
		/// the current trick performed or failed.
		/// </summary>
		public override void Update()
		{
			base.Update();

			if (currentTrick == null || !currentTrick.Enabled || waitingForAnimation || InputHelper.TouchCount == 0)
				return;

			Touch touch = InputHelper.Touches[0];
			switch (touch.phase)
			{
				case TouchPhase.Began:
					stroke.Clear();
					stroke.Add(touch.position);
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					stroke.Add(touch.position);
					break;
				case TouchPhase.Ended:
					stroke.Add(touch.position);
					OnStrokeEnded();
					break;
				case TouchPhase.Canceled:
					stroke.Clear();
					break;
			}
		}

		/// <summary>
		/// Animation event of the cat (CatAgent.OnTeaserAnimationFinished) at the end of a trick.
		/// </summary>
		public void TrickAnimationDone(bool succeeded)
		{
			if (!waitingForAnimation)
				return;

			waitingForAnimation = false;
			UIMenuSingleton<UIMiniGamePlayTeaser>.Instance.AnswerTrick(tricksDone, succeeded);
			if (succeeded)
				tricksSucceeded++;
			tricksDone++;

			currentTrick.Deactivate();
			currentTrick = null;
			NextTrick();
		}

		private void OnStrokeEnded()
		{
			float length = 0.0f;
			for (int i = 1; i < stroke.Count; i++)
				length += Vector2.Distance(stroke[i - 1], stroke[i]);

			if (length < minimumStrokeLength)
			{
				stroke.Clear();
				return;
			}

			OneDollar.NBestList result = recognizer.Recognize(stroke);
			stroke.Clear();

			waitingForAnimation = true;
			if (currentTrick.OnGesture(result))
				currentTrick.PerformTrick(null);
			else
				currentTrick.PerformFail(null);
		}

		private void NextTrick()
		{
			if (tricksDone >= numberOfTricks || tricks.Length == 0)
			{
				Finish();
				return;
			}

			currentTrick = tricks[UnityEngine.Random.Range(0, tricks.Length)];
			currentTrick.IsTutorialEnabled = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.TeaserGame;
			currentTrick.Activate(cachedTarget);
			UIMenuSingleton<UIMiniGamePlayTeaser>.Instance.ActivateTrick(tricksDone);
		}

		private void SpawnTeaser()
		{
			List<TeaserItem> items = MonoBehaviourSingleton<MiniGameItemManager>.Instance.TeaserItems;
			TeaserItem item = null;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].ItemType == ParentMiniGame.SelectedTeaserItem)
					item = items[i];
			}

			Animator teaserAnimator = null;
			if (item && item.ObjectPrefab)
			{
				Vector3 position = cachedTarget.cachedTransform.position + cachedTarget.cachedTransform.forward * teaserDistance;
				teaserInstance = GameObjectPool.Instantiate(item.ObjectPrefab, null, position);
				teaserAnimator = teaserInstance.GetComponentInChildren<Animator>();
			}

			for (int i = 0; i < tricks.Length; i++)
			{
				tricks[i].TeaserAnimator = teaserAnimator;
			}
		}

		private void CleanUp()
		{
			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGamePlayTeaser");
			if (currentTrick != null)
			{
				currentTrick.Deactivate();
				currentTrick = null;
			}
			waitingForAnimation = false;
			stroke.Clear();

			if (teaserInstance)
			{
				GameObjectPool.ReturnToPool(teaserInstance);
				teaserInstance = null;
			}
		}

		/// <summary>
		/// Shows the result and gives the cat its values: Fun scaled by the share of tricks done.
		/// </summary>
		private void Finish()
		{
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.TeaserGame)
				MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.SmasherGame;

			MiniGameCatPropertiesChange valueChanges = GetValueChanges();

			string title = Localizer.Get(dialogTitle.LocaID).Substitute("{MINIGAMETYPE}", MiniGameManager.GetLocalizedTargetTypeName(MiniGameType));
			string message = Localizer.Get(tricksSucceeded > 0 ? dialogFinishMessage.LocaID : dialogFailedMessage.LocaID);
			message = message.Substitute(new Dictionary<string, string> { { "{AMOUNT}", tricksSucceeded.ToString() }, { "{TARGETAMOUNT}", numberOfTricks.ToString() } });

			ParentMiniGame.PlaySubMiniGameFinishedSound(tricksSucceeded > 0);

			MonoBehaviourSingleton<UIMessageBox>.Instance.Show(title, message, false, false, () =>
			{
				float funValue = valueChanges.GetValue(CatPropertyType.Fun) * Mathf.Clamp01((float)tricksSucceeded / numberOfTricks);
				MiniGameCatPropertiesChange scaledChanges = valueChanges.Clone();
				scaledChanges.SetValue(CatPropertyType.Fun, (int)funValue);

				MiniGameCatPropertiesChange.ApplyValuesToCat(cachedTarget.Record, scaledChanges, true, FavoriteToyUsed, () =>
				{
					if (tricksSucceeded == numberOfTricks)
						MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PlayMinigame, 1, (int)MiniGameType.PlayTeaser, MiniGameType.PlayTeaser.ToString());

					Complete((IMiniGame miniGame) =>
					{
						OnExit(null);
					});
				});
			});
		}
	}
}
