/*
 * Show stores the texts, flags and button definitions, then calls the base dialog's Show.
 * UpdateData fills the labels and either shows the OK button or builds one pooled button per
 * callback. It clears any earlier buttons first, so calling it again does not add duplicates.
 * buttonInstances links each pooled button to its callback, so one click handler serves all of
 * them. The pooled buttons are returned in the callback that Hide hands to the base dialog.
 */
namespace CatHotel.UI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Information box: a headline and a text (localization keys, or texts already localized
	/// when localize is false) and either an OK button or one button per ButtonCallback. Any
	/// button runs its action and closes the box; okCallback runs once the box is closed.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Dialogs/MessageBox")]
	public class UIMessageBox : AbstractDialog<UIMessageBox>
	{
		[SerializeField, Header("Dynamic Data")]
		private UILabel headlineLabel;

		[SerializeField]
		private UILabel textLabel;

		[SerializeField, Header("Buttons")]
		private GameObject okButton;

		/// <summary>
		/// Copied once per ButtonCallback (its label in a child UILabel).
		/// </summary>
		[SerializeField]
		private GameObject buttonPrefab;

		[SerializeField]
		private UIGrid buttonGrid;

		private string currentHeadline;
		private string currentText;
		private bool localize;
		private bool hideMenu = true;
		/// <summary>
		/// Starts empty so Length checks never meet null.
		/// </summary>
		private ButtonCallback[] currentButtons = new ButtonCallback[0];
		private Dictionary<GameObject, ButtonCallback> buttonInstances = new Dictionary<GameObject, ButtonCallback>();

		public override bool HideCurrentMenu
		{
			get { return hideMenu; }
			set { hideMenu = value; }
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			if (okButton)
			{
				// Assigning with = replaces any click handler already on the OK button.
				UIEventListener.Get(okButton).onClick = HandleOkButtonClickEvent;
			}
			if (buttonPrefab)
			{
				// The prefab itself stays hidden as a template; only its copies are shown.
				NGUITools.SetActive(buttonPrefab, false);
			}
		}

		public void Show(string headline, string text, bool hideMenu = true, bool localize = true, Action okCallback = null, Action onCompleted = null, ButtonCallback[] buttons = null)
		{
			this.hideMenu = hideMenu;
			this.localize = localize;
			currentHeadline = headline;
			currentText = text;
			currentButtons = buttons ?? new ButtonCallback[0];

			base.Show(okCallback, onCompleted);
		}

		public override void UpdateData()
		{
			if (headlineLabel)
			{
				headlineLabel.text = GetText(currentHeadline);
			}
			if (textLabel)
			{
				textLabel.text = GetText(currentText);
			}

			ClearButtons();
			if (okButton)
			{
				// OK is visible only when no callback buttons were given.
				NGUITools.SetActive(okButton, currentButtons.Length == 0);
			}
			if (buttonPrefab && buttonGrid)
			{
				for (int i = 0; i < currentButtons.Length; i++)
				{
					GameObject button = GameObjectPool.Instantiate(buttonPrefab, buttonGrid.transform);
					NGUITools.SetActive(button, true);
					UILabel label = button.GetComponentInChildren<UILabel>();
					if (label)
					{
						// Button labels always go through Localizer, whatever the localize flag
						// says.
						label.text = Localizer.Get(currentButtons[i].LabelLocaId);
					}
					UIEventListener.Get(button).onClick = HandleCallbackButtonClickEvent;
					buttonInstances[button] = currentButtons[i];
				}
				buttonGrid.Reposition();
			}
		}

		public override void Hide(Action onComplete = null)
		{
			base.Hide(delegate
			{
				// The pooled buttons are returned inside the callback passed to base.Hide, before
				// the caller's onComplete runs.
				ClearButtons();
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}

		private string GetText(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				// Null or empty text shows as blank and never reaches Localizer.
				return string.Empty;
			}
			return localize ? Localizer.Get(text) : text;
		}

		private void ClearButtons()
		{
			foreach (GameObject button in buttonInstances.Keys)
			{
				if (button)
				{
					GameObjectPool.ReturnToPool(button);
				}
			}
			// The dictionary is cleared after the loop, because it cannot be changed while it is
			// being enumerated.
			buttonInstances.Clear();
		}

		private void HandleOkButtonClickEvent(GameObject go)
		{
			Hide();
		}

		private void HandleCallbackButtonClickEvent(GameObject go)
		{
			ButtonCallback callback;
			// A button with no entry here, or with no OnClick, still closes the box.
			if (buttonInstances.TryGetValue(go, out callback) && callback.OnClick != null)
			{
				callback.OnClick();
			}
			Hide();
		}
	}
}
