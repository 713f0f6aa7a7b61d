/*
 * Presents a cat's mission for the player to accept or skip. Show stores the cat record, the
 * player and the acceptance callback, and UpdateData fills names, briefing, two-digit care days,
 * images and the skip button from that record. The accept and skip handlers report to the player
 * and call the private Hide, which passes a boolean to the callback once closing finishes. In the
 * StartDay tutorial step the accept button is pointed out on opening and closing moves the
 * tutorial to Treatment. The default action chooses skip for skippable missions and accept
 * otherwise.
 */
using System;
using UnityEngine;

namespace CatHotel.UI
{
	/// <summary>
	/// UIコンポーネント：ダイアログ。
	/// 時間と仕事を提案します。
	/// </summary>
	public class UIMissionStartDialog : AbstractDialog<UIMissionStartDialog>
	{
		#region Inspector Fields＜＜＜
		/// <summary>ネコ画像。</summary>
		[HeaderAttribute("Dynamic Data")]
		[SerializeField]
		private UISprite catImage;

		/// <summary>ミッションテキストラベル。</summary>
		[SerializeField]
		private UILabel missionTypeLabel;

		/// <summary>メインテキストラベル。</summary>
		[SerializeField]
		private UILabel briefingTextLabel;

		/// <summary>ネコ名テキストラベル。</summary>
		[SerializeField]
		private UILabel catNameLabel;

		/// <summary>ネコ品種テキストラベル。</summary>
		[SerializeField]
		private UILabel catTypeLabel;

		/// <summary>ケア日数ラベル。</summary>
		[SerializeField]
		private UILabel careDaysLabel;

		/// <summary>
		/// Shows the ones digit of the care days.
		/// </summary>
		[SerializeField]
		private UILabel careDaysRightLabel;

		/// <summary>
		/// Shows the tens digit of the care days.
		/// </summary>
		[SerializeField]
		private UILabel careDaysLeftLabel;

		/// <summary>飼い主画像。</summary>
		[SerializeField]
		private UISprite ownerImage;

		/// <summary>承認ボタン。</summary>		
		[HeaderAttribute("Buttons")]
		[SerializeField]
		private GameObject acceptButton;

		/// <summary>スキップボタン。</summary>
		[SerializeField]
		private GameObject skipButton;
		#endregion＞＞＞

		#region Fields＜＜＜
		/// <summary>現在のネコ記録。</summary>
		private CatRecord currendCatRecord;

		/// <summary>現在の店舗経営者。</summary>
		private Player currentPlayer;

		/// <summary>
		/// ハンドラ：承認時に呼ばれます。
		/// True = 承認、false = 棄却。
		/// </summary>
		private Action<bool> onAccepted;
		#endregion＞＞＞

		#region Implementation of "MonoBehaviourSingleton"＜＜＜

		/// <summary>
		/// 親メソッド(<see cref="MonoBehaviourSingleton"/>)を上書き：Awakeする時に呼ばれます。
		/// </summary>
		protected override void OnAwake()
		{
			base.OnAwake();

			// 承認ボタンの場合
			if (this.acceptButton)
			{
				// Assigning onClick replaces any handler already on the listener rather than
				// adding another one.
				UIEventListener.Get(this.acceptButton).onClick = this.HandleAcceptButtonClickEvent;
			}

			// 不承認ボタンの場合
			if (this.skipButton)
			{
				UIEventListener.Get(this.skipButton).onClick = this.HandleSkipButtonClickEvent;
			}
		}
		#endregion＞＞＞

		#region Methods＜＜＜
		/// <summary>
		/// ダイアログを表示します。
		/// </summary>
		/// <param name="catRecord">ネコ記録。</param>
		/// <param name="player">店舗経営者。</param>
		/// <param name="onAccepted">承認コールバック</param>
		/// <param name="onHide">非表示コールバック</param>
		/// <param name="onCompleted">終了したコールバック</param>
		public void Show(CatRecord catRecord, Player player, Action<bool> onAccepted, Action onHide = null, Action onCompleted = null)
		{
			// パラーメータを渡します。
			this.currendCatRecord = catRecord;
			this.currentPlayer = player;
			// Kept for the private Hide, which calls it once closing completes.
			this.onAccepted = onAccepted;

			// ダイアログを表示する。
			base.Show(onHide, () =>
			{
				// チュートリアル時の場合はボタンのガイドを表示します。
				if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.StartDay)
				{
					// 承認ボタンもガイドします。
					TutorialManager.ShowTutorialTap(this.acceptButton.transform.position);
				}

				// 終了したハンドラが設定されている場合はハンドラを呼ばなければならない。
				if (onCompleted != null)
				{
					onCompleted();
				}
			});
		}

		/// <summary>
		/// ダイアログを非表示にします。
		/// </summary>
		/// <param name="accepted">True, if the mission is accepted.</param>
		private void Hide(bool accepted)
		{
			// チュートリアル時の場合はボタンのガイドを非表示にして、チュートリアルフェイズを進みます。
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.StartDay)
			{
				// The tutorial step moves on whether the dialog closes through accept or through
				// skip.
				MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(this.acceptButton);
				MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.Treatment;
			}

