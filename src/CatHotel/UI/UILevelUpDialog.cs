/*
 * Shows the player's new level, plays an optional sound and a pooled effect, and closes itself
 * after displayTime seconds through a coroutine. Show stores the player for UpdateData, restarts
 * the timer so only one wait is running, and replaces any leftover effect; Hide releases the
 * effect and OnDisable stops the timer. In the LevelUP tutorial step, the timer path scales the
 * dialog out, runs three mentor messages, moves the tutorial to GlobalQuestFinished, and only then
 * hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel.UI
{
	/// <summary>
	/// UIコンポーネント：ダイアログ。
	/// レベルアップを表示します。
	/// </summary>
	public class UILevelUpDialog : AbstractDialog<UILevelUpDialog>
	{
		#region Inspector Fields＜＜＜
		/// <summary>レベルアップエフェクト。</summary>
		[HeaderAttribute("Effects")]
		[SerializeField]
		private GameObject levelUpEffect;

		/// <summary>レベルアップサウンド。</summary>
		[SerializeField]
		[HeaderAttribute("Level Up Sounds")]
		private AudioObject levelUpSound;

		/// <summary>レベルラベル。</summary>
		[SerializeField]
		[HeaderAttribute("Dynamic Data")]
		private UILabel[] levelLabel;
		#endregion＞＞＞

		#region Constant Values＜＜＜
		/// <summary>ダイアログが自動で閉じられるまでの表示時間。</summary>
		[HeaderAttribute("Data")]
		[SerializeField]
		private float displayTime = 3f;
		#endregion＞＞＞

		#region Fields＜＜＜
		private Player currentPlayer;
		/// <summary>
		/// Handle of the running WaitAndHide; cleared when the dialog is disabled.
		/// </summary>
		private Coroutine waitCoroutine;
		/// <summary>
		/// Pooled copy of levelUpEffect, kept so it can be returned to the pool on Hide or on the
		/// next Show.
		/// </summary>
		private GameObject effectInstance;
		#endregion＞＞＞

		#region Message From Unity＜＜＜
		/// <summary>
		/// 無効になるときUnity側から呼ばれます。
		/// </summary>
		private void OnDisable()
		{
			if (this.waitCoroutine != null)
			{
				// コルーチンをキャンセルしておかないと、勝手に次のポップアップを処理されてしまう。
				this.waitCoroutine.KillCoroutine();
				this.waitCoroutine = null;
			}
		}
		#endregion＞＞＞

		#region Public/Method＜＜＜
		/// <summary>
		/// ダイアログを表示します。
		/// </summary>
		/// <param name="player">現在のプレイヤー。</param>
		/// <param name="onHide">ダイアログが非表示になるときのオプションのコールバック。</param>
		/// <param name="onCompleted">ダイアログを表示し終わったときのオプションのコールバック。</param>
		public void Show(Player player, Action onHide = null, Action onCompleted = null)
		{
			// 現在のプレイヤーフィールドを代入します（表示の際に UpdateData が読みます）。
			this.currentPlayer = player;

			// ダイアログを表示する。
			base.Show(onHide, onCompleted);

			// サウンドが設定されている場合は、再生します。
			if (this.levelUpSound)
			{
				AudioManager.Play(this.levelUpSound, null);
			}

			// エフェクトを生成します。
			if (this.levelUpEffect)
			{
				// An effect still shown from an earlier Show is returned before it is replaced.
				if (this.effectInstance)
				{
					GameObjectPool.ReturnToPool(this.effectInstance);
				}
				this.effectInstance = GameObjectPool.Instantiate(this.levelUpEffect, this.cachedTransform, this.cachedTransform.position, null, null);
			}

			// Killing the previous timer first means a second Show during the display time
			// restarts the full wait, instead of letting the earlier wait close the dialog early.
			if (this.waitCoroutine != null)
			{
				this.waitCoroutine.KillCoroutine();
			}

			// ポップアップコルーチンを開始します。
			this.waitCoroutine = Coroutine.Create(this.WaitAndHide(this.displayTime), true);
		}

		/// <summary>
		/// 親メソッドを上書き：ダイアログを非表示にします。
		/// </summary>
		/// <param name="onComplete">ダイアログを表示し終わったときのオプションのコールバック。</param>
		public override void Hide(Action onComplete = null)
		{
			// エフェクトが生成されている場合は削除します。
			if (this.effectInstance)
			{
				GameObjectPool.ReturnToPool(this.effectInstance);
				// The field is cleared so that a later Show does not return the same object to the
				// pool a second time.
				this.effectInstance = null;
			}

			// 親メソッドを呼びます。
			base.Hide(onComplete);
		}
		#endregion＞＞＞

		#region Inherit Method/Method＜＜＜
		/// <summary>
		/// 親メソッド(<see cref="AbstractDialog"/>)を上書き：ダイアログにデータを入力します。
		/// </summary>
		public override void UpdateData()
		{
			for (int count = this.levelLabel.Length, i = 0; i < count; i++)
			{
				// Every label shows the same level, read from the player stored by Show.
				this.levelLabel[i].text = this.currentPlayer.Record.Level.ToString();
			}
		}

		/// <summary>
		/// 親メソッド(<see cref="AbstractDialog"/>)を上書き：ダイアログを表示する。
		/// </summary>
		/// <param name="onCompleted">終了時のコールバック</param>
		protected override void TweenIn(Action onCompleted = null)
		{
		    if (this.root)
			{
				// Starts at a scale of 0.0001 and grows to 1 over 0.5 seconds with a BackOut ease;
				// onCompleted runs when the tween finishes.
				this.root.transform.localScale = Vector3.one * 0.0001f;

				Go.to(this.root.transform, 0.5f, new GoTweenConfig()
	                .scale(1.0f)
	                .setEaseType(GoEaseType.BackOut)
	                .onComplete((t) =>
	                {
						if (onCompleted != null)
						{
							onCompleted();
						}
					}));
			}
		}

		/// <summary>
		/// ダイアログを非表示にするエフェクトコルーチン
		/// </summary>
		/// <param name="onCompleted">アニメーションが終わったときのオプションのコールバック</param>
		protected override void TweenOut(Action onCompleted = null)
		{
			if (this.root)
			{
				// Mirror of TweenIn: shrinks to 0.0001 over 0.5 seconds with BackIn. Without a
				// root, the callback runs at once so callers still continue.
				Go.to(this.root.transform, 0.5f, new GoTweenConfig()
	                .scale(0.0001f)
	                .setEaseType(GoEaseType.BackIn)
	                .onComplete((t) =>
	                {
						if (onCompleted != null)
						{
							onCompleted();
						}
					}));
			}
			else if (onCompleted != null)
			{
				// ダイアログが表示されていない場合は何もしない
				onCompleted();
			}
		}

		/// <summary>
		/// 指定した時間待ったあとに、ダイアログを非表示にする、ポップアップコルーチン。
		/// </summary>
		/// <param name="time">指定した時間。</param>
		/// <returns></returns>
		private IEnumerator WaitAndHide(float time)
		{
			// With the default displayTime of 3, the dialog closes 3 seconds after Show unless a
			// new Show restarts the wait or OnDisable kills it.
			yield return new WaitForSeconds(time);

			// レベルアップ時はチュートリアルの流れが分離するので
			// 切り分けて次のチュートリアルに渡す処理を行います。
			if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.LevelUP)
			{
				// The dialog is scaled out first so the mentor messages appear without it. Hide
				// runs only after the third message closes, once the step has been set to
				// GlobalQuestFinished.
				this.TweenOut(() =>
				{
					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.FirstLevelUp.1"), 1, false, null, null, () =>
			        {
						MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.FirstLevelUp.2"), 1, false, null, null, () =>
				        {
							MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.FirstLevelUp.3"), 1, false, () =>
					        {
								MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.GlobalQuestFinished;
								this.Hide();
							});
						 });
		        	});
				});

			}
			else // 親メソッドを呼びます。
			{
				this.Hide();
			}
		}
		#endregion＞＞＞
	}
}
