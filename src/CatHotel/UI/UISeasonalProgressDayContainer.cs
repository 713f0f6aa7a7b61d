/*
 * Fills one day cell of a seasonal progress view from a SeasonalSpecial and a zero-based day
 * index, and switches between normal and completed visuals. InitializeContainer reads saved
 * progress from the SeasonalSpecialManager singleton, sets labels and icon, shows the timer only
 * on the current progress day, then calls SetCompleted. Update keeps a visible timer counting down
 * to the next local midnight.
 */
using UnityEngine;
using System;

namespace CatHotel.UI
{
	[Serializable]
	public class UISeasonalProgressDayContainer : CachedMonoBehaviour
	{
		public UILabel dayTitle;
		public UILabel dayProgress;
		public UILabel dayReward;
		public UILabel dayTimer;

		public UISprite dayIcon;
		public UISprite dayIconBackground;
		public UISprite dayIconBackgroundCompleted;
		public UISprite dayCheckmark;

		public UI2DSprite dayBackground;
		public UI2DSprite dayBackgroundCompleted;

		void Update() {
			if (dayTimer && dayTimer.enabled) {
				// Time left until local midnight: at 21:30 this is 2h30m, formatted by
				// ToDayTimeString.
				dayTimer.text = (DateTime.Today.AddDays(1) - DateTime.Now).ToDayTimeString();
			}
		}

		public void InitializeContainer(SeasonalSpecial special, int index) {
			// index is zero-based, so index 0 substitutes 1 for {DAY_VALUE}.
			string dayTitleText = Localizer.Get(special.seasonProgressDay).Substitute("{DAY_VALUE}", (index+1).ToString());
			// An empty localized result keeps whatever text the label already had.
			dayTitle.text = string.IsNullOrEmpty(dayTitleText) ? dayTitle.text : dayTitleText.ToUpper();
			dayReward.text = special.dailyCollectables[index].reward.IntToStringCulture();
			dayProgress.text = string.Format("{0}/{1}",
			                                 MonoBehaviourSingleton<SeasonalSpecialManager>.Instance.LoadProgress(index),
			                                 special.dailyCollectables[index].collectableAmount.ToString());
			dayIcon.ApplySerializedSprite(special.seasonCollectableIcon);

			// Only the cell whose index matches CurrentProgressDay shows the countdown.
			NGUITools.SetActive(dayTimer.cachedGameObject, index == MonoBehaviourSingleton<SeasonalSpecialManager>.Instance.CurrentProgressDay);

			// Runs after the timer toggle, so a completed current day still ends with its timer
			// hidden. Completion needs saved progress to equal collectableAmount exactly, e.g. 5
			// of 5.
			SetCompleted(MonoBehaviourSingleton<SeasonalSpecialManager>.Instance.LoadProgress(index) == special.dailyCollectables[index].collectableAmount);
		}

		public void SetCompleted(bool completed) {
			NGUITools.SetActive(dayBackground.cachedGameObject, !completed);
			NGUITools.SetActive(dayBackgroundCompleted.cachedGameObject, completed);

			NGUITools.SetActive(dayIconBackground.cachedGameObject, !completed);
			NGUITools.SetActive(dayIconBackgroundCompleted.cachedGameObject, completed);

			NGUITools.SetActive(dayCheckmark.cachedGameObject, completed);

			// The timer is only ever hidden here. Passing false does not re-show it;
			// InitializeContainer decides that.
			if (completed) {
				NGUITools.SetActive(dayTimer.cachedGameObject, false);
			}
		}
	}

}
