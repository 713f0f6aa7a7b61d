/*
 * Displays one global quest. Show stores the quest record and state and resets the tutorial gate.
 * UpdateData sets the headline by state, builds the reward line and creates one pooled row per
 * target, and once opening completes a tutorial chain may run depending on the current tutorial
 * step. Rows are cloned from an inactive template under the grid, and ClearTargets returns the
 * clones before rows are rebuilt. The tutorialFinished flag links the parts: the default action
 * advances the tutorial step and calls the base action only after a tutorial chain, or the
 * non-tutorial path, has set it.
 */
using System;
using System.Collections.Generic;
using elbeRo.Localization;
using UnityEngine;

namespace CatHotel.UI
{
	/// <summary>
	/// UIダイアログ：Global Quest。
	/// </summary>
	public class UIGlobalQuestDialog : AbstractDialog<UIGlobalQuestDialog>
	{
		#region Inspector Fields＜＜＜
		/// <summary>報酬テキストのローカライズ。</summary>
		[HeaderAttribute("Localization")]
		[SerializeField]
		private LocalizationSelector rewardText = new LocalizationSelector("GlobalQuest.Dialog.Reward");

		/// <summary>見出しラベル。</summary>
		[SerializeField]
		private UILabel headlineLabel;

		/// <summary>ターゲット親オブジェクト。</summary>
		[SerializeField]
		private GameObject targetContainer;

		/// <summary>グリッド。</summary>
		[SerializeField]
		private Transform grid;

		/// <summary>アニメーションオブジェクト。</summary>
		[SerializeField]
		private GameObject mentorPose1;

		/// <summary>アニメーションオブジェクト。</summary>
		[SerializeField]
		private GameObject mentorPose2;

		/// <summary>報酬ラベル。</summary>
		[SerializeField]
		private UILabel rewardLabel;
		#endregion＞＞＞

		/// <summary>表示されるグローバルクエスト記録オブジェクト。</summary>
		private GlobalQuestRecord currentRecord;

		/// <summary>表示されるグローバルクエストの状態。</summary>
		private GlobalQuestState currentQuestState;

		/// <summary>ターゲットコンテナ。</summary>
		private List<UIGlobalQuestTargetContainer> questTargetContainer;

		/// <summary>True, if the done button is enabled by the tutorial.</summary>
		private bool tutorialFinished;

		/// <summary>
		/// 親メソッド(<see cref="IUIDialog"/>)を上書き：
		/// True（デフォルト）の場合、現在のメニューは非表示。
		/// </summary>
		/// <returns>True, if the current menu should be hidden.</returns>
		public override bool HideCurrentMenu { get; set; }

		/// <summary>
		/// 報酬表示ラベルの座標。現金増加演出に使われます。
		/// </summary>
		public Vector3 RewardPosition
		{
			get
			{
				return this.rewardLabel.transform.position;
			}
		}

		#region Event Handling＜＜＜
		/// <summary>
		/// 親メソッド(<see cref="MonoBehaviour"/>)を上書き：EnabledするときにUnity側から呼ばれます。
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			// ターゲットコンテナの表示を消します（後から追加するので）。
			if (this.targetContainer)
			{
				// The template stays inactive and is cloned for each target in UpdateData, so only
				// the clones show in the grid.
				NGUITools.SetActive(this.targetContainer, false);
			}
		}
		#endregion＞＞＞

