/*
 * Yes/No dialog. Show stores two localization ids, a button flag mask, the callbacks and the
 * hide-menu choice, then opens through the base dialog. UpdateData resolves the ids through
 * Localizer and shows each button only if its flag is set. Either button runs its callback and
 * then hides the dialog.
 */
using UnityEngine;

namespace CatHotel.UI
{
	[AddComponentMenu("CatHotel/UI/Dialogs/MessageBox (Yes/No)")]
	public class UIMessageBoxYesNo : AbstractDialog<UIMessageBoxYesNo>
	{
		#region Public Accessors

		public override bool HideCurrentMenu 
		{ 
			get { return hideMenu; }
			set { hideMenu = value; }
		}

		#endregion

		#region Unity Methods

		protected override void OnAwake()
		{
			base.OnAwake();

			// Buttons not assigned in the inspector get no click handler and are also skipped in
			// UpdateData.
			if (acceptButton) UIEventListener.Get(acceptButton).onClick = HandleAcceptButtonClickEvent;
			if (declineButton) UIEventListener.Get(declineButton).onClick = HandleDeclineButtonClickEvent;
		}

		#endregion

		#region Public Functions

		public void Show(string headlineLocaId, string locaId, MessageBoxButtons buttons = MessageBoxButtons.Yes, System.Action accept = null, System.Action decline = null, bool hideMenu = true, System.Action onHide = null, System.Action onCompleted = null)
		{
			// Stored so the HideCurrentMenu override reports the value chosen for this showing.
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
			// A null or empty id blanks the label instead of looking up a text.
			if ( textLabel ) textLabel.text = string.IsNullOrEmpty(currentLocaId) ? null : Localizer.Get(currentLocaId);

			if( headlineLabel ) headlineLabel.text = string.IsNullOrEmpty(currentHeadlineLocaId) ? null : Localizer.Get(currentHeadlineLocaId);

			if ( acceptButton ) NGUITools.SetActive( acceptButton, (currentButtons & MessageBoxButtons.Yes) == MessageBoxButtons.Yes );

			if ( declineButton ) NGUITools.SetActive( declineButton, (currentButtons & MessageBoxButtons.No) == MessageBoxButtons.No );
		}

		/// <summary>
		/// With both buttons shown, the default action picks decline. If only Yes is shown it
		/// accepts, and with neither flag it falls back to the base behavior.
		/// </summary>
		protected override void PerformDefaultAction()
		{
			if ((currentButtons & MessageBoxButtons.No) == MessageBoxButtons.No)
				HandleDeclineButtonClickEvent(declineButton);
			else if ((currentButtons & MessageBoxButtons.Yes) == MessageBoxButtons.Yes)
				HandleAcceptButtonClickEvent(acceptButton);
			else
				base.PerformDefaultAction();
		}

		#endregion

		#region Privates

		private void HandleAcceptButtonClickEvent(GameObject go)
		{
			if( currentAccept != null )
				currentAccept();

			Hide();
		}

		private void HandleDeclineButtonClickEvent(GameObject go)
		{
			if( currentDecline != null )
				currentDecline();

			Hide();
		}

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

		#endregion
	}
}
