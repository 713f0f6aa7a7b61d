/*
 * Show stores the texts, the button flags and the accept and decline actions, then calls the base
 * dialog's Show. UpdateData fills both labels and shows each button whose flag is set. Either
 * button runs its action, if there is one, and then hides the dialog. PerformDefaultAction picks
 * decline before accept.
 */
using UnityEngine;

namespace CatHotel.UI
{
	/// <summary>
	/// Yes/No box shown when the coins do not cover a price ("go to the coin shop?"); its own
	/// dialog beside UIMessageBoxYesNo. Texts are localization keys, or the text itself where a
	/// key has no entry.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Dialogs/NoMoneyDialog")]
	public class UINoMoneyDialog : AbstractDialog<UINoMoneyDialog>
	{
		[SerializeField, Header("Dynamic Data")]
		private UILabel textLabel;

		[SerializeField]
		private UILabel headlineLabel;

		[SerializeField, Header("Buttons")]
		private GameObject acceptButton;

		[SerializeField]
		private GameObject declineButton;

		private string currentLocaId;
		private string currentHeadlineLocaId;
		private MessageBoxButtons currentButtons;
		private System.Action currentAccept;
		private System.Action currentDecline;
		private bool hideMenu = true;

		public override bool HideCurrentMenu
		{
			get { return hideMenu; }
			set { hideMenu = value; }
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			// Assigning with = replaces any click handler already on these buttons.
			if (acceptButton) UIEventListener.Get(acceptButton).onClick = HandleAcceptButtonClickEvent;
			if (declineButton) UIEventListener.Get(declineButton).onClick = HandleDeclineButtonClickEvent;
		}

		public void Show(string headlineLocaId, string locaId, MessageBoxButtons buttons = MessageBoxButtons.Yes, System.Action accept = null, System.Action decline = null, bool hideMenu = true, System.Action onHide = null, System.Action onCompleted = null)
		{
			this.hideMenu = hideMenu;
			currentLocaId = locaId;
			currentHeadlineLocaId = headlineLocaId;
			currentDecline = decline;
			currentAccept = accept;
			currentButtons = buttons;

			base.Show(onHide, onCompleted);
		}

		public override void UpdateData()
		{
			// A null or empty key leaves the label text null, without calling Localizer.
			if (textLabel) textLabel.text = string.IsNullOrEmpty(currentLocaId) ? null : Localizer.Get(currentLocaId);
			if (headlineLabel) headlineLabel.text = string.IsNullOrEmpty(currentHeadlineLocaId) ? null : Localizer.Get(currentHeadlineLocaId);
			// MessageBoxButtons is tested bit by bit, so Yes | No shows both buttons.
			if (acceptButton) NGUITools.SetActive(acceptButton, (currentButtons & MessageBoxButtons.Yes) == MessageBoxButtons.Yes);
			if (declineButton) NGUITools.SetActive(declineButton, (currentButtons & MessageBoxButtons.No) == MessageBoxButtons.No);
		}

		/// <summary>
		/// Closing without a choice declines when No is offered.
		/// </summary>
		protected override void PerformDefaultAction()
		{
			// With both flags set, closing without a choice runs decline. With Yes only, it runs
			// accept. With neither, the base default runs.
			if ((currentButtons & MessageBoxButtons.No) == MessageBoxButtons.No)
				HandleDeclineButtonClickEvent(declineButton);
			else if ((currentButtons & MessageBoxButtons.Yes) == MessageBoxButtons.Yes)
				HandleAcceptButtonClickEvent(acceptButton);
			else
				base.PerformDefaultAction();
		}

		private void HandleAcceptButtonClickEvent(GameObject go)
		{
			// The action runs before Hide, so it still sees the dialog open.
			if (currentAccept != null)
				currentAccept();

			Hide();
		}

		private void HandleDeclineButtonClickEvent(GameObject go)
		{
			if (currentDecline != null)
				currentDecline();

			Hide();
		}
	}
}