		#region Tutorial Handling＜＜＜
		/// <summary>
		/// グローバルクエストのチュートリアルを表示します。
		/// </summary>
		private void ShowGlobalQuestTutorial()
		{
			var containerTargets = new List<UIGlobalQuestTargetContainer>();
			// Index 0 is skipped, as it is in ClearTargets; every other grid child is expected to
			// carry a target container component.
			for (int i = 1; i < this.grid.childCount; i++)
			{
				// 見つけるたびにコンポーネントを取得します。
				containerTargets.Add(this.grid.GetChild(i).GetComponent<UIGlobalQuestTargetContainer>());
			}

			// The first row whose target type is UseDecoration becomes the indicator target, and
			// the indicator's callback starts the mentor messages.
			UIGlobalQuestTargetContainer shopContainer = containerTargets.Find(i => i.TargetType == GlobalQuestTargetType.UseDecoration);
			MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Medium, false, 3f, () =>
				{
					// メンターを表示します。
					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.GlobalQuest.4"), 1, false, null, null, () =>
					{
						// The second message opens from the first one's close callback, so the
						// close action stays locked until both messages have been read.
						MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.GlobalQuest.5"), 1, false, () =>
						{
							// 完了ボタンをガイドします。
							TutorialManager.ShowTutorialTap(this.closeButton.transform.position);

							// True, if the done button is enabled by the tutorial.
							this.tutorialFinished = true;
						});
					});
				}, shopContainer.gameObject);
		}

		/// <summary>
		/// Shows the global quest progress tutorial。
		/// </summary>
		private void ShowGlobalQuestProgressTutorial()
		{
			var containerTargets = new List<UIGlobalQuestTargetContainer>();
			for (int i = 1; i < this.grid.childCount; i++)
			{
				// 見つけるたびにコンポーネントを取得します。
				containerTargets.Add(this.grid.GetChild(i).GetComponent<UIGlobalQuestTargetContainer>());
			}

			// Same row lookup as the first tutorial, but here a single mentor message precedes
			// unlocking the close action.
			UIGlobalQuestTargetContainer shopContainer = containerTargets.Find(i => i.TargetType == GlobalQuestTargetType.UseDecoration);
			MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Medium, false, 3f, () =>
			{
				MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.GlobalQuest.11"), 2, false, () =>
				{
					// 完了ボタンをガイドします。
					TutorialManager.ShowTutorialTap(this.closeButton.transform.position);

					// True, if the done button is enabled by the tutorial.
					this.tutorialFinished = true;
				});
			}, shopContainer.gameObject);
		}

		/// <summary>
		/// グローバルクエスト終了のチュートリアルを表示します。
		/// </summary>
		private void ShowGlobalQuestFinishedTutorial()
		{

			// No grid lookup here: the first message shows at once, and the second replaces
			// {AMOUNT} with the quest's credit reward, so a reward of 500 shows 500 in the text.
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.FirstQuestDone.1"), 2, false, null, null, () =>
			{
				// The quest is fetched only when the first message closes, using the record stored
				// by Show.
				GlobalQuest globalQuest = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetGlobalQuest(this.currentRecord.GlobalQuestId);
				MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.FirstQuestDone.2").Substitute("{AMOUNT}", globalQuest.CreditsReward.ToString()), 1, false, () =>
				{
					// 完了ボタンをガイドします。
					TutorialManager.ShowTutorialTap(this.closeButton.transform.position);

					// True, if the done button is enabled by the tutorial.
					this.tutorialFinished = true;
				});
			});
		}
		#endregion＞＞＞

		#region Method/Method＜＜＜
		/// <summary>
		/// ダイアログを表示する。
		/// </summary>
		/// <param name="questRecord">Globaleクエスト記録。</param>
		/// <param name="questState">Globalクエストの状態。</param>
		/// <param name="hideCurrent">True（デフォルト）の場合、現在のメニューは非表示。</param>
		/// <param name="onHide">非表示になるときのオプションのコールバック。</param>
		/// <param name="onCompleted">ダイアログを表示し終わったときのオプションのコールバック。</param>
		public void Show(GlobalQuestRecord questRecord, GlobalQuestState questState, bool hideCurrent = false, Action onHide = null, Action onCompleted = null)
		{
			// パラーメータを渡します。
			this.currentRecord = questRecord;
			// The record and state are read later by UpdateData and the tutorial handlers.
			// tutorialFinished is reset so that an earlier showing cannot unlock the close action
			// for this one.
			this.currentQuestState = questState;
			this.HideCurrentMenu = hideCurrent;

			// 変数を初期化します。
			this.tutorialFinished = false;

			// ダイアログを表示する。
			base.Show(onHide, () =>
			{
				// Runs after opening completes. Outside the three global quest tutorial steps the
				// close action unlocks immediately; inside them it stays locked until the matching
				// chain finishes.
				switch (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep)
				{
					case TutorialStep.GlobalQuest:
						this.ShowGlobalQuestTutorial();
						break;
					case TutorialStep.GlobalQuestProgress:
						this.ShowGlobalQuestProgressTutorial();
						break;
					case TutorialStep.GlobalQuestFinished:
						this.ShowGlobalQuestFinishedTutorial();
						break;
					default:
						this.tutorialFinished = true;
						break;
				}
			});
		}

		/// <summary>
		/// 親メソッド(<see cref="AbstractDialog"/>)を上書き：ダイアログにデータを入力します。
		/// </summary>
		public override void UpdateData()
		{
			// チュートリアルの場合はパタギを非表示にします。
			if ((MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.GlobalQuest) ||
				(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.GlobalQuestProgress) ||
				(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.GlobalQuestFinished))
			{
				// Pose 1 is hidden in both branches, and pose 2 appears only outside the three
				// global quest tutorial steps.
				NGUITools.SetActive(this.mentorPose1, false);
				NGUITools.SetActive(this.mentorPose2, false);
			}
			else
			{
				NGUITools.SetActive(this.mentorPose1, false);
				NGUITools.SetActive(this.mentorPose2, true);
			}

			// 見出しのラベルを設定します。
			switch (currentQuestState)
			{
				// Started and Progress use the manager's title as it is. A state not listed leaves
				// the headline text from the previous showing.
				case GlobalQuestState.Started:
					// 取得したGlobalクエスト記録から指定されたローカライズ文字列を引っ張り出して設定します。
					this.headlineLabel.text = Localizer.Get(MonoBehaviourSingleton<GlobalQuestManager>.Instance.StartDialogTitleLoca);
					break;
				case GlobalQuestState.Progress:
					// 取得したGlobalクエスト記録から指定されたローカライズ文字列を引っ張り出して設定します。
					this.headlineLabel.text = Localizer.Get(MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProgressDialogTitleLoca);
					break;
				// Finished also replaces {QUESTID}, so quest 7 puts 7 into the title.
				case GlobalQuestState.Finished:
					// 取得したGlobalクエスト記録から指定されたローカライズ文字列を引っ張り出して設定します。
					string dialogTitle = Localizer.Get(MonoBehaviourSingleton<GlobalQuestManager>.Instance.FinishDialogTitleLoca);
					// 置き換え文字列を置き換えます。
					dialogTitle = dialogTitle.Substitute("{QUESTID}", this.currentRecord.GlobalQuestId.ToString());

					this.headlineLabel.text = dialogTitle;
					break;
			}

			// Without a loca ID an English fallback is used; the amount is appended after it.
			string rewardString = (this.rewardText.LocaID != string.Empty) ? Localizer.Get(this.rewardText.LocaID) : ("Your Reward");

			// Looked up by the record's quest ID; its CreditsReward decides how the reward line
			// ends.
			GlobalQuest globalQuest = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetGlobalQuest(this.currentRecord.GlobalQuestId);

			// A positive reward appends the amount and the {COIN} token, so 500 with the fallback
			// text gives "Your Reward: 500{COIN}". Zero or less leaves just ": " after the text.
			rewardString += (globalQuest.CreditsReward > 0)
 				? ": " + globalQuest.CreditsReward.ToString() + "{COIN}"
				: ": ";

			this.rewardLabel.text = rewardString;

			// ターゲットを削除します。
			this.ClearTargets();

			// 取得したGlobalクエスト記録の数だけ繰り返します。
			for (int count = this.currentRecord.targetRecords.Count, i = 0; i < count; i++)
			{
				// One row per target record, in list order, cloned into the grid and switched on
				// explicitly, since the template is deactivated in OnEnable.
				GameObject currentGameObject = GameObjectPool.Instantiate(this.targetContainer, this.grid, null);
				NGUITools.SetActive(currentGameObject, true);
				UIGlobalQuestTargetContainer viewModel = currentGameObject.GetComponent<UIGlobalQuestTargetContainer>();
				GlobalQuestTargetRecord currentTargetRecord = this.currentRecord.targetRecords[i];

				// 取得したGlobalクエスト記録からローカライズ文字列を取得します。
				string targetName = currentTargetRecord.GetLocalizedString();
				// 取得したGlobalクエスト記録から進捗文字列を取得します。
				string progressValue = currentTargetRecord.GetProgressString();

				// The disease block shows only for CureAllDiseases targets, and their progress
				// text is cleared because the check icons show progress instead.
				NGUITools.SetActive(viewModel.diseaseContainer.gameObject, currentTargetRecord.TargetType == GlobalQuestTargetType.CureAllDiseases);
				if (currentTargetRecord.TargetType == GlobalQuestTargetType.CureAllDiseases)
				{
					// 疾患を治療している場合は進捗文字列を削除します。
					progressValue = string.Empty;

					// 治療している疾患のチェックアイコンを表示します。
					CatHealthType diseases = (CatHealthType)(int)currentTargetRecord.CurrentValue;
					// CurrentValue holds CatHealthType flags, and each hook shows only when its
					// bit is set. For example, Vaccination and WormAttack set show those two hooks
					// and hide EarMites.
					NGUITools.SetActive(viewModel.vaccinationHook.gameObject, (diseases & CatHealthType.Vaccination) == CatHealthType.Vaccination);
					NGUITools.SetActive(viewModel.earMitesHook.gameObject, (diseases & CatHealthType.EarMites) == CatHealthType.EarMites);
					NGUITools.SetActive(viewModel.wormAttackHook.gameObject, (diseases & CatHealthType.WormAttack) == CatHealthType.WormAttack);
				}

				// TargetType is copied onto the row so the tutorial methods can find the
				// UseDecoration row with List.Find.
				viewModel.TargetType = currentTargetRecord.TargetType;
				viewModel.targetTextLabel.text = targetName;
				viewModel.targetProgressLabel.text = progressValue;

				// Done and progress are exact opposites: a finished target, or any target once the
				// whole quest is Finished, shows done, and everything else shows progress.
				NGUITools.SetActive(viewModel.doneContainer, currentTargetRecord.IsFinished || (this.currentQuestState == GlobalQuestState.Finished));
				NGUITools.SetActive(viewModel.progressContainer, !currentTargetRecord.IsFinished && (this.currentQuestState != GlobalQuestState.Finished));
			}

			// グリッドを再配置します。
			this.grid.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// ターゲットを削除します。
		/// </summary>
		private void ClearTargets()
		{
			// 0専用の要素は除くため、コンテナを含みます
			var count = this.grid.childCount;
			// Walks from the last child down to index 1, so 4 children give 3, 2, 1, leaving child
			// 0 and the template in place. Going backward keeps the remaining indices valid if a
			// returned object leaves the grid.
			for (int i = count; --i > 0;)
			{
				GameObject go = this.grid.GetChild(i).gameObject;
				if (go != this.targetContainer)
					GameObjectPool.ReturnToPool(go);
			}
		}
		#endregion＞＞＞

		#region Inherit Method/Method＜＜＜
		/// <summary>
		/// 親メソッド(<see cref="IUIDialog"/>)を上書き：既定動作を実行します。
		/// </summary>
		protected override void PerformDefaultAction()
		{
			// 完了ボタンが有効な場合しか続行しません。
			if (this.tutorialFinished)
			{
				// Set current Indicator to current step
				MonoBehaviourSingleton<TutorialManager>.Instance.HideInactiveIndicators();
				// Stop all tutorial animations
				TutorialManager.CancelTutorialAnimations();

				// 現在のチュートリアルをチェックします。
				// グローバルクエストは特殊なチュートリアル処理を行います。グローバルクエストは夜のタイミングで行われるので
				// 次のステップに処理をキューイングしておきます。
				TutorialStep step = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
				// Each global quest step hands over to a fixed next step: GlobalQuest to Shop,
				// GlobalQuestProgress to EndSecondDay, GlobalQuestFinished to FirstStar. Other
				// steps are left unchanged, and the step is set before the base action runs.
				if (step == TutorialStep.GlobalQuest)
				{
					// 最現金チュートリアルチェックを行います。
					MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.Shop;
				}
				else if (step == TutorialStep.GlobalQuestProgress)
				{
					// 次の日チュートリアルにすすめます。
					MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.EndSecondDay;
				}
				else if (step == TutorialStep.GlobalQuestFinished)
				{
					// 次の日チュートリアルにすすめます。
					MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.FirstStar;
				}

				// 親メソッドを呼びます。
				base.PerformDefaultAction();
			}
		}
		#endregion＞＞＞
	}
}
