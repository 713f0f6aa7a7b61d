/*
 * Shows a seasonal special's daily or completion reward. Show stores the special, whether it is
 * completed, the coin amount and an accept callback, then calls the base Show. UpdateData builds
 * the sprites and labels from those fields. The default action hides the dialog and then calls the
 * accept callback with true.
 */
namespace CatHotel.UI
{
	using System;
	using UI;
	using UnityEngine;

	public class UISeasonalRewardDialog : AbstractDialog<UISeasonalRewardDialog>
	{
		[SerializeField]
		private UISprite decorationSprite;
		[SerializeField]
		private UISprite rewardSprite;
		[SerializeField]
		private UILabel titleLabel;
		[SerializeField]
		private UILabel messageLabel;
		[SerializeField]
		private UILabel coinsLabel;

		private bool completedSpecial = false;
		private SeasonalSpecial currentSpecial = null;
		private int coinReward = 0;
		private Action<bool> onAccepted = null;

		public override bool HideCurrentMenu { get; set; }

		public void Show(SeasonalSpecial special, bool complete, int coins, Action<bool> onAccepted = null, Action onHide = null, Action onCompleted = null)
		{
			// Every call to this Show marks the current menu to be hidden.
			HideCurrentMenu = true;
			currentSpecial = special;
			completedSpecial = complete;
			coinReward = coins;
			this.onAccepted = onAccepted;
			base.Show(onHide, onCompleted);
		}

		public override void UpdateData()
		{
			// The reward icon and the season message appear only for a completed special. The
			// title always uses the daily reward title.
			NGUITools.SetActive(rewardSprite.gameObject, completedSpecial);
			if (completedSpecial)
			{
				rewardSprite.ApplySerializedSprite(currentSpecial.seasonRewardIcon);
			}
			decorationSprite.ApplySerializedSprite(currentSpecial.progressDialogDecoration);
			coinsLabel.text = coinReward.ToString();
			titleLabel.text = elbeRo.Localization.Localizer.Get(currentSpecial.dailyRewardTitle);
			messageLabel.text = elbeRo.Localization.Localizer.Get(completedSpecial ? currentSpecial.seasonRewardMessage : currentSpecial.dailyRewardMessage);
		}

		protected override void PerformDefaultAction()
		{
			// Skips a second Hide while the dialog is already closing. Closing accepts the reward.
			if (!IsHiding)
				Hide(() => { if (onAccepted != null) onAccepted(true); });
		}
	}
}