			// ダイアログを非表示にします。
			base.Hide(() =>
			{
				// 承認ハンドラが設定されている場合はハンドラを呼ばなければならない。
				if (onAccepted != null)
				{
					// Receives true from accept. From the skip handler it receives false when the
					// mission was skipped, and true when the mission is missing or cannot be
					// skipped.
					onAccepted(accepted);
				}
			});
		}

		/// <summary>
		/// 親メソッド(<see cref="AbstractDialog"/>)を上書き：ダイアログにデータを入力します。
		/// </summary>
		public override void UpdateData()
		{
			// 取得した記録から各値を引っ張り出して設定します。
			catNameLabel.text = currendCatRecord.GetLocalizedName();
			missionTypeLabel.text = currendCatRecord.GetLocalizedMissionType();
			briefingTextLabel.text = currendCatRecord.GetLocalizedMissionBriefing();

			if (this.catTypeLabel)
			{
				catTypeLabel.text = CatRecord.GetLocalizedType(currendCatRecord.Type);
			}

			// ケア日数を取得します。
			int careDays = currendCatRecord.MissionRecord.missionDays;
			// 10の位を代入します。
			int careDaysLeftCharacter = (careDays / 10) % 10;
			// 1の位を代入します。
			int careDaysRightCharacter = careDays % 10;

			// The days are split into two digits: 27 gives 2 and 7, 5 gives 0 and 5, and 123 gives
			// 2 and 3, because only the tens and ones survive the modulo.
			this.careDaysLabel.text = Localizer.Get("Mission.Progress.Days").ToUpper();
			this.careDaysLeftLabel.text = careDaysLeftCharacter.IntToStringCulture();
			this.careDaysRightLabel.text = careDaysRightCharacter.IntToStringCulture();

			// ネコ画像を設定する
			catImage.ApplySerializedSprite(currendCatRecord.Variation.image, false, true);

			// 飼い主の取得、
			Owner owner = OwnerManager.Instance.GetOwner(currendCatRecord.Owner.ownerId);
			// An unknown owner leaves the owner image as it was.
			if (owner)
			{
				// 飼い主画像を設定する
				ownerImage.ApplySerializedSprite(owner.image, false, true);
			}

			// スキップボタンがある場合は表示を切り替えます。
			if (this.skipButton)
			{
				// スキップボタンが表示される場合はキャンセルできます。
				Mission mission = MonoBehaviourSingleton<MissionManager>.Instance.GetMission(currendCatRecord.MissionRecord.missionId);
				if (mission)
				{
					// A missing mission only logs an error and leaves the skip button's visibility
					// unchanged.
					NGUITools.SetActive(this.skipButton, mission.CanBeSkipped);
				}
				else
				{
					Debug.LogError("Mission cannot not be found: " + currendCatRecord.MissionRecord.missionId, this);
				}
			}
		}
		#endregion＞＞＞

		#region Inherit Method/Method＜＜＜
		/// <summary>
		/// 親メソッド(<see cref="IUIDialog"/>)を上書き：既定動作を実行します。
		/// </summary>
		protected override void PerformDefaultAction()
		{
			TutorialManager.CancelTutorialAnimations();

			// 非表示でない場合
			if (!this.IsHiding)
			{
				// Skipped while already hiding, so a repeated default action cannot close the
				// dialog twice. Skippable missions go through the skip handler and others through
				// accept, each with a null sender.
				Mission mission = MonoBehaviourSingleton<MissionManager>.Instance.GetMission(currendCatRecord.MissionRecord.missionId);
				if (mission)
				{
					if (mission.CanBeSkipped)
					{
						// キャンセルできる場合はスキップボタンのクリックイベントを呼び出します。
						this.HandleSkipButtonClickEvent(null);
					}
					else
					{
						// キャンセルできない場合は承認ボタンのクリックイベントを呼び出します。
						this.HandleAcceptButtonClickEvent(null);
					}
				}
				else
				{
					Debug.LogError("Mission cannot not be found: " + currendCatRecord.MissionRecord.missionId, this);
				}
			}
		}
		#endregion＞＞＞

		#region Private/Method＜＜＜
		/// <summary>
		/// 承認ボタンのクリックイベントを処理します。
		/// </summary>
		/// <param name="go"></param>
		private void HandleAcceptButtonClickEvent(GameObject go)
		{
			TutorialManager.CancelTutorialAnimations();

			// 非表示でない場合
			if (!this.IsHiding)
			{
				// 各メッセージを非表示にします。
				this.Hide(true);

				// プレイヤーに記録を通知します。
				this.currentPlayer.StartMission(this.currendCatRecord);
			}
		}

		/// <summary>
		/// スキップボタンのクリックイベントを処理します。
		/// </summary>
		/// <param name="go"></param>
		private void HandleSkipButtonClickEvent(GameObject go)
		{
			TutorialManager.CancelTutorialAnimations();

			// Starts true, so the callback receives true unless the skip actually happens.
			bool canceled = true;

			Mission mission = MonoBehaviourSingleton<MissionManager>.Instance.GetMission(currendCatRecord.MissionRecord.missionId);
			if (mission)
			{
				// Only a found, skippable mission is reported to the player as skipped, but the
				// dialog hides in every case.
				if (mission.CanBeSkipped)
				{
					canceled = false;

					// プレイヤーに記録を通知します。
					this.currentPlayer.SkipMission(this.currendCatRecord);
				}
				else
				{
					Debug.LogWarning("Mission cannot be skipped");
				}
			}
			else
			{
				Debug.LogError("Mission cannot not be found: " + currendCatRecord.MissionRecord.missionId, this);
			}

			// 各メッセージを非表示にします。
			this.Hide(canceled);
		}
		#endregion＞＞＞
	}
}
