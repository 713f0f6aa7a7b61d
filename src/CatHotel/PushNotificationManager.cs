/*
 * Schedules local notifications through PlatformUtils and stores each platform-returned ID in
 * PlayerPrefs, keyed by the title localization ID, so that it can be cancelled later. On awake,
 * every configured notification is first cancelled by its stored ID and then scheduled again. The
 * seasonal variant borrows the storage key of the configured entry whose ID is 101, so it replaces
 * that entry's pending notification and is itself cancelled on the next awake. The class also
 * hosts the review prompt, whose answer is kept in the Review.Done preference.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// 各種プッシュ通知を管理するユーティリティクラス。
	/// </summary>
	public class PushNotificationManager : MonoBehaviourSingleton<PushNotificationManager>
	{
		#region Member Fields＜＜＜
		/// <summary>
		/// 通知設定を取得します。
		/// </summary>
		[HideInInspector]
		[SerializeField]
		private PushNotification[] pushNotifications = null;
		#endregion＞＞＞

		#region Implementation of "MonoBehaviourSingleton"＜＜＜
		/// <summary>
		/// 親メソッド(<see cref="MonoBehaviourSingleton"/>)を上書き：Awakeする時に呼ばれます。
		/// </summary>
		protected override void OnAwake()
		{
			base.OnAwake();

			this.SetupNotifications();
		}
		#endregion＞＞＞

		#region Methods＜＜＜
		/// <summary>
		/// 季節スペシャル開催中時の通知メッセージを設定する。
		/// </summary>
		/// <param name="currentSpecial"></param>
		public void SetupSeasonalSpecialNotifications(SeasonalSpecial currentSpecial)
		{
			// A null special schedules nothing. Summer returns without scheduling, Easter and
			// Christmas use their own keys, and any other type keeps the generic one-day keys.
			if (currentSpecial != null)
			{
				string titleLocaId = "PushNotification.Title.1Day";
				string descriptionLocaId = "PushNotification.Content.1Day";
				switch (currentSpecial.type)
				{
					case SeasonalSpecialType.Easter:
						titleLocaId = "PushNotification.Title.1Day.Easter";
						descriptionLocaId = "PushNotification.Content.1Day.Easter";
						break;
					case SeasonalSpecialType.Christmas:
						titleLocaId = "PushNotification.Title.1Day.Christmas";
						descriptionLocaId = "PushNotification.Content.1Day.Christmas";
						break;
					case SeasonalSpecialType.Summer:
						return;
				}

				// 特別セール終了1日前の朝通知を表す時間ジャンプ量を割り出します。
				TimeSpan schedule = (DateTime.Today.AddDays(1).AddHours(6) - DateTime.Now);
				// The span runs to 06:00 tomorrow: at 22:00 it is 8 hours and at 01:00 it is 29
				// hours, so it always falls between 6 and 30 hours and is never negative.
				this.SetupSeasonalSpecialNotification(schedule, titleLocaId, descriptionLocaId);
			}
		}

		/// <summary>
		/// プッシュ通知をセットアップします。
		/// </summary>
		/// <param name="timeSpan">時間ジャンプ量。この時間ジャンプ量で指定された時間後にプッシュ通知します。</param>
		/// <param name="titleLocaId">ローカライズ文字列。タイトルを表します。</param>
		/// <param name="descriptionLocaId">ローカライズ文字列。本文を表します。</param>
		public static void SetupNotification(TimeSpan timeSpan, string titleLocaId, string descriptionLocaId)
		{
			// A negative span is not scheduled; instead, any notification already stored under
			// this title key is cancelled, so an outdated one does not stay pending.
			if (timeSpan.TotalSeconds < 0)
			{
				Debug.LogWarning("Push Notification shedule time is in the past, cancelling notification");
				PlatformUtils.CancelNotification(RetreiveNotificationId(titleLocaId));
				return;
			}

			// The cast drops the fractional seconds, so 90.9 seconds schedules at 90. The returned
			// ID overwrites any ID stored earlier for the same title.
			int messageId = PlatformUtils.ScheduleNotification((long)timeSpan.TotalSeconds, Localizer.Get(titleLocaId), Localizer.Get(descriptionLocaId));
			StoreNotificationId(titleLocaId, messageId);
		}

		/// <summary>
		/// レビューをお願いするメッセージを表示します。
		/// </summary>
		/// <param name="hideMenu"></param>
		/// <param name="onHide"></param>
		/// <param name="onCompleted"></param>
		public static void ReviewRequest(bool hideMenu = false, Action onHide = null, Action onCompleted = null)
		{
			// Button callbacks
			ButtonCallback callbackYes = new ButtonCallback("ReviewWindow.Yes", () =>
			{
				// レビューを委託します。
				string bundle = GenericPlayerSettings.Get("bundleIdentifier", string.Empty);
				// Opens a URL built from the bundle identifier in the player settings. Review.Done
				// is then set, so CheckForReviewRequest stops offering the prompt.
				Application.OpenURL(string.Format("market://details?id={0}", bundle));

				// 委託するだけではなく、委託したことを記憶します。
				PlayerPrefsManager.SetBool("Review.Done", true);
			});
			// Later changes no preference, so CheckForReviewRequest will offer the prompt again
			// next time.
			ButtonCallback callbackLater = new ButtonCallback("ReviewWindow.Later", () =>
			{
				// 次回プレイ時に、レビューを促してください。
			});
			ButtonCallback callbackNo = new ButtonCallback("ReviewWindow.No", () =>
			{
				// 明示的にレビューの委託しないことを拒絶されているので、委託したことを記憶します。
				PlayerPrefsManager.SetBool("Review.Done", true);
			});

			// The buttons are passed in the order No, Later, Yes, and the caller's hideMenu,
			// onHide and onCompleted are forwarded unchanged.
			MonoBehaviourSingleton<UIMessageBox>.Instance.Show("ReviewWindow.Title", "ReviewWindow.Message", hideMenu, true, onHide, onCompleted, new ButtonCallback[] { callbackNo, callbackLater, callbackYes });
		}

		/// <summary>
		/// レビューをお願いするメッセージを表示します。
		/// </summary>
		/// <param name="onComplete"></param>
		public static void CheckForReviewRequest(Action onComplete = null)
		{
			// 星１つ以上であり、かつ、まだお願いしていないかどうかのチェックをします。
			Player currentPlayer = LocalPlayer.Instance;
			// The prompt appears only at one hotel star or more and while Review.Done is unset. In
			// both branches onComplete runs once: after the prompt hides, or immediately.
			if (currentPlayer.Record.HotelStars >= HotelStars.OneStar && !PlayerPrefsManager.GetBool("Review.Done"))
			{
				Action onHide = () =>
					{
						if (onComplete != null)
						{
							onComplete();
						}
					};
				PushNotificationManager.ReviewRequest(false, onHide);
			}
			else
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}
		}
		#endregion＞＞＞

		#region Other/Method＜＜＜
		/// <summary>
		/// 通知設定をセットアップします。
		/// </summary>
		private void SetupNotifications()
		{
			    // Cancelling by the stored IDs before scheduling leaves each configured title with
			    // only the newly scheduled notification pending.
			    this.CancelAllNotifications();
				for (int i = 0; i < this.pushNotifications.Length; i++)
				{
					var messageData = this.pushNotifications[i];
					SetupNotification(messageData.TimeSpan, messageData.Title, messageData.Message);
				}
		}

		/// <summary>
		/// 既に登録されている通知をすべてキャンセルします。
		/// </summary>
		private void CancelAllNotifications()
		{
			for (var i = 0; i < this.pushNotifications.Length; i++)
			{
				PlatformUtils.CancelNotification(RetreiveNotificationId(this.pushNotifications[i].Title));
			}
		}

		/// <summary>
		/// 季節スペシャルのプッシュ通知処理
		/// </summary>
		private void SetupSeasonalSpecialNotification(TimeSpan timeSpan, string titleLocaId, string descriptionLocaId)
		{
			// Get push notification for Seasonal Specials 
			string seasonalNotificationID = string.Empty;
			for (int i = 0; i < this.pushNotifications.Length; ++i)
			{
				var messageData = this.pushNotifications[i];
				// The first entry with ID 101 supplies the key. Its Title is used here only as a
				// PlayerPrefs key; the text shown comes from the seasonal localization IDs.
				if (messageData.ID == 101)
				{
					seasonalNotificationID = messageData.Title;
					break;
				}
			}

			// Early return if ID is not found.
			if (string.IsNullOrEmpty(seasonalNotificationID))
			{
				Debug.LogWarning("push notification not found!");
				return;
			}

			// Cancelling under the borrowed key drops whatever that entry had pending. The new ID
			// stored under the same key lets SetupNotifications cancel the seasonal one on the
			// next awake.
			PlatformUtils.CancelNotification(RetreiveNotificationId(seasonalNotificationID));

			int messageId = PlatformUtils.ScheduleNotification((long)timeSpan.TotalSeconds, Localizer.Get(titleLocaId), Localizer.Get(descriptionLocaId));
			StoreNotificationId(seasonalNotificationID, messageId);
		}

		/// <summary>
		/// 通知識別子を保存します。
		/// </summary>
		/// <param name="key">プレイヤー側で使うキー値。</param>
		/// <param name="value">プラットフォーム側で使うバリュー値。</param>
		private static void StoreNotificationId(string key, int value)
		{
			PlayerPrefsManager.SetInt(key, value);
		}

		/// <summary>
		/// 通知識別子を取得します。
		/// </summary>
		/// <param name="key">プレイヤー側で使うキー値。</param>
		/// <returns></returns>
		private static int RetreiveNotificationId(string key)
		{
			// Returns -1 when nothing has been stored under the key yet.
			return PlayerPrefsManager.GetInt(key, -1);
		}
		#endregion＞＞＞
	}
}
