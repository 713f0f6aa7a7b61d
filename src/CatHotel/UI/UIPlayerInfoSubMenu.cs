/*
 * Each time the sub-menu activates, nine counters are copied from the local player's record into
 * their labels, and then the base activation runs. Every label must be assigned; a missing one
 * stops the method before base.Activate.
 */
namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// The game view's player statistics, read from the player's record each time it opens.
	/// </summary>
	public class UIPlayerInfoSubMenu : AbstractGameViewSubMenu
	{
		[SerializeField]
		private UILabel daysPlayedLabel;
		[SerializeField]
		private UILabel finishedMissionsLabel;
		[SerializeField]
		private UILabel perfectMissionsLabel;
		[SerializeField]
		private UILabel skippedMissionsLabel;
		[SerializeField]
		private UILabel totalCreditsLabel;
		[SerializeField]
		private UILabel creditsSpentLabel;
		[SerializeField]
		private UILabel timePlayedLabel;
		[SerializeField]
		private UILabel timePettingLabel;
		[SerializeField]
		private UILabel valueSmashedLabel;

		public override void Activate()
		{
			PlayerRecord record = LocalPlayer.Instance.Record;
			daysPlayedLabel.text = record.DaysPlayed.ToString();
			finishedMissionsLabel.text = record.NumFinishedMissions.ToString();
			perfectMissionsLabel.text = record.NumPerfectMissions.ToString();
			skippedMissionsLabel.text = record.NumSkippedMissions.ToString();
			totalCreditsLabel.text = record.TotalCredits.ToString();
			creditsSpentLabel.text = record.TotalCreditsSpent.ToString();
			// Both times are formatted by ToDayTimeString; the other counters use plain ToString.
			timePlayedLabel.text = record.TimeTotal.ToDayTimeString();
			timePettingLabel.text = record.TimePettingTotal.ToDayTimeString();
			valueSmashedLabel.text = record.ValueSmashedTotal.ToString();
			base.Activate();
		}
	}
}
