/*
 * Keeps postcard data in a serialized array and looks entries up by ID. It opens the postcard
 * dialog for a found entry, builds share parameters from a postcard's localized texts, and maps a
 * manager level to a level-up postcard ID. GetPostcard is the shared lookup: ShowPostcard relies
 * on it and reports failure when it returns null, while GetPostcardIDs lists the IDs in array
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// ポストカードを管理するユーティリティクラス。
	/// </summary>
	[AddComponentMenu("CatHotel/Social/Postcard Manager")]
	public class PostcardManager : MonoBehaviourSingleton<PostcardManager>
	{
		#region Member Fields＜＜＜
		/// <summary>
		/// すべてのポストカードデータを取得します。
		/// </summary>
		[HideInInspector]
		[SerializeField]
		private Postcard[] postcards;
		#endregion＞＞＞

		#region Public/Method＜＜＜
		/// <summary>
		/// 指定したポストカードデータを取得します。
		/// </summary>
		/// <param name="id">ポストカード管理識別子</param>
		/// <returns>見つかった場合、ポストカードデータ。見つからない場合はnull</returns>
		public Postcard GetPostcard(PostcardID id)
		{
			// Linear scan where the first entry with a matching id wins, so when ids are
			// duplicated the later entries are never returned.
			for (int count = this.postcards.Length, i = 0; i < count; i++)
			{
				if (this.postcards[i].id == id)
				{
					return this.postcards[i];
				}
			}

			return null;
		}

		/// <summary>
		/// ポストカード識別子を取得します。
		/// </summary>
		/// <returns>ポストカード識別子</returns>
		public PostcardID[] GetPostcardIDs()
		{
			// The result has the same length and order as the postcards array, so a duplicated id
			// appears as many times as it is stored.
			PostcardID[] ids = new PostcardID[this.postcards.Length];
			for (int i = 0; i < this.postcards.Length; i++)
			{
				ids[i] = this.postcards[i].id;
			}
			return ids;
		}

		/// <summary>
		/// ポストカード画面を表示します。
		/// </summary>
		/// <param name="id">ポストカード管理識別子</param>
		/// <param name="catname">紹介用のネコ名</param>
		/// <param name="onHide">非表示ハンドラ</param>
		/// <returns>正しく表示された場合は真</returns>
		public bool ShowPostcard(PostcardID id, string catname = null, int? currentLevel = null, Action onHide = null)
		{
			// An unknown id logs a message and returns false without opening anything; a found
			// postcard goes to the dialog together with the level and cat name, and true is
			// returned.
			Postcard postcard = this.GetPostcard(id);
			if (postcard != null)
			{
				UI.UIPostcardDialog.instance.Show(postcard, currentLevel, catname, onHide);
				return true;
			}
			else
			{
				Debug.Log("Invalid Postcard ID");
				return false;
			}
		}

		/// <summary>
		/// ポストカード画面を表示します。
		/// </summary>
		/// <param name="postcard">ポストカードデータ</param>
		/// <param name="substitutedMessage">置き換え文字列</param>
		public void SharePostcard(Postcard postcard, string substitutedMessage = null)
		{
			// A non-empty substitute replaces the postcard's own message, while null or empty
			// falls back to the localized postcard.message.
			string postMessage = (!string.IsNullOrEmpty(substitutedMessage)) ? substitutedMessage : Localizer.Get(postcard.message);

			// プラットフォームでシェアできる内容に変換
			var parms = new Dictionary<string, object>()
            {
				{ "link", Postcard.CatHotelLink },
                { "picture", postcard.imageLink },
                { "name", Localizer.Get(postcard.linkName) },
                { "caption", Localizer.Get(postcard.imageCaption) },
                { "description", postMessage }
            };
		}
		#endregion＞＞＞

		#region Public/Static Method＜＜＜
		/// <summary>
		/// 識別子を生成します。
		/// （条件を満たしていない場合は InvalidID を返す）
		/// </summary>
		/// <param name="cattype">ネコ種類</param>
		/// <param name="achievementId">実績識別子</param>
		/// <param name="missionType">ミッション種類</param>
		/// <param name="currentLevel">現在管理職の経験値</param>
		/// <returns></returns>
		public static PostcardID GetPostcardID(CatType? cattype = null, string achievementId = null, MissionType? missionType = null, int? currentLevel = null)
		{
			// Starts as InvalidID, so a null level or any level not listed below returns
			// InvalidID; for example, level 12 gives InvalidID and level 15 gives LevelUp_15.
			PostcardID id = PostcardID.InvalidID;

			if (currentLevel != null && currentLevel.HasValue)
			{
				switch (currentLevel.Value)
				{
					case 5:		id = PostcardID.LevelUp_5; break;
					case 10:	id = PostcardID.LevelUp_10; break;
					case 15:	id = PostcardID.LevelUp_15; break;
					case 20:	id = PostcardID.LevelUp_20; break;
					case 25:	id = PostcardID.LevelUp_25; break;
					case 30:	id = PostcardID.LevelUp_30; break;
					case 35:	id = PostcardID.LevelUp_35; break;
					case 36:	id = PostcardID.LevelUp_36; break; // バージョン2までレベルマックスを、ポストカード化。
				}
			}

			return id;
		}
		#endregion＞＞＞
	}
}
