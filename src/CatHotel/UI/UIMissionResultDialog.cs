namespace CatHotel.UI
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Result of a finished mission: the cat, the stars earned and the XP and credit rewards.
	/// The reward tokens fly from the positions of the XP and credit labels.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Dialogs/MissionResultDialog")]
	public class UIMissionResultDialog : AbstractDialog<UIMissionResultDialog>
	{
		[SerializeField, Header("Dynamic Data")]
		private UILabel catNameLabel;

		[SerializeField]
		private UILabel xpLabel;

		[SerializeField]
		private UILabel creditsLabel;

		/// <summary>
		/// Star i is shown when the result has more than i stars.
		/// </summary>
		[SerializeField]
		private GameObject[] stars = new GameObject[0];

		private MissionResult currentResult;
		private bool hideMenu = true;

		public override bool HideCurrentMenu
		{
			get { return hideMenu; }
			set { hideMenu = value; }
		}

		public Vector3 XpPosition
		{
			get { return xpLabel.transform.position; }
		}

		public Vector3 CreditsPosition
		{
			get { return creditsLabel.transform.position; }
		}

		public void Show(MissionResult result, Action onHide, Action onCompleted)
		{
			currentResult = result;
			base.Show(onHide, onCompleted);
		}

		/// <summary>
		/// Closing the first guest's result in the tutorial's check-out step leads on to the next
		/// day's start, which brings the tutorial's second guest.
		/// </summary>
		protected override void PerformDefaultAction()
		{
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CheckOut)
			{
				MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.StartDay;
			}
			base.PerformDefaultAction();
		}

		public override void UpdateData()
		{
			if (catNameLabel)
			{
				catNameLabel.text = currentResult.CatRecord.GetLocalizedName();
			}
			if (xpLabel)
			{
				xpLabel.text = currentResult.XP.ToString();
			}
			if (creditsLabel)
			{
				creditsLabel.text = currentResult.Credits.ToString();
			}
			for (int i = 0; i < stars.Length; i++)
			{
				if (stars[i])
				{
					NGUITools.SetActive(stars[i], i < currentResult.Stars);
				}
			}
		}
	}
}
